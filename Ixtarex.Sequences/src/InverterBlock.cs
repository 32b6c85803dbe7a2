/*
 * A decorator that runs its single child, swaps Success and Failure, and keeps Running, which
 * Report turns into a pending result.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Inverter", "Behaviour Tree/Decorator")]
    public class InverterBlock : FlowBlock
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
        /// Success and failure of the child swap; running stays running; without a child it fails.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            BehaviorTreeFlowResult childResult = RunSingleChild(OutConnection, context, result);
            // RunSingleChild also gives Failure when no child is linked, so the child count tells
            // the two cases apart: a linked child that fails becomes Success, while an Inverter
            // without a child stays at Failure.
            if (childResult == BehaviorTreeFlowResult.Success)
                childResult = BehaviorTreeFlowResult.Failure;
            else if (childResult == BehaviorTreeFlowResult.Failure && Children(OutConnection).Count > 0)
                childResult = BehaviorTreeFlowResult.Success;
            Report(result, childResult);
        }
    }
}
