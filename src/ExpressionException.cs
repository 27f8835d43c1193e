using System;

namespace GARNELIO.App.Expression.Hyper {
    /// <summary>
    /// Thrown for a mistake in a symbol, a variable mapping, an expression or an operator's name.
    /// </summary>
    public class ExpressionException : Exception {
        /// <summary>
        /// Creates the exception with the message that names the fault.
        /// </summary>
        public ExpressionException(string Message) : base(Message) {
        }
    }
}
