/*
 * A decorator that caches its child's outcome and replays it, without running the child, for a
 * period chosen by that outcome and measured in the script owner's Time. Init(IScriptContext)
 * clears the cache.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    [SequenceBlock("TimeRetention", "Behaviour Tree/Decorator")]
    public class TimeRetentionBlock : FlowBlock
    {
        private float retentionOnSuccess;

        private float retentionOnFailure;

        private float retentionOnRunning;

        private float lastExecution;

        private BehaviorTreeFlowResult lastResultState;

        private Connection inConnection;

        private Connection outConnection;

        [BlockProperty]
        public float RetentionOnSuccess_sec { set { retentionOnSuccess = value; } }

        [BlockProperty]
        public float RetentionOnFailure_sec { set { retentionOnFailure = value; } }

        [BlockProperty]
        public float RetentionOnRunning_sec { set { retentionOnRunning = value; } }

        public Connection InConnection { get; private set; }
        public Connection OutConnection { get; private set; }

        public override void Init()
        {
            InConnection = AddControlPort(ControlType.In, new Connection("In"));
            OutConnection = AddControlPort(ControlType.Out, new Connection("Out"));
        }

        public override void Init(IScriptContext context)
        {
            // Negative infinity makes now minus lastExecution infinite, and Undefined forces the
            // next Run to run the child.
            lastExecution = float.NegativeInfinity;
            lastResultState = BehaviorTreeFlowResult.Undefined;
        }

        /// <summary>
        /// Within the retention time of the last outcome (owner time since the child last ran) the
        /// block gives that outcome again without running the child; after it, the child runs anew.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            float now = context.GetScriptOwner().Time;
            float retention = lastResultState == BehaviorTreeFlowResult.Success ? retentionOnSuccess
                : lastResultState == BehaviorTreeFlowResult.Failure ? retentionOnFailure
                : lastResultState == BehaviorTreeFlowResult.Running ? retentionOnRunning
                : 0;

            // Example: with RetentionOnSuccess_sec set to 2 and a success at time 10, a Run at
            // time 11 (1 < 2) replays Success, and a Run at time 12 (2 >= 2) runs the child again.
            if (lastResultState == BehaviorTreeFlowResult.Undefined || now - lastExecution >= retention)
            {
                lastResultState = RunSingleChild(OutConnection, context, result);
                lastExecution = now;
            }

            // A replayed Running still makes the result pending, so the fiber keeps coming back
            // without the child running until the retention ends.
            Report(result, lastResultState);
        }
    }
}
