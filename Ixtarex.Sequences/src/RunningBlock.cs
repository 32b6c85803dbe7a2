/*
 * A behaviour-tree leaf whose Run writes Running into the result and does nothing else; it does
 * not call setPending itself.
 */
using System;
using System.ComponentModel;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Running", "Behaviour Tree/Leaf")]
    public class RunningBlock : ActionBlock
    {
        private String name;

        private Connection inConnection;

        private Connection outConnection;

        public event PropertyChangedEventHandler NameChanged;

        [BlockProperty]
        public string Name { set { } }
        public Connection InConnection { get; private set; }
        public Connection OutConnection { get; private set; }

        public override void Init()
        {
            InConnection = AddControlPort(ControlType.In, new Connection("In"));
            OutConnection = AddControlPort(ControlType.Out, new Connection("Out"));
        }

        /// <summary>
        /// A leaf that always gives Running.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Under a FlowBlock, RunChild returns Running whether or not the child result counts
            // as completed. The parent's Report then marks the parent's own result pending, so the
            // fiber runs the parent again.
            result.FlowResult = BehaviorTreeFlowResult.Running;
        }

        protected virtual void OnNameChanged(string oldValue, string newValue)
        {
        }

        public override String Text { get; }
    }
}
