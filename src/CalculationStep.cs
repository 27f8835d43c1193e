/*
 * One step of a compiled procedure: an operator delegate, its argument names or quoted literals,
 * and the variable that receives the result.
 */
namespace GARNELIO.App.Expression.Hyper {
    internal sealed class CalculationStep {
        internal CalculationStep(DeleOperator Op, string[] Params, string Destination) {
            Operator = Op;
            this.Params = Params;
            this.Destination = Destination;
        }

        internal DeleOperator Operator {
            get;
            private set;
        }
        internal string[] Params;
        internal string Destination;
    }
}
