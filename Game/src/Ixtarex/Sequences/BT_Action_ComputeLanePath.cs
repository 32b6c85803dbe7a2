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
        public bool Forward { set { forward = value; } }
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
        public override void Init(IScriptContext context)
        {
            character = context.runtime.GetComponent<CharacterComponent>();
            navQ = context.runtime.GetComponent<NavQueryComponent>();
            navMesh = character.NavMesh;
            areaPermission = character.AreaPermission;
            BB = context.runtime.GetComponentRecursive<BlackBoardComponent>();
        }

        /// <summary>
        /// The waypoints of the character's lane still ahead of it, in the order it walks them
        /// (backward from the lane's end when not Forward), go on the blackboard as its path. Fails
        /// without a lane.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            LaneComponent lane = character.Lane;
            if (lane == null || lane.WayPoints == null || lane.WayPoints.Count == 0)
            {
                result.Return(RunResult.Failure);
                return;
            }

            lane.UpdatePosition(character);
            var path = new System.Collections.Generic.List<Vector3>();
            if (forward)
            {
                // A character on its segment's end (within a millimetre, as the backward path reads
                // its segment's start) has that waypoint behind it.
                int next = System.Math.Min(character.ClosestLaneSegmentIndex + 1, lane.WayPoints.Count - 1);
                for (int i = Vector3.DistanceSq(character.ClosestPointOnLaneSegment, lane.WayPoints[next]) > 1e-6f ? next : System.Math.Min(next + 1, lane.WayPoints.Count - 1); i < lane.WayPoints.Count; i++)
                    path.Add(lane.WayPoints[i]);
            }
            else
            {
                // A character on its segment's start (within a millimetre, as the nav mesh tells a
                // point on it: a place on the floor carries its rounding) has that waypoint behind it.
                for (int i = character.DistSqAlongLaneSegment > 1e-6f ? character.ClosestLaneSegmentIndex : character.ClosestLaneSegmentIndex - 1; i >= 0; i--)
                    path.Add(lane.WayPoints[i]);
            }
            BB.Set(BlackBoardComponent.Keys.Path, path);
            result.Return(RunResult.Success);
        }
    }
}
