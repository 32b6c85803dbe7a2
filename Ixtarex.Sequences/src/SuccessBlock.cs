/*
 * A behaviour-tree leaf whose Run writes Success into the result it is given and does nothing
 * else; it never calls setPending, so completion stays as the caller set it.
 */
using System;
using System.ComponentModel;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Success", "Behaviour Tree/Leaf")]
    public class SuccessBlock : ActionBlock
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
            // Init must run before links can attach to the In and Out ports; Run itself reads
            // neither.
            InConnection = AddControlPort(ControlType.In, new Connection("In"));
            OutConnection = AddControlPort(ControlType.Out, new Connection("Out"));
        }

        /// <summary>
        /// A leaf that always gives Success.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Under a FlowBlock, this equals what RunChild gives for a block that leaves the
            // outcome Undefined.
            result.FlowResult = BehaviorTreeFlowResult.Success;
        }

        protected virtual void OnNameChanged(string oldValue, string newValue)
        {
        }

        public override String Text { get; }
    }
}
