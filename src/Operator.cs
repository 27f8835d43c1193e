/*
 * Operator token whose text is passed to a factory to obtain its operator delegate.
 */
namespace GARNELIO.App.Expression.Hyper {
    internal class Operator : IWord {
        public DeleOperator GetOpt(OperatorFactory Fac) {
            return Fac.GenerateOperatorObject(Text);
        }

        public WordType Type { get { return WordType.Opt; } }
        public string Text { get;set; }
    }
}
