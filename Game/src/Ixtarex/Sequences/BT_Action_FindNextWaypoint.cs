/*
 * Movement action that reads the path list from the blackboard. When the list holds at least one
 * point, Run records the first point as the waypoint together with the heading toward the second
 * point, then orders the character there. It reports Success whether or not a path was available.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    [SequenceBlock("FindNextWaypoint", "Behaviour Tree/Actions/Movement")]
    class BT_Action_FindNextWaypoint : BT_ActionBlock
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_FindNextWaypoint()
        {
        }

        BlackBoardComponent BB;
        CharacterComponent character;
        FormationCalculationComponent formationCalculation;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            BB = context.runtime.GetComponentRecursive<BlackBoardComponent>();
            character = context.runtime.GetComponent<CharacterComponent>();
            formationCalculation = context.runtime.GetComponentRecursive<FormationCalculationComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            // The next waypoint is the first of the path the tree computed (the lane's waypoints
            // still ahead): it goes on the blackboard and the character walks to it.
            System.Collections.Generic.List<Vector3> path = BB.GetVector3List(BlackBoardComponent.Keys.Path);
            if (path != null && path.Count > 0)
            {
                Vector3 waypoint = path[0];
                // The heading is path[1] minus path[0], normalized. For example, (0,0,0) followed
                // by (0,0,10) gives (0,0,1); a one-point path gives Vector3.Zero.
                BB.AddWaypoint(waypoint, path.Count > 1 ? (path[1] - waypoint).Normalized : Vector3.Zero);
                GoToAction goTo = character.HumanInput as GoToAction;
                // A new GoTo is issued only when the character is not already on a GoToAction to
                // this same point, so repeated runs do not restart the move.
                if (goTo == null || goTo.Position != waypoint)
                    character.GoTo(waypoint);
            }
            result.Return(RunResult.Success);
        }
    }
}
