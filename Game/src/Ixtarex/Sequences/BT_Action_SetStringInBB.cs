/*
 * Each run stores a fixed string from the block's properties under a chosen blackboard key, then
 * reports its result through HandleResult with no arguments. Init resolves the blackboard once.
 */
using Ixtarex.Logs;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlockAttribute("Set string in BB", "Behaviour Tree/Blackboard")]
    class BT_Action_SetStringInBB : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public Game.BlackBoardComponent.Keys Key { set { key = value; } }
        Game.BlackBoardComponent.Keys key;

        [BlockPropertyAttribute]
        public string Value { set { value_s = value; } }
        string value_s;

        Game.BlackBoardComponent BB;

        public BT_Action_SetStringInBB()
            : base()
        {
            key = Game.BlackBoardComponent.Keys.None;
            // Value starts empty, and Run treats an empty Value as unconfigured, so the block
            // fails until a non-empty string is set.
            value_s = "";
        }

        public override void Init(IScriptContext context)
        {
            // BB is null when the owner has no blackboard, and Run checks for that before writing.
            BB = context.requestOptionalGameObjectComponent<Game.BlackBoardComponent>();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // An unset key, an empty Value or an owner without a blackboard fails without writing
            // anything. Use UnsetKey to clear a key.
            if ((key == Game.BlackBoardComponent.Keys.None) || (value_s == "") || (BB == null))
            {
                result.HandleResult(false, null, null);
                return;
            }

            BB.Set(key, value_s);
            result.HandleResult();
        }
    }
}
