namespace Ixtarex.Sequences
{
    /// <summary>
    /// The decorator and composite blocks in this library derive from this class.
    /// </summary>
    public abstract class FlowBlock : ActionBlock
    {
        private string description;

        [BlockProperty]
        public string Description { set { } }

        public override void Init()
        {
        }
    }
}
