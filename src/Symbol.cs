/*
 * Symbol token whose operator is looked up by OptName rather than its text, with priority and
 * arity stored alongside.
 */
namespace GARNELIO.App.Expression.Hyper {
    internal class Symbol : IWord {
        public int Priority { get; set; }
        public int Arity { get; set; }
        public string OptName { get; set; }
        public DeleOperator GetOpt(OperatorFactory Fac) {
            return Fac.GenerateOperatorObject(OptName);
        }

        public WordType Type { get { return WordType.Sym; } }
        public string Text { get;set; }
    }
}
