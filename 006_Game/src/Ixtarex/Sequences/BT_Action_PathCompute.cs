using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Logs;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Builds a short path under OutputPathName toward the point under InputDestinationName. The
    /// list is cleared and refilled in place with the destination first, followed by a collision
    /// point when one is found. Readers take steps from the end of the list.
    /// </summary>
    [SequenceBlockAttribute("ComputePath", "Behaviour Tree/Actions/Movement")]
    class BT_Action_PathCompute : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public Game.BlackBoardComponent.Keys InputDestinationName { set { inputDestinationName = value; } }
        Game.BlackBoardComponent.Keys inputDestinationName = Game.BlackBoardComponent.Keys.None;
        [BlockPropertyAttribute]
        public Game.BlackBoardComponent.Keys OutputPathName { set { outputPathName = value; } }
        Game.BlackBoardComponent.Keys outputPathName = Game.BlackBoardComponent.Keys.None;
        [BlockPropertyAttribute]
        public float MaxFlightDistanceRatio { set { maxFlightDistanceRatio = value; } }
        float maxFlightDistanceRatio;
        /// <summary>
        /// The terrain's height, which MaxFlightDistanceRatio is a ratio of (set from the data).
        /// </summary>
        [BlockPropertyAttribute]
        public float TerrainHeight { set { terrainHeightValue = value; } }
        float terrainHeightValue;

        // IBlackBoard_Assosciated variables
        Game.BlackBoardComponent BB;
        Game.CharacterComponent character;
        NavQueryComponent navQ;
        NavMeshComponent navMesh;
        Game.AreaPermissionComponent areaPermission;

        public BT_Action_PathCompute()
            : base()
        {
            inputDestinationName = Game.BlackBoardComponent.Keys.None;
            outputPathName = Game.BlackBoardComponent.Keys.None;
            maxFlightDistanceRatio = 0.0f;
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (navQ == null)
            {
                DebugLogger.LogError("BT_PathCompute: No NavQuery!");
                result.HandleResult();
                return;
            }

            if (navMesh == null)
            {
                Ixtarex.Log.Error("BT_PathCompute: No NavMesh!");
                result.HandleResult();
                return;
            }

            // This is fetched on every run rather than cached in Init, and it needs character to
            // be non-null.
            areaPermission = character.AreaPermission;

            if (areaPermission == null)
            {
                DebugLogger.LogError("BT_PathCompute: No AreaPermission!");
                result.HandleResult();
                return;
            }

            Vector3? inputDestination = BB.GetVector3(inputDestinationName);
            if (inputDestination.HasValue == false)
            {
                DebugLogger.LogError("BT_PathCompute: Input Destination is undefined! ");
                result.HandleResult();
                return;
            }


            // The list is created on first use so that GetVector3List below has something to
            // return and clear.
            if (BB.Contains(outputPathName) == false)
            {
                BB.Set(outputPathName, new List<Vector3>());
            }

            List<Vector3> path = BB.GetVector3List(outputPathName);
            path.Clear();
            Vector3 hitPoint;

            // The ray hit position is chosen by movement zone: player zone, enemy zone, or the
            // general hit for any other zone.
            if (areaPermission.MovementZone == MapZone.PlayerZone)
            {
                hitPoint = NavMeshComponent.ProjectPointOnNavMesh(navMesh, character.Position);
            }
            else if (areaPermission.MovementZone == MapZone.EnemyZone)
            {
                hitPoint = NavMeshComponent.ProjectPointOnNavMesh(navMesh, character.Position);
            }
            else
            {
                hitPoint = NavMeshComponent.ProjectPointOnNavMesh(navMesh, character.Position);
            }

            // The hit point is nudged by 0.05 on every axis before the height test and the clamp
            // below.
            hitPoint.X -= 0.05f;
            hitPoint.Y -= 0.05f;
            hitPoint.Z -= 0.05f;

            NavMeshComponent terrainCollider;

            terrainCollider = navMesh;

            // We need to account for cases where the character is inside an obstacle
            if (terrainCollider != null)
            {
                // The collider's third shape parameter is read as the terrain height. For example,
                // a ratio of 0.5 with a height of 4 allows 2 units of climb or drop.
                float terrainHeight = terrainHeightValue;
                float maxFlightHeight = maxFlightDistanceRatio * terrainHeight;


                // If the vertical gap is beyond that allowance, the path is only the destination
                // and no collider queries run.
                if (System.Math.Abs(hitPoint.Z - character.Position.Z) > maxFlightHeight)
                {
                    Ixtarex.Log.Error("Making direct shortcut to the destination - distance to travel up or down was exceeded: " + maxFlightHeight + " was needed " + System.Math.Abs(hitPoint.Z - character.Position.Z));

                    path.Add(inputDestination.Value);
                    result.HandleResult();
                    return;
                }
            }
            else
            {
                // Without a collider there is no path, and the list stays empty after the clear
                // above.
                DebugLogger.LogError("BT_Path: Character doesn't have terrainCollider : " + terrainCollider);
                result.HandleResult(false, null, null);
                return;
            }

            // Player-zone points are held at Y ≤ -0.85 and all others at Y ≥ 0.85, so the point
            // stays on its own side of Y = 0.
            if (areaPermission.MovementZone == MapZone.PlayerZone)
            {
                if (hitPoint.Y > -0.85f)
                    hitPoint.Y = -0.85f;
            }
            else
            {
                if (hitPoint.Y < 0.85f)
                    hitPoint.Y = 0.85f;
            }

            // The collider is moved to the hit point first. The ray queries below depend on this
            // order.


            // The ray starts at the destination and points along destination minus hitPoint, which
            // is away from the hit point.
            Ray ray = new Ray(inputDestination.Value, -hitPoint + inputDestination.Value);
            Vector3 closestCollisionPoint = GetLineClosestMeshCollisionPoint(ray);
            // If the destination lies inside the collision set, the point is replaced by the
            // zone's closest hit point. It is then re-cast along the perpendicular of the line
            // from that point to the destination.
            if (CheckPointForCollisionSet(inputDestination.Value))
            {
                closestCollisionPoint = NavMeshComponent.ProjectPointOnNavMesh(navMesh, inputDestination.Value);

                Ray rayPerp = new Ray(closestCollisionPoint, new Vector3(closestCollisionPoint.Y - inputDestination.Value.Y, inputDestination.Value.X - closestCollisionPoint.X, 0.0f));
                closestCollisionPoint = GetLineClosestMeshCollisionPoint(rayPerp);
            }


            if (BB.Contains(inputDestinationName) == false)
            {
                DebugLogger.LogError("BT_Path: Missing InputDestination in BB");
                result.HandleResult(false, null, null);
                return;
            }

            // The destination always comes first. The collision point is added only when neither X
            // nor Y is the invalid marker, so the list holds one or two entries.
            path.Add(inputDestination.Value);
            if (closestCollisionPoint.X != Game.WorldExtent.InvalidValue && closestCollisionPoint.Y != Game.WorldExtent.InvalidValue)
                path.Add(closestCollisionPoint);
            result.HandleResult();
        }

        /// <summary>
        /// The first point where the ray meets the nav mesh within the map's extent, or a point
        /// of WorldExtent.InvalidValue coordinates when it meets none.
        /// </summary>
        Vector3 GetLineClosestMeshCollisionPoint(Ray ray)
        {
            Game.GridComponent grid = character.grid;
            if (grid != null)
            {
                float reach = (grid.ExtentInfo.MaxBound - grid.ExtentInfo.MinBound).Length;
                Vector3 hit;
                if (NavMeshComponent.Raycast(ray.Origin, ray.Origin + ray.Direction * reach, out hit, navMesh))
                    return hit;
            }
            return new Vector3(Game.WorldExtent.InvalidValue, Game.WorldExtent.InvalidValue, Game.WorldExtent.InvalidValue);
        }

        /// <summary>
        /// Whether the point lies off the walkable nav mesh: its nearest place on the mesh is
        /// elsewhere on the ground.
        /// </summary>
        bool CheckPointForCollisionSet(Vector3 point)
        {
            Vector3 onMesh = NavMeshComponent.ProjectPointOnNavMesh(navMesh, point);
            return onMesh.X != point.X || onMesh.Z != point.Z;
        }

        /// <summary>
        /// Missing components are only logged here. Run checks navQ itself.
        /// </summary>
        public override void Init(IScriptContext context)
        {
            BB = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.BlackBoardComponent).Name) as Game.BlackBoardComponent);
            character = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.CharacterComponent).Name) as Game.CharacterComponent);

            navQ = ((GameObject)context.GetScriptOwner().GetGameObject()).GetComponent<NavQueryComponent>();
            if (navQ == null)
            {
                DebugLogger.LogError("BT_Action_PathCompute: Requires NavQueryComponent to exist!");
            }

            navMesh = ((GameObject)context.GetScriptOwner().GetGameObject()).GetComponent<NavMeshComponent>();
            if (navMesh == null)
            {
                DebugLogger.LogError("BT_Action_PathCompute: Requires NavMeshComponent to exist!");
            }
        }
    }

    /// <summary>
    /// Succeeds when the character is within ArrivedIfCloserThan of the last path entry, ignoring
    /// height.
    /// </summary>
    [SequenceBlockAttribute("HasArrived", "Behaviour Tree/Conditionals")]
    class BT_Action_PathHasArrived : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public bool EventWhenArrived { set { eventWhenArrived = value; } }
        bool eventWhenArrived;
        [BlockPropertyAttribute]
        public Game.BlackBoardComponent.Keys Path { set { pathName = value; } }
        Game.BlackBoardComponent.Keys pathName;
        [BlockPropertyAttribute]
        public float ArrivedIfCloserThan { set { arrivedIfCloserThan = value; } }
        float arrivedIfCloserThan;

        // IBlackBoard_Assosciated variables
        Game.BlackBoardComponent BB;
        Game.CharacterComponent character;



        public BT_Action_PathHasArrived()
            : base()
        {
            eventWhenArrived = false;
            pathName = Game.BlackBoardComponent.Keys.None;
            arrivedIfCloserThan = 0.0f;
        }

        public override void Init(IScriptContext context)
        {
            BB = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.BlackBoardComponent).Name) as Game.BlackBoardComponent);
            character = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.CharacterComponent).Name) as Game.CharacterComponent);
        }

        private void sendEvent()
        {
            if (eventWhenArrived == true)
            {
            }
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (!BB.IsSet(pathName))
            {
                Ixtarex.Log.Error("It's not set! when trying to get path in the BB");
                result.HandleResult(false, null, null);
                return;
            }

            List<Vector3> path = BB.GetVector3List(pathName);
            // An empty path counts as failure, not as arrived.
            if (path.Count == 0)
            {
                Ixtarex.Log.Error(" The returned path is empty!");
                result.HandleResult(false, null, null);
                return;
            }


            Vector3 vectorToTarget = path[path.Count - 1] - character.Position;
            vectorToTarget.Z = 0.0f;

            Game.GridComponent gc = character.grid;

            // Without a grid the distance test is skipped. A one-entry path counts as arrived and
            // a longer one never does.
            if (gc == null)
            {
                if (path.Count == 1)
                {
                    result.HandleResult();
                    sendEvent();
                }
                else
                {
                    result.HandleResult(false, null, null);
                }

                return;
            }

            // This compares squared values. For example, a threshold of 0.5 accepts a squared
            // distance of up to 0.25.
            if (vectorToTarget.LengthSq <= (arrivedIfCloserThan * arrivedIfCloserThan))
            {
                result.HandleResult();
                sendEvent();
                return;
            }

            result.HandleResult(false, null, null);
        }
    }
}
