/*
 * Tests the Eval expression evaluator: operator priority, left-to-right subtraction, logical and
 * string operators, symbol and function lookup through event handlers and a host's variables, and
 * the column and message of each parse error. Numbers come back as float, comparisons as bool and
 * joined strings as string.
 */
using Ixtarex.Sequences;
using Xunit;

namespace Tests.Sequences
{
    public class EvalTests
    {
        [Fact]
        public void AnExpressionIsEvaluatedByOperatorPriority()
        {
            var eval = new Eval();

            Assert.Equal(14f, eval.Evaluate("2 + 3 * 4"));
            Assert.Equal(20f, eval.Evaluate("(2 + 3) * 4"));
            // Subtraction groups from the left: (10 - 4) - 6 gives 0, whereas 10 - (4 - 6) would
            // give 12.
            Assert.Equal(0f, eval.Evaluate("10 - 4 - 6"));
            Assert.Equal(true, eval.Evaluate("-2 < 1 && !(1 == 2) || false"));
            Assert.Equal("ab", eval.Evaluate("'a' + \"b\""));
        }

        [Fact]
        public void SymbolsResolveThroughTheHandlersThenTheContext()
        {
            var host = new SequenceHost(new TestOwner());
            host.SetVariable("score", 5f);
            var eval = new Eval(host);
            // Each handler answers only the name it knows and sets Status. The name score is
            // handled by neither, so it is read from the host's variables.
            eval.ProcessSymbol += (s, e) => { if (e.Name == "bonus") { e.Result = 2; e.Status = SymbolStatus.OK; } };
            eval.ProcessFunction += (s, e) => { if (e.Name == "max") { e.Result = System.Math.Max((float)e.Parameters[0], (float)e.Parameters[1]); e.Status = FunctionStatus.OK; } };

            eval.Expression = "max(score, 1) + bonus";
            // max(score, 1) gives 5 from the host variable, and adding bonus 2 from the handler
            // gives 7.
            Assert.Equal(7f, eval.Run());
        }

        [Theory]
        [InlineData("2 +", 3, "Operand expected")]
        [InlineData("(2 + 3", 6, "Closing parenthesis expected")]
        [InlineData("2 + 3)", 5, "Unmatched closing parenthesis")]
        [InlineData("true + 1", 5, "Cannot mix logical and numerical")]
        [InlineData("'open", 0, "Quoted string is not closed")]
        [InlineData("1 + missing * 2", 4, "Undefined symbol")]
        [InlineData("nope(1)", 0, "Undefined function")]
        [InlineData("1.2.3", 3, "Multiple decimal points")]
        public void AMalformedExpressionThrowsAtItsColumn(string expression, int column, string message)
        {
            var error = Assert.Throws<EvalException>(() => new Eval().Evaluate(expression));
            // Columns count from 0. The missing operand in "2 +" is reported at 3, just past the
            // end, and the stray ")" in "2 + 3)" at 5.
            Assert.StartsWith("Error at column " + column + ":", error.Message);
            Assert.Contains(message, error.Message);
        }
    }
}
