/*
 * A decorator that runs its single child and turns any finished outcome into Success, while a
 * running child's Running stays in place.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Success", "Behaviour Tree/Decorator")]
    public class SuccessDecoratorBlock : FlowBlock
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
        /// Succeeds once the child has run, whatever it gave; a running child keeps it running.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            BehaviorTreeFlowResult childResult = RunSingleChild(OutConnection, context, result);
            // Child Success or Failure gives Success; Running stays Running, and Report makes this
            // result pending. With no child linked, RunSingleChild's Failure also becomes Success.
            Report(result, childResult == BehaviorTreeFlowResult.Running ? childResult : BehaviorTreeFlowResult.Success);
        }
    }
}
