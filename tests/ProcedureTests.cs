/*
 * Checks how a Procedure binds variables by position, by name and one at a time, and that bound
 * values stay between calculations.
 */
using System.Collections.Generic;
using GARNELIO.App.Expression.Hyper;
using Xunit;

namespace GARNELIO.App.Expression.Hyper.Tests
{
    public class ProcedureTests
    {
        [Fact]
        public void BindsVariablesInOrderByNameAndKeepsThem()
        {
            var Procedure = InterpreterTests.Arithmetic().GenerateProcedure("b * c + a");

            Assert.Equal(new[] { "b", "c", "a" }, Procedure.GetUserVariables());
            Assert.Equal("7", Procedure.Calculate("2", "3", "1", "99"));
            // Only a changes: b=2 and c=3 stay, so 2 * 3 + 4 = 10.
            Assert.Equal("10", Procedure.Calculate(new Dictionary<string, string> { { "a", "4" } }));
            Assert.True(Procedure.TrySetUserVariable("c", "5"));
            Assert.False(Procedure.TrySetUserVariable("d", "5"));
            // With c=5 and b, a kept: 2 * 5 + 4 = 14; the unknown name d was refused.
            Assert.Equal("14", Procedure.Calculate());
        }
    }
}
