/*
 * A behaviour-tree block that touches nothing on the blackboard: every run reports its result
 * straight away through HandleResult with no arguments.
 */
using Ixtarex.Logs;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlockAttribute("RemoveTarget", "Behaviour Tree/Actions/Combat")]
    class BT_Action_RemoveTarget : BT_ActionBlock
    {
        Game.BlackBoardComponent BB;

        public BT_Action_RemoveTarget()
            : base()
        {
        }

        public override void Init(IScriptContext context)
        {
            BB = context.requestOptionalGameObjectComponent<Game.BlackBoardComponent>();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // The input connection and context are not consulted, so every run gives the same
            // result.
            result.HandleResult();
        }
    }
}
