using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Compares its two operands (the value blocks it holds) when the flow passes and puts the
    /// outcome on its Result port.
    /// </summary>
    public class FlowOperatorBlock : ActionBlock
    {
        public enum Operator
        {
            Equal
        }

        public const Operator EQUAL = Operator.Equal;

        Connection inConnection, outConnection, resultConnection;

        Operator op;

        /// <summary>
        /// An operator block applying <paramref name="op"/>, with its two operands.
        /// </summary>
        public static FlowOperatorBlock CreateOperatorBlock(Operator op)
        {
            return OperandBlock.AddTwoTo(new FlowOperatorBlock { op = op });
        }

        public override void Init()
        {
            inConnection = AddControlPort(ControlType.In, new Connection("In"));
            outConnection = AddControlPort(ControlType.Out, new Connection("Out"));
            resultConnection = AddPort(new Connection("Result"), ConnectionType.Result);
            PropertiesList.RemoveAll(p => p.Name == "Operator");
            PropertiesList.Add(new SequenceProperty(typeof(Operator), "Operator") { DefaultValue = op });
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            var operands = BlocksList.OfType<OperandBlock>().ToList();
            bool value = operands.Count == 2 && Equals(operands[0].Value, operands[1].Value);
            resultConnection.SetValue(value, context);
            result.NextConnection = outConnection;
        }
    }
}
