/*
 * Parenthesis token; Begin and End report whether its text is exactly an opening or closing
 * parenthesis.
 */
namespace GARNELIO.App.Expression.Hyper {
    internal class Bracket : IWord {
        public WordType Type { get { return WordType.Brt; } }
        public string Text { get;set; }
        public bool Begin { get { return Text == "("; } }
        public bool End { get { return Text == ")"; } }
    }
}
