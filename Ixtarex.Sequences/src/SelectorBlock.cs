using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Composite listed as Selector. Its only public connections are one in and one out.
    /// </summary>
    [SequenceBlock("Selector", "Behaviour Tree/Composite")]
    public class SelectorBlock : FlowBlock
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
        /// Runs the children in order until one does not fail: the first success or running child
        /// gives the result; when every child fails, so does the selector.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            RunChildrenWhile(BehaviorTreeFlowResult.Failure, OutConnection, context, result);
        }
    }
}
