/*
 * Three behaviour-tree blocks that share a path list on the blackboard. ComputePath clears the
 * list under its output key and fills it with the destination, followed by a collision point
 * beyond it when a nav-mesh ray finds one; if the character's nav-mesh projection is too far above
 * or below it, only the destination is written. HasArrived succeeds when the character is within a
 * distance of the list's last entry. NextPathStep treats the last two entries as the current
 * segment, trims entries from the end as the character progresses, and writes an offset to the
 * next point under another key. Each block's Init must run before its Run.
 */
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Logs;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Fills the list under OutputPathName; Run returns early, after logging, on any missing
    /// component, area permission or destination.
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
        /// <summary>
        /// Multiplied by TerrainHeight to give the largest allowed Z gap between the character and
        /// its nav-mesh projection; a ratio of 0.1 and a height of 20 give a limit of 2.
        /// </summary>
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
        /// <summary>
        /// Refreshed from the character on every Run, so a changed movement zone is picked up.
        /// </summary>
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

            // character is dereferenced without a check, so Init must have found a
            // CharacterComponent.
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


            // Creates an empty list on first use; later Runs reuse whatever list the key already
            // holds and clear it before refilling.
            if (BB.Contains(outputPathName) == false)
            {
                BB.Set(outputPathName, new List<Vector3>());
            }

            List<Vector3> path = BB.GetVector3List(outputPathName);
            path.Clear();
            Vector3 hitPoint;

            // All three zones make the same projection of the character's position.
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

            // Each axis is lowered by 0.05, and the shifted point feeds both the height test and
            // the ray below.
            hitPoint.X -= 0.05f;
            hitPoint.Y -= 0.05f;
            hitPoint.Z -= 0.05f;

            NavMeshComponent terrainCollider;

            terrainCollider = navMesh;

            // We need to account for cases where the character is inside an obstacle
            if (terrainCollider != null)
            {
                float terrainHeight = terrainHeightValue;
                // With a limit of 2, a character at Z 5 and a projection at Z 2.5, shifted to
                // 2.45, give a gap of 2.55, so the path is just the destination. With a ratio of 0
                // any gap counts, and the 0.05 shift alone gives one when the projection sits
                // level with the character.
                float maxFlightHeight = maxFlightDistanceRatio * terrainHeight;


                if (System.Math.Abs(hitPoint.Z - character.Position.Z) > maxFlightHeight)
                {
                    EditorAIDebug.Error("Making direct shortcut to the destination - distance to travel up or down was exceeded: " + maxFlightHeight + " was needed " + System.Math.Abs(hitPoint.Z - character.Position.Z));

                    path.Add(inputDestination.Value);
                    result.HandleResult();
                    return;
                }
            }
            else
            {
                DebugLogger.LogError("BT_Path: Character doesn't have terrainCollider : " + terrainCollider);
                result.HandleResult(false, null, null);
                return;
            }

            // Forces the point to one side of Y = 0: the player zone keeps Y at or below -0.85 and
            // other zones keep it at or above 0.85, so Y 0.3 in the player zone becomes -0.85.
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



            // The ray starts at the destination and points away from the clamped point, so it
            // looks past the destination: point (0,-0.85,0) and destination (3,-1,0) give the
            // direction (3,-0.15,0).
            Ray ray = new Ray(inputDestination.Value, -hitPoint + inputDestination.Value);
            Vector3 closestCollisionPoint = GetLineClosestMeshCollisionPoint(ray);
            // When the destination lies off the mesh, the search restarts from its projection and
            // casts sideways instead of along the first ray.
            if (CheckPointForCollisionSet(inputDestination.Value))
            {
                closestCollisionPoint = NavMeshComponent.ProjectPointOnNavMesh(navMesh, inputDestination.Value);

                // The direction (cy - dy, dx - cx, 0) is the destination-to-projection vector
                // turned a quarter turn clockwise in X/Y: destination (0,0) and projection (2,0)
                // give (0,-2,0).
                Ray rayPerp = new Ray(closestCollisionPoint, new Vector3(closestCollisionPoint.Y - inputDestination.Value.Y, inputDestination.Value.X - closestCollisionPoint.X, 0.0f));
                closestCollisionPoint = GetLineClosestMeshCollisionPoint(rayPerp);
            }


            // The key is checked only after its value was used above; if it is missing, the list
            // stays empty, since it was already cleared.
            if (BB.Contains(inputDestinationName) == false)
            {
                DebugLogger.LogError("BT_Path: Missing InputDestination in BB");
                result.HandleResult(false, null, null);
                return;
            }

            // The destination always comes first, so HasArrived measures to the collision point
            // whenever one was added.
            path.Add(inputDestination.Value);
            // Only X and Y are checked against the invalid marker.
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
                // reach is the diagonal of the grid's bounds, so the segment from Origin to Origin
                // + Direction × reach spans the map: bounds (0,0,0) to (30,40,0) give 50. Without
                // a grid on the character the invalid point is returned.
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
            // Compares X and Z by exact float equality and ignores Y, so any change of those axes
            // in the projection counts as off-mesh.
            return onMesh.X != point.X || onMesh.Z != point.Z;
        }

        public override void Init(IScriptContext context)
        {
            BB = context.requestOptionalGameObjectComponent<Game.BlackBoardComponent>();
            character = context.requestOptionalGameObjectComponent<Game.CharacterComponent>();

            // Unlike the blackboard and character, both are read straight off the owner's object;
            // Run stops with an error while either is missing.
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
    /// Succeeds when the character is within ArrivedIfCloserThan of the path's last entry in X/Y;
    /// an unset or empty path fails with an editor error.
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
            BB = context.requestOptionalGameObjectComponent<Game.BlackBoardComponent>();
            character = context.requestOptionalGameObjectComponent<Game.CharacterComponent>();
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
                EditorAIDebug.Error("It's not set! when trying to get path in the BB");
                result.HandleResult(false, null, null);
                return;
            }

            List<Vector3> path = BB.GetVector3List(pathName);
            if (path.Count == 0)
            {
                EditorAIDebug.Error(" The returned path is empty!");
                result.HandleResult(false, null, null);
                return;
            }


            Vector3 vectorToTarget = path[path.Count - 1] - character.Position;
            vectorToTarget.Z = 0.0f;

            Game.GridComponent gc = character.grid;

            // Without a grid on the character, distance is not checked: a one-entry path counts as
            // arrived and a longer one fails.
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

            // Squared lengths are compared: ArrivedIfCloserThan 1.5 gives 2.25, and an offset of
            // (1,1), whose squared length is 2, counts as arrived.
            if (vectorToTarget.LengthSq <= (arrivedIfCloserThan * arrivedIfCloserThan))
            {
                result.HandleResult();
                sendEvent();
                return;
            }

            result.HandleResult(false, null, null);
        }
    }

    /// <summary>
    /// Walks the path list from its end: the last entry and the one before it form the current
    /// segment, and the one before it is the next point. Run writes an offset to that point under
    /// NextDestination and removes entries as the character passes them.
    /// </summary>
    [SequenceBlockAttribute("NextPathStep", "Behaviour Tree/Actions/Movement")]
    class BT_Action_PathPickNextStep : BT_ActionBlock
    {
        /// <summary>
        /// The debug panel shows the step counter and the character's name. keyDebug is set only in
        /// Init, and only when the path key is defined.
        /// </summary>
        protected override void showDebugSet(bool value)
        {
            bShowDebug = value;
            if (value == true)
            {
                if (debugComp == null)
                {
                    // The debug component is added on first use and kept; turning debug off only
                    // removes this block's two entries.
                    debugComp = charComp.GameObject.AddComponent<Game.BT_Debug>();
                }

                debugComp.AddDebugElement(keyDebug);
                debugComp.AddDebugElement(charComp.GameObject.Name);
            }
            else
            {
                if (debugComp != null)
                {
                    debugComp.RemoveDebugElement(keyDebug);
                    debugComp.RemoveDebugElement(charComp.GameObject.Name);
                }
            }
        }
        [BlockPropertyAttribute]
        public Game.BlackBoardComponent.Keys Path { set { pathKey = value; } }
        Game.BlackBoardComponent.Keys pathKey;

        string keyDebug;

        [BlockPropertyAttribute]
        public Game.BlackBoardComponent.Keys NextDestination { set { destinationKey = value; } }
        Game.BlackBoardComponent.Keys destinationKey;
        [BlockPropertyAttribute]
        public float DistMaxFromPath { set { distMaxFromPath = value; } }
        float distMaxFromPath;

        [BlockPropertyAttribute]
        public float ArrivedIfCloserThan { set { arrivedIfCloserThan = value; arrivedIfCloserThan2 = value * 2.0f; } }
        float arrivedIfCloserThan;

        float arrivedIfCloserThan2;

        Game.CharacterComponent charComp;

        Game.BT_Debug debugComp;

        //  IBlackBoard_Assosciated variables
        Game.BlackBoardComponent BB;
        NavQueryComponent navQ;

        public BT_Action_PathPickNextStep()
            : base()
        {
            pathKey = Game.BlackBoardComponent.Keys.None;
            destinationKey = Game.BlackBoardComponent.Keys.None;
            distMaxFromPath = 0.0f;
            arrivedIfCloserThan = 0.0f;
        }

        /// <summary>
        /// Missing keys are only logged here; Run rejects them on every call.
        /// </summary>
        public override void Init(IScriptContext context)
        {
            if (pathKey == Game.BlackBoardComponent.Keys.None)
            {
                EditorAIDebug.Error("Path Not Defined!");
            }
            else
            {
                keyDebug = "Steps : " + pathKey.ToString();
            }

            if (destinationKey == Game.BlackBoardComponent.Keys.None)
            {
                EditorAIDebug.Error("destinationKey Not Defined!");
            }

            BB = context.requestOptionalGameObjectComponent<Game.BlackBoardComponent>();
            charComp = context.requestOptionalGameObjectComponent<Game.CharacterComponent>();

            navQ = ((GameObject)context.GetScriptOwner().GetGameObject()).GetComponent<NavQueryComponent>();
            if (navQ == null)
            {
                DebugLogger.LogError("BT_Action_PathPickNextStep: Requires NavQueryComponent to exist!");
            }
        }

        /// <summary>
        /// Sets both arrival values the same way as the property, but resolves only the blackboard
        /// and character, so navQ and the debug panel stay unset.
        /// </summary>
        public void StandaloneInit(GameObject gameObject, Game.BlackBoardComponent.Keys path, Game.BlackBoardComponent.Keys nextDestination, float arrivedIfCloserThan, float distMaxFromPath)
        {
            pathKey = path;
            destinationKey = nextDestination;
            this.arrivedIfCloserThan = arrivedIfCloserThan;
            arrivedIfCloserThan2 = arrivedIfCloserThan * 2.0f;
            this.distMaxFromPath = distMaxFromPath;
            InitComponents(gameObject);
        }

        private void InitComponents(GameObject gameObject)
        {
            BB = gameObject.GetComponent<Game.BlackBoardComponent>();
            charComp = gameObject.GetComponent<Game.CharacterComponent>();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if ((pathKey == Game.BlackBoardComponent.Keys.None) || (destinationKey == Game.BlackBoardComponent.Keys.None))
            {
                EditorAIDebug.Error("here");
                result.HandleResult(false, null, null);
                return;
            }

            if (!BB.IsSet(pathKey))
            {
                EditorAIDebug.Error("Not SET - error!");
                result.HandleResult(false, null, null);
                return;
            }

            List<Vector3> path = BB.GetVector3List(pathKey);
            if (path.Count == 0)
            {
                EditorAIDebug.Error("path.count = 0");
                result.HandleResult(false, null, null);
                return;
            }
            // A one-entry path writes a zero offset and succeeds without changing the list.
            if (path.Count == 1)
            {
                BB.Set(destinationKey, Vector3.Zero);
                result.HandleResult(true, null, null);
                return;
            }

            Vector3 vectorToTarget = path[path.Count - 1] - charComp.Position;
            vectorToTarget.Z = 0.0f;

            Vector3 currentTempDest_s1 = path[path.Count - 1];
            Vector3 currentTempDest_s2 = path[path.Count - 2];

            // Unit direction of the segment from the second-to-last entry to the last; Z is not
            // cleared before normalizing.
            Vector3 currentDirection = path[path.Count - 1] - path[path.Count - 2];
            currentDirection.Normalize();

            Vector3 currentDestination = path[path.Count - 2];
            Vector3 vectorToNextDestination = currentDestination - charComp.Position;
            vectorToNextDestination.Z = 0;
            // Once the next point is reached (X/Y distance within ArrivedIfCloserThan), Run
            // succeeds if the last entry is also near, comparing its squared distance with
            // ArrivedIfCloserThan × 2; a value of 1 gives a reach of about 1.41. Otherwise it
            // drops the last entry so the reached point becomes the new end, writes a zero offset
            // and reports false.
            if (vectorToNextDestination.Length <= arrivedIfCloserThan)
            {
                if (vectorToTarget.LengthSq <= (arrivedIfCloserThan * 2.0f))
                {
                    EditorAIDebug.Error("cas1");
                    result.HandleResult(true, null, null);
                }
                else
                {
                    path.RemoveAt(path.Count - 1);

                    if ((keyDebug != null) && (debugComp != null))
                    {
                        debugComp.UpdateDebugInfo(keyDebug, "Steps : " + path.Count + " C1");
                    }

                    BB.Set(destinationKey, Vector3.Zero);
                    result.HandleResult(false, null, null);
                }
                return;
            }

            // The segment direction turned a quarter turn counterclockwise in X/Y.
            Vector3 normal = new Vector3(-currentDirection.Y, currentDirection.X, 0.0f);

            Ray centerRay = new Ray(currentDestination, normal);
            // The side rays start DistMaxFromPath to either side along that normal from the next
            // point, and share its direction.
            Ray rightRay = new Ray(currentDestination + new Vector3(normal.X * distMaxFromPath, normal.Y * distMaxFromPath, 0), normal);
            Ray leftRay = new Ray(currentDestination - new Vector3(normal.X * distMaxFromPath, normal.Y * distMaxFromPath, 0), normal);

            float distLeft = Geometry.DistanceSqTwoLines(leftRay, centerRay);
            float distRight = Geometry.DistanceSqTwoLines(rightRay, centerRay);

            bool insideCorridor = false;
            if ((distLeft >= 0.0f) && (distRight >= 0.0f))
                insideCorridor = true;

            bool simpleStepComplete = false;

            if (insideCorridor == true)
            {
                // Inside the corridor and within double ArrivedIfCloserThan of the last entry, Run
                // succeeds without writing a new offset.
                if (arrivedIfCloserThan2 >= vectorToTarget.Length)
                {
                    result.HandleResult(true, null, null);
                    return;
                }

                // Squared segment length in X/Z, floored at 10: ends (0,0,0) and (2,0,1) give 5,
                // which is raised to 10, so a character at (4,0,0), at squared distance 16 from
                // the first end, triggers the removal.
                float segmentLengthSq = Vector2.DistanceSq(currentTempDest_s1.Sizzle.XZ, currentTempDest_s2.Sizzle.XZ);
                if (segmentLengthSq < 10.0f)
                    segmentLengthSq = 10.0f;

                float distanceToS1Sq = Vector2.DistanceSq(currentTempDest_s1.Sizzle.XZ, charComp.Position.Sizzle.XZ);
                float distanceToS2Sq = Vector2.DistanceSq(currentTempDest_s2.Sizzle.XZ, charComp.Position.Sizzle.XZ);

                // One entry is dropped, and a second one while more than 10 remain; the offset
                // written below then still refers to the next point found before the removal.
                if ((distanceToS1Sq > segmentLengthSq) || (distanceToS2Sq > segmentLengthSq))
                {
                    {
                        path.RemoveAt(path.Count - 1);
                        if (path.Count > 10)
                        {
                            path.RemoveAt(path.Count - 1);
                        }
                        EditorAIDebug.Error("cas more");
                        simpleStepComplete = true;
                    }
                }
            }

            if (insideCorridor == false)
            {
                EditorAIDebug.Error("Not inside corridor!");
            }

            if (simpleStepComplete == false)
            {
                currentDestination = path[path.Count - 2];
                vectorToNextDestination = currentDestination - charComp.Position;
                vectorToNextDestination.Z = 0;

                // Without a removal, the last entry is replaced with the next point pushed one
                // unit along the normal.
                path[path.Count - 1] = currentDestination + normal;

                if (normal.X == 0.0f)
                {
                    EditorAIDebug.Error("Area 1 : " + normal.X + " " + normal.Y + " Final1 " + path[path.Count - 1].X + " " + path[path.Count - 1].Y);
                    EditorAIDebug.Error("Area 2 : " + normal.X + " " + normal.Y + " Final2 " + path[path.Count - 2].X + " " + path[path.Count - 2].Y);
                }
            }
            else
            {
                EditorAIDebug.Error("here");
            }

            if ((keyDebug != null) && (debugComp != null))
            {
                debugComp.UpdateDebugInfo(keyDebug, "Steps : " + path.Count + " D2");
            }

            // Writes an offset from the character to the next point, with Z cleared, rather than a
            // position, and succeeds.
            BB.Set(destinationKey, vectorToNextDestination);
            result.HandleResult(true, null, null);
            return;
        }
    }
}
