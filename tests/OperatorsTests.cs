/*
 * Runs each built-in operator through a compiled expression and compares the parsed result to nine
 * decimal places. Comparison and logic operators give 1 or 0, so several are added together to
 * count how many held true. Separate tests bind null through the dictionary overload and sample
 * RANDOM against its bounds.
 */
using System;
using System.Collections.Generic;
using GARNELIO.App.Expression.Hyper;
using Xunit;

namespace GARNELIO.App.Expression.Hyper.Tests
{
    public class OperatorsTests
    {
        /// <summary>
        /// Operators with more than two arguments fold left to right, e.g. SUBTRACTION(10, 3, 2) =
        /// (10 - 3) - 2 = 5. LOG takes the value then the base (8, 2 gives 3). TETRATION(2, 4) is
        /// 2^(2^(2^2)) = 65536. PERMUT and COMBIN take the count chosen first: PERMUT(2, 5) = 5 * 4
        /// = 20. FACTORIAL(-4) is expected to be 1/24.
        /// </summary>
        [Theory]
        [InlineData("ADDITION(1, 2, 3)", 6)]
        [InlineData("SUBTRACTION(10, 3, 2)", 5)]
        [InlineData("MULTIPLICATION(2, 3, 4)", 24)]
        [InlineData("DIVISION(12, 2, 3)", 2)]
        [InlineData("-3 + MINUS(2)", -5)]
        [InlineData("ABS(-2)", 2)]
        [InlineData("REMAIN(7, 3)", 1)]
        [InlineData("POW(2, 10)", 1024)]
        [InlineData("LOG(8, 2)", 3)]
        [InlineData("TETRATION(2, 4)", 65536)]
        [InlineData("SIN(0) + COS(0) + TAN(0) + ASIN(1) + ACOS(0) + ATAN(1)", 1 + Math.PI + Math.PI / 4)]
        [InlineData("FACTORIAL(4)", 24)]
        [InlineData("FACTORIAL(13)", 6227020800)]
        [InlineData("FACTORIAL(0)", 1)]
        [InlineData("FACTORIAL(-4)", 1d / 24)]
        [InlineData("PERMUT(2, 5)", 20)]
        [InlineData("COMBIN(2, 5)", 10)]
        [InlineData("GT(2, 1) + LT(2, 1) + EQ(2, 2) + GE(2, 2) + LE(3, 2) + NE(2, 2)", 3)]
        [InlineData("BETWEEN(3, 1, 3) + BETWEEN(4, 1, 3)", 1)]
        [InlineData("IN(2, 1, 2, 3) + IN(4, 1, 2, 3)", 1)]
        [InlineData("AND(1, 2) + AND(1, 0)", 1)]
        [InlineData("OR(0, 1) + OR(2, 0) + OR(0, 0)", 2)]
        [InlineData("NOT(0) + NOT(2)", 1)]
        [InlineData("ISNULL(1)", 0)]
        [InlineData("PI() + E()", Math.PI + Math.E)]
        [InlineData("STR_EQ(\"ab\", \"ab\") + STR_EQ(\"ab\", \"b\")", 1)]
        [InlineData("STR_CONTAIN(\"hello\", \"ell\") + STR_CONTAIN(\"hello\", \"le\")", 1)]
        [InlineData("STR_MATCH(\"a12\", \"^a[0-9]+$\") + STR_MATCH(\"b12\", \"^a\")", 1)]
        public void BuiltInOperatorsComputeTheirResults(string Text, double Expected)
        {
            Assert.Equal(Expected, Double.Parse(InterpreterTests.Arithmetic().GenerateProcedure(Text).Calculate()), 9);
        }

        [Theory]
        [InlineData(null, 1)]
        [InlineData("x", 0)]
        public void IsNullTestsItsArgument(string Value, double Expected)
        {
            // A plain Interpreter with no symbols still compiles operator calls, and the
            // dictionary binds a to null or "x".
            var Procedure = new Interpreter().GenerateProcedure("ISNULL(a)");
            Assert.Equal(Expected, Double.Parse(Procedure.Calculate(new Dictionary<string, string> { { "a", Value } })));
        }

        [Fact]
        public void RandomStaysWithinItsBounds()
        {
            var Procedure = new Interpreter().GenerateProcedure("RANDOM(2, 6)");
            // InRange includes both ends, so 2 and 6 themselves pass.
            for (int i = 0; i < 100; i++)
                Assert.InRange(Double.Parse(Procedure.Calculate()), 2, 6);
        }
    }
}
