/*
 * Behaviour-tree conditional registered as "CanMove" under Behaviour Tree/Conditionals, holding a
 * character component in a field kept across Init and Run.
 */
using Ixtarex.Sequences;
using Game;

namespace Ixtarex.Sequences
{
    [SequenceBlock("CanMove", "Behaviour Tree/Conditionals")]
    class BT_Action_CanMove : BT_ActionBlock
    {
        CharacterComponent character;

        public BT_Action_CanMove() { }

        public override void Init(IScriptContext context) { }

        public override void Run(Connection input, IScriptContext context, RunResult result) { }
    }
}
