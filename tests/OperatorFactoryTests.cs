/*
 * Checks that an OperatorFactory built over a caller's class finds that class's operators before
 * the built-in ones. It also checks which names the factory reports as available.
 */
using GARNELIO.App.Expression.Hyper;
using Xunit;

namespace GARNELIO.App.Expression.Hyper.Tests
{
    public class OperatorFactoryTests
    {
        public static class MyOperators
        {
            public static string ABS(params string[] Params) { return "abs"; }
            public static string TWICE(params string[] Params) { return Params[0] + Params[0]; }
            public static int NotAnOperator(int Value) { return Value; }
        }

        [Fact]
        public void FindsCallersOperatorsBeforeBuiltIns()
        {
            var Factory = new OperatorFactory(typeof(MyOperators));
            var Interpreter = InterpreterTests.Arithmetic(Factory);

            // The caller's ABS, returning "abs", wins over the built-in ABS.
            Assert.Equal("abs", Interpreter.GenerateProcedure("ABS(1)").Calculate());
            Factory.Clear();
            // After Clear, a lower-case call still reaches the caller's TWICE and the built-in
            // ADDITION still serves "+".
            Assert.Equal("33", Interpreter.GenerateProcedure("twice(3)").Calculate());
            Assert.Equal("3", Interpreter.GenerateProcedure("1 + 2").Calculate());

            var Names = Factory.GetAvailableOperatorNames();
            Assert.Contains("TWICE", Names);
            Assert.Contains("ADDITION", Names);
            // NotAnOperator takes and returns int instead of the DeleOperator shape, and is not
            // listed.
            Assert.DoesNotContain("NotAnOperator", Names);
        }
    }
}
