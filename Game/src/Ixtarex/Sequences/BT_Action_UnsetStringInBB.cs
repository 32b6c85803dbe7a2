/*
 * Clears one configured blackboard key for a behaviour tree by writing null to it. Init caches the
 * owner's blackboard. When Set returns false, Run only logs before reporting its normal result.
 */
using Ixtarex.Logs;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlockAttribute("UnsetKey", "Behaviour Tree/Blackboard")]
    class BT_Action_UnsetStringInBB : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public Game.BlackBoardComponent.Keys Key { set { key = value; } }
        /// <summary>
        /// None by default, so the block fails until a key is configured.
        /// </summary>
        Game.BlackBoardComponent.Keys key;

        Game.BlackBoardComponent BB;

        public BT_Action_UnsetStringInBB()
            : base()
        {
            key = Game.BlackBoardComponent.Keys.None;
        }

        public override void Init(IScriptContext context)
        {
            BB = context.requestOptionalGameObjectComponent<Game.BlackBoardComponent>();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Clears any key by setting it to null, not only string keys. An owner without a
            // blackboard fails.
            if ((key == Game.BlackBoardComponent.Keys.None) || (BB == null))
            {
                result.HandleResult(false, null, null);
                return;
            }

            if (BB.Set(key, null) == false)
            {
                DebugLogger.LogError("BT_Action_SetStringInBB: Couldn't find key " + key + " in BB!");
            }

            result.HandleResult();
        }
    }
}
