/*
 * Behaviour-tree action registered as "ClearAI" under the AI actions. It keeps a blackboard
 * component in a field so that Init and Run share it.
 */
using Ixtarex.Sequences;
using Ixtarex.Util;
using Game;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlock("ClearAI", "Behaviour Tree/Actions/AI")]
    class BT_Action_ClearAI : BT_ActionBlock
    {
        Game.BlackBoardComponent BB;

        public BT_Action_ClearAI() { }

        public override void Init(IScriptContext context) { }
        public override void Run(Connection input, IScriptContext context, RunResult result) { }
    }
}
