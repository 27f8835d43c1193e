/*
 * Constant token that only carries its text with a fixed kind.
 */
namespace GARNELIO.App.Expression.Hyper {
    internal class Constant : IWord {
        public WordType Type { get { return WordType.Con; } }
        public string Text { get;set; }
    }
}
