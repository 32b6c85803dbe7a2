using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Composite listed as Sequencer. Its only public connections are one in and one out.
    /// </summary>
    [SequenceBlock("Sequencer", "Behaviour Tree/Composite")]
    public class SequencerBlock : FlowBlock
    {
        private Connection inConnection;

        private Connection outConnection;

        public Connection InConnection { get; private set; }
        public Connection OutConnection { get; private set; }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
        }
    }
}
