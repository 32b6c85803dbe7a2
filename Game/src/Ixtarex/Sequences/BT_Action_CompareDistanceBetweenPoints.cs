/*
 * Movement action block whose editor properties name two blackboard keys for the locations A and
 * B, a float value, and a comparator given both as a display string and as an integer. Each
 * property sits beside a private field, and the block also keeps a blackboard reference.
 * ShowDebugInfo takes one computed distance as its only argument.
 */
using Ixtarex.Sequences;
using Ixtarex.Util;
using Game;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlock("CompareDistanceBetweenPoints", "Behaviour Tree/Actions/Movement")]
    class BT_Action_CompareDistanceBetweenPoints : BT_ActionBlock
    {
        [BlockProperty]
        public Game.BlackBoardComponent.Keys A_Location { set {} }
        Game.BlackBoardComponent.Keys a_Location;

        [BlockProperty]
        public Game.BlackBoardComponent.Keys B_Location { set {} }
        Game.BlackBoardComponent.Keys b_Location;

        [BlockProperty]
        public float Value { set {} }
        float value;

        [BlockProperty]
        public string DISP_Comparator { set {} }
        string comparatorName;

        [BlockProperty]
        public int Comparator { set {} }
        int comparator;

        Game.BlackBoardComponent BB;

        public BT_Action_CompareDistanceBetweenPoints() {}

        public override void Init(IScriptContext context) {}
        public override void Run(Connection input, IScriptContext context, RunResult result) {}


        void ShowDebugInfo(float dist) {}
    };
}
