using Ixtarex.Sequences;
using Ixtarex.Util;
using Game;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlock("ComputeLanePath", "Behaviour Tree/Actions/Movement")]
    class BT_Action_ComputeLanePath : BT_ActionBlock
    {
        /// <summary>
        /// Write-only; the forward field holds the direction flag.
        /// </summary>
        [BlockProperty]
        public bool Forward { set {} }
        bool forward;

        /// <summary>
        /// Holds references to the character, navigation query, nav mesh, area permissions and
        /// blackboard.
        /// </summary>
        CharacterComponent character;
        NavQueryComponent navQ;
        NavMeshComponent navMesh;
        AreaPermissionComponent areaPermission;
        BlackBoardComponent BB;

        public BT_Action_ComputeLanePath() { }
        public override void Init(IScriptContext context) { }
        public override void Run(Connection input, IScriptContext context, RunResult result) { }
    }
}
