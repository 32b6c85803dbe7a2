/*
 * A decorator that runs its single child and reports a still-running child as Failure, passing
 * Success and Failure through, so it never leaves its result pending.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    [SequenceBlock("FailureIfRunning", "Behaviour Tree/Decorator")]
    public class FailureIfRunningBlock : FlowBlock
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
        /// A running child counts as a failure; success and failure pass through.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            BehaviorTreeFlowResult childResult = RunSingleChild(OutConnection, context, result);
            // Running never reaches Report here. With no child linked, RunSingleChild's Failure
            // passes through as Failure.
            Report(result, childResult == BehaviorTreeFlowResult.Running ? BehaviorTreeFlowResult.Failure : childResult);
        }
    }
}
