/*
 * Separator token holding its text and reporting the Spt kind.
 */
namespace GARNELIO.App.Expression.Hyper {
    internal class Seperator : IWord {
        public WordType Type { get { return WordType.Spt; } }
        public string Text { get;set; }
    }
}
