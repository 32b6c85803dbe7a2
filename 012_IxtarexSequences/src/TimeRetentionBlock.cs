using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Decorator that holds one retention value for each outcome: success, failure and running.
    /// </summary>
    [SequenceBlock("TimeRetention", "Behaviour Tree/Decorator")]
    public class TimeRetentionBlock : FlowBlock
    {
        private float retentionOnSuccess;

        private float retentionOnFailure;

        private float retentionOnRunning;

        /// <summary>
        /// The last execution and the last result are instance fields, so they persist between Run
        /// calls on the same block.
        /// </summary>
        private float lastExecution;

        private BehaviorTreeFlowResult lastResultState;

        private Connection inConnection;

        private Connection outConnection;

        [BlockProperty]
        public float RetentionOnSuccess_sec { set { } }

        [BlockProperty]
        public float RetentionOnFailure_sec { set { } }

        [BlockProperty]
        public float RetentionOnRunning_sec { set { } }

        public Connection InConnection { get; private set; }
        public Connection OutConnection { get; private set; }

        public override void Init(IScriptContext context)
        {
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
        }
    }
}
