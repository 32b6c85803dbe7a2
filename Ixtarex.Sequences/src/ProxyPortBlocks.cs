namespace Ixtarex.Sequences
{
    /// <summary>
    /// Inside a sub state machine's sequence, the entry a port of the outer block leads to.
    /// </summary>
    [SequenceBlock("Proxy port in", "State machine")]
    public class ProxyPortInBlock : Block
    {
        public override void Init()
        {
            OutConnection = AddControlPort(ControlType.Out, new Connection("Out"));
        }

        public Connection OutConnection { get; private set; }
    }

    /// <summary>
    /// Inside a sub state machine's sequence, an exit: the fiber leaves through the outer block's
    /// port that leads to <see cref="ProxyPort"/>.
    /// </summary>
    [SequenceBlock("Proxy port out", "State machine")]
    public class ProxyPortOutBlock : Block
    {
        public override void Init()
        {
            InConnection = AddControlPort(ControlType.In, new Connection("In"));
        }

        public Connection InConnection { get; private set; }

        /// <summary>
        /// The entry paired with this exit.
        /// </summary>
        public ProxyPortInBlock ProxyPort { get; set; }
    }
}
