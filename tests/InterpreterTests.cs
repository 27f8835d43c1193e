/*
 * Exercises the Interpreter from registration to calculation. The shared Arithmetic helper, which
 * the other test classes reuse, builds an interpreter with +, -, * and unary minus, optionally
 * over a caller's OperatorFactory. Further tests check that bad registrations throw messages
 * quoting the fault, that numbers are read independently of culture, and that malformed
 * expressions throw ExpressionException.
 */
using System;
using System.Globalization;
using GARNELIO.App.Expression.Hyper;
using Xunit;

namespace GARNELIO.App.Expression.Hyper.Tests
{
    public class InterpreterTests
    {
        /// <summary>
        /// An interpreter taught the usual arithmetic symbols.
        /// </summary>
        internal static Interpreter Arithmetic(OperatorFactory Factory = null)
        {
            // A factory is passed on only when given, so OperatorFactoryTests can put its own
            // operators in front.
            var Interpreter = Factory == null ? new Interpreter() : new Interpreter(Factory);
            Interpreter.RegistSymbol("+", 2, 1, "ADDITION");
            Interpreter.RegistSymbol("-", 2, 1, "SUBTRACTION");
            Interpreter.RegistSymbol("*", 2, 2, "MULTIPLICATION");
            // Unary minus at priority 3 outranks *, so "-(1 + 2) * 3 - x" with x = -8 becomes (-3)
            // * 3 - (-8) = -1.
            Interpreter.RegistSymbol("-", 1, 3, "MINUS");
            return Interpreter;
        }

        [Fact]
        public void TeachesSymbolsAndVariableMappings()
        {
            var Interpreter = Arithmetic();
            Interpreter.RegistSymbol("<=", 2, 0, "LE");
            // The mapping names its operator in lower case, and the assertion below expects "3 <=
            // pi" to give "1".
            Interpreter.RegistVariableMapping("pi", "pi");

            // Lookup is by text and operand count, so binary and unary "-" report their own
            // priorities.
            Assert.Equal(2, Interpreter.CheckSymbolPriority("*", 2));
            Assert.Equal(3, Interpreter.CheckSymbolPriority("-", 1));
            Assert.Equal("1", Interpreter.GenerateProcedure("3 <= pi").Calculate());
        }

        [Fact]
        public void RejectsBadRegistrationsNamingTheFault()
        {
            var Interpreter = new Interpreter();
            Interpreter.RegistVariableMapping("pi", "PI");

            // Each message must quote the fault: the letter in "+a", the operand count 3, the '-'
            // in a variable name, and pi when it is mapped a second time.
            Assert.Contains("'a'", Assert.Throws<ExpressionException>(() => Interpreter.RegistSymbol("+a", 2, 1, "ADDITION")).Message);
            Assert.Contains("\"3\"", Assert.Throws<ExpressionException>(() => Interpreter.RegistSymbol("+", 3, 1, "ADDITION")).Message);
            Assert.Contains("'-'", Assert.Throws<ExpressionException>(() => Interpreter.RegistVariableMapping("my-pi", "PI")).Message);
            Assert.Contains("\"pi\"", Assert.Throws<ExpressionException>(() => Interpreter.RegistVariableMapping("pi", "E")).Message);
        }

        [Fact]
        public void CompilesNumbersStringsCallsBracketsAndPriorities()
        {
            var Interpreter = Arithmetic();

            // A number may start with a dot: ABS(-.5) = 0.5, POW(2, ABS(-3)) = 8, x + 8 = 9 with x
            // = 1, and 0.5 * 9 = 4.5, compared to 9 places.
            Assert.Equal(4.5, Double.Parse(Interpreter.GenerateProcedure("ABS(-.5) * (x + POW(2, ABS(-3)))").Calculate("1")), 9);
            Assert.Equal("7", Interpreter.GenerateProcedure("1 + 2 * 3").Calculate());
            Assert.Equal("-1", Interpreter.GenerateProcedure("-(1 + 2) * 3 - x").Calculate("-8"));
            // The expression text holds "a\"b", a string literal whose backslash escapes the
            // quote, so it equals s bound to a"b and gives "1".
            Assert.Equal("1", Interpreter.GenerateProcedure("STR_EQ(\"a\\\"b\", s)").Calculate("a\"b"));
            // A bare variable returns its bound text unchanged, even when that text is not a
            // number.
            Assert.Equal("word", Interpreter.GenerateProcedure("s").Calculate("word"));
        }

        [Fact]
        public void ReadsADecimalDotUnderACommaCulture()
        {
            var Culture = CultureInfo.CurrentCulture;
            // Under a culture whose decimal separator is a comma, "1.5" must still be read with a
            // dot while the result prints as "2,5"; the finally block restores the culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("2,5", Arithmetic().GenerateProcedure("1.5 + 1").Calculate());
            }
            finally
            {
                CultureInfo.CurrentCulture = Culture;
            }
        }

        /// <summary>
        /// Cases: unclosed bracket, stray closing bracket, empty brackets, unregistered symbol, two
        /// operands with no symbol, missing argument, unterminated string, two decimal points,
        /// unknown operator.
        /// </summary>
        [Theory]
        [InlineData("(1 + 2")]
        [InlineData("1 + 2)")]
        [InlineData("2 * ()")]
        [InlineData("1 $ 2")]
        [InlineData("1 2")]
        [InlineData("ABS(1, )")]
        [InlineData("STR_EQ(\"abc, s)")]
        [InlineData("1.2.3")]
        [InlineData("NOSUCH(1)")]
        public void RejectsBadExpressions(string Text)
        {
            Assert.Throws<ExpressionException>(() => Arithmetic().GenerateProcedure(Text));
        }
    }
}
