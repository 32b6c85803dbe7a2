namespace Ixtarex.Sequences
{
    /// <summary>
    /// One operand of an operator block: the value arriving at its single input port.
    /// </summary>
    public class OperandBlock : ValueBlock
    {
        Connection valueConnection;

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
