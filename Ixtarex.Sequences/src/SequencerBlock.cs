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

        public override void Init()
        {
            InConnection = AddControlPort(ControlType.In, new Connection("In"));
            OutConnection = AddControlPort(ControlType.Out, new Connection("Out"));
        }

        /// <summary>
        /// Runs the children in order until one does not succeed: the first failing or running
        /// child gives the result; when every child succeeds, so does the sequencer.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            RunChildrenWhile(BehaviorTreeFlowResult.Success, OutConnection, context, result);
        }
    }
}
