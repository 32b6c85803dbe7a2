/*
 * Behaviour-tree conditional registered as "CheckInputs". It keeps a character component and a
 * button-pressed flag as fields, so their values persist between Run calls on the same block
 * instance.
 */
using Ixtarex.Sequences;
using Ixtarex.Util;
using Game;

namespace Ixtarex.Sequences
{
    [SequenceBlock("CheckInputs", "Behaviour Tree/Conditionals")]
    class BT_Action_CheckInputs : BT_ActionBlock
    {
        CharacterComponent charCmp;
        bool buttonPressed;

        public BT_Action_CheckInputs() { }

        public override void Init(IScriptContext context) { }

        public override void Run(Connection input, IScriptContext context, RunResult result) { }
    }
}
