namespace Ixtarex.Sequences
{
    /// <summary>
    /// One operand of an operator block: the value arriving at its single input port.
    /// </summary>
    public class OperandBlock : ValueBlock
    {
        Connection valueConnection;

        /// <summary>
        /// Initialises an operator block and gives it its two operands.
        /// </summary>
        internal static T AddTwoTo<T>(T block) where T : Block
        {
            block.Init();
            block.AddBlock(new OperandBlock());
            block.AddBlock(new OperandBlock());
            return block;
        }

        public override void Init()
        {
            valueConnection = AddDataPort(SequencePropertyType.Input, new Connection("Value"));
        }

        /// <summary>
        /// The value on the operand's port.
        /// </summary>
        public object Value
        {
            get { return valueConnection != null ? valueConnection.Value : null; }
        }
    }
}
