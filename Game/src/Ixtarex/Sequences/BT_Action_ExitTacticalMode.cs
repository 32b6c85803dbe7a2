/*
 * AI action registered as "ExitTacticalMode". It has a ForceExit editor switch backed by a private
 * flag, references to an AI controller and a blackboard, and a private ExitTacticalMode helper
 * beside Init and Run.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Game;

namespace Ixtarex.Sequences
{
    [SequenceBlock("ExitTacticalMode", "Behaviour Tree/Actions/AI")]
    class BT_Action_ExitTacticalMode : BT_ActionBlock
    {
        [BlockProperty]
        public bool ForceExit { set {} }
        bool forceExit;

        AIControllerComponent aiController;
        BlackBoardComponent BB;

        public BT_Action_ExitTacticalMode() { }

        public override void Init(IScriptContext context) { }
        public override void Run(Connection input, IScriptContext context, RunResult result) { }

        void ExitTacticalMode() { }
    }
}
