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
            BB = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.BlackBoardComponent).Name) as Game.BlackBoardComponent);
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Raises TargetDied with the blackboard looked up from this object, not the cached
            // field, and always succeeds.
            InterfaceSender.sendEvent(Game.GameEventsEnum.TargetDied.ToString(), new Game.EventTargetDied(Game.BlackBoardComponent.GetBBFor(gameObject)), 0);
            result.HandleResult();
        }
    }
}
