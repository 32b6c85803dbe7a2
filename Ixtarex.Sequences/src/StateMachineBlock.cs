namespace Ixtarex.Sequences
{
    /// <summary>
    /// The end of a state machine's sequence: reaching it hands control back to the state machine.
    /// </summary>
    [SequenceBlock("State machine end", "State machine")]
    public class StateMachineBlock : StateBlock, EndBlock
    {
    }
}
