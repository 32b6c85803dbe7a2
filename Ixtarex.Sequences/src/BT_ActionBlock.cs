namespace Ixtarex.Sequences
{
    /// <summary>
    /// Marks behaviour tree action blocks and adds nothing to BT_NodeBlock.
    /// </summary>
    public class BT_ActionBlock : BT_NodeBlock
    {
        public BT_ActionBlock() : base() {}
    }
}
