/*
 * A behaviour-tree block whose Run reports its result with no arguments on every call and leaves
 * the character unchanged.
 */
using Ixtarex.Logs;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlockAttribute("TurnNeutral", "Behaviour Tree/Actions/AI")]
    class BT_Action_TurnNeutral : BT_ActionBlock
    {
        Game.CharacterComponent character;

        public BT_Action_TurnNeutral()
            : base()
        {
        }

        public override void Init(IScriptContext context)
        {
            character = context.requestOptionalGameObjectComponent<Game.CharacterComponent>();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // No condition is tested, so the result is the same whatever the input connection or
            // context.
            result.HandleResult();
        }
    }
}
