using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Lets the flow through "and" when every operand (the value blocks it holds) is true,
    /// through "pass" otherwise.
    /// </summary>
    public class AndBlock : ActionBlock
    {
        public enum Operator
        {
            And
        }

        Connection inConnection, andConnection, passConnection;

        /// <summary>
        /// An and-block with its two operands.
        /// </summary>
        public static AndBlock CreateAndBlock()
        {
            return OperandBlock.AddTwoTo(new AndBlock());
        }

        public override void Init()
        {
            inConnection = AddControlPort(ControlType.In, new Connection("In"));
            andConnection = AddControlPort(ControlType.Out, new Connection("and"));
            passConnection = AddControlPort(ControlType.Out, new Connection("pass"));
            PropertiesList.RemoveAll(p => p.Name == "Operator");
            PropertiesList.Add(new SequenceProperty(typeof(Operator), "Operator") { DefaultValue = Operator.And });
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            bool all = BlocksList.OfType<OperandBlock>().All(o => o.Value is bool && (bool)o.Value);
            result.NextConnection = all ? andConnection : passConnection;
        }
    }
}
