/*
 * Variable token holding its text and reporting the Var kind.
 */
namespace GARNELIO.App.Expression.Hyper {
    internal class Variable : IWord {
        public WordType Type { get { return WordType.Var; } }
        public string Text { get;set; }
    }
}
