/*
 * Command-line example that teaches an Interpreter arithmetic, power and comparison symbols and
 * two variable mappings. It then compiles the first argument into a procedure. The remaining
 * arguments are bound to that procedure's user variables by position before it is calculated. Exit
 * code 0 means success, 1 an ExpressionException and 2 a missing expression.
 */
using System;
using System.Linq;
using GARNELIO.App.Expression.Hyper;

namespace Example
{
    /// <summary>
    /// Compiles the expression given as the first argument, binds the other arguments to its
    /// variables in order, and prints the variables and the result.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The example's start.
        /// </summary>
        public static int Main(string[] Args)
        {
            var Interpreter = new Interpreter();
            // Each call gives the symbol text, its operand count, a priority and the operator's
            // name; the higher number binds tighter, so with * at 2 and + at 1, "1 + 2 * 3" yields
            // 7.
            Interpreter.RegistSymbol("+", 2, 1, "ADDITION");
            Interpreter.RegistSymbol("-", 2, 1, "SUBTRACTION");
            Interpreter.RegistSymbol("*", 2, 2, "MULTIPLICATION");
            Interpreter.RegistSymbol("/", 2, 2, "DIVISION");
            Interpreter.RegistSymbol("%", 2, 2, "REMAIN");
            Interpreter.RegistSymbol("^", 2, 4, "POW");
            // The same "-" is registered again with one operand as unary minus, and the operand
            // count keeps it apart from subtraction.
            Interpreter.RegistSymbol("-", 1, 3, "MINUS");
            // Comparisons get priority 0, below every arithmetic symbol, so both sides are worked
            // out before comparing.
            Interpreter.RegistSymbol(">", 2, 0, "GT");
            Interpreter.RegistSymbol("<", 2, 0, "LT");
            Interpreter.RegistSymbol("=", 2, 0, "EQ");
            Interpreter.RegistSymbol(">=", 2, 0, "GE");
            Interpreter.RegistSymbol("<=", 2, 0, "LE");
            Interpreter.RegistSymbol("!=", 2, 0, "NE");
            // Maps the words pi and e to the operator names PI and E.
            Interpreter.RegistVariableMapping("pi", "PI");
            Interpreter.RegistVariableMapping("e", "E");

            // Exit code 2 keeps this usage error apart from the 1 returned for a bad expression.
            if (Args.Length == 0)
            {
                Console.Error.WriteLine("usage: Example \"<expression>\" <value>...");
                return 2;
            }

            try
            {
                var Procedure = Interpreter.GenerateProcedure(Args[0]);
                Console.WriteLine("variables: " + String.Join(", ", Procedure.GetUserVariables()));
                // Values follow the order GetUserVariables reports and extra values are dropped,
                // so "b * c + a" with 2 3 1 binds b=2, c=3, a=1 and prints 7.
                Console.WriteLine("result: " + Procedure.Calculate(Args.Skip(1).ToArray()));
                return 0;
            }
            catch (ExpressionException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
