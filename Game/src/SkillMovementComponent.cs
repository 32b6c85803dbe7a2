using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Skill effect that starts lateral moves, teleports, upward launches and follows on game
    /// objects. It tracks which objects have a confirmed lateral or vertical movement.
    /// </summary>
    [Scriptable]
    [Component("Skills/Movement", false)]
    class SkillMovementComponent : SkillEffectComponent
    {
        public MovementType MovementType
        {
            set { movementType = value; }
        }
        public float MovementSpeed
        {
            set { movementSpeed = value; }
        }
        public float Acceleration
        {
            set { acceleration = value; }
        }
        public float MaxSpeed
        {
            set { maxSpeed = value; }
        }
        public bool UseTime
        {
            set { useTime = value; }
        }
        public Time TimeToReachPosition
        {
            set { timeToReachPosition = value; }
        }

        [VisibleIf("UseTime")]
        public bool UseTimeBasedMovementCurve
        {
            set { useTimeBasedMovementCurve = value; }
        }

        /// <summary>
        /// A curve describing the animation speed of the object during the movement. 
        /// It's time axix ranges from 0 to 1 with 1 being when the object reaches the target position.
        /// It's value axis should be a multiplier 0 = 0% of animation speed, > 1 faster than normal animations.
        /// This curve will only be used if the movement is time based.
        /// </summary>
        [VisibleIf("UseTimeBasedMovementCurve")]
        public Ixtarex.Engine.Curve TimeBasedMovementCurve
        {
            set { timeBasedMovementCurve = value; }
        }
        public Ixtarex.Engine.Angle KnockUpLaunchAngle
        {
            set { knockUpLaunchAngle = value; }
        }
        public float KnockUpIntensity
        {
            set { knockUpIntensity = value; }
        }

        public bool PreventStacking
        {
            set { preventStacking = value; }
        }
        public float MoveAwayFromDistance
        {
            set { moveAwayFromDistance = value; }
        }
        public MoveAwayFromDistanceCalculationOrigin MoveAwayFromDistanceOrigin
        {
            set { moveAwayFromDistanceOrigin = value; }
        }
        public float MoveInDirectionDistance
        {
            set { moveInDirectionDistance = value; }
        }
        public float LaunchUpwardMaxHeight
        {
            set { launchUpwardMaxHeight = value; }
        }
        public float LaunchUpwardDurationInSeconds
        {
            set { launchUpwardDurationInSeconds = value; }
        }

        /// <summary>
        /// A curve to determine the shape of the launch.
        /// Its time axis ranges from 0.0f to 1.0f. It is the normalized progress of the launch in time (0.0f is time = 0 and 1.0f is time = LaunchUpwardDurationInSeconds).
        /// Its value axis should range from 0.0f to 1.0f too but can be adjusted. It is the normalized progress of the launch in height and in X/Y (0.0f is position before the launch while 1.0f is position after the launch).
        /// </summary>
        public Curve LaunchUpwardCurve
        {
            set { launchUpwardCurve = value; }
        }
        public bool LaunchUpwardUseStunAnimation
        {
            set { launchUpwardUseStunAnimation = value; }
        }

        /// <summary>
        /// Set to enable passing through walls/navmesh limits
        /// </summary>
        public bool CanGoThroughWalls
        {
            set { canGoThroughWalls = value; }
        }

        /// <summary>
        /// Set to enable moving over edge of navmesh zone
        /// </summary>
        public bool AllowToLeaveNavMesh
        {
            set { allowToLeaveNavMesh = value; }
        }

        /// <summary>
        /// If the  caster or target are farther than this distance from the navmesh projection,
        /// projectile will be destroyed (by default 10f is set)
        /// </summary>
        public float SnapToNavMeshMaxDistance
        {
            set { snapToNavMeshMaxDistance = value; }
        }

        /// <summary>
        /// Added to the distance along the movement line to find the end position if movement is interrupted by a wall.
        /// </summary>
        public float WallCollisionBufferDistance
        {
            set { wallCollisionBufferDistance = value; }
        }

        public float FollowOffsetReductionSpeed
        {
            set { followOffsetReductionSpeed = value; }
        }
        public float FollowMinOffset
        {
            set { followMinOffset = value; }
        }
        public bool FollowUseFollowedRotation
        {
            set { followUseFollowedRotation = value; }
        }
        public bool FollowUsePullAnimation
        {
            set { followUsePullAnimation = value; }
        }        
        public float FollowTravelDistance
        {
            get { return followTravelDistance; }
            set { followTravelDistance = value; }
        }
        public Angle SteerableDashRotationSpeed
        {
            set { steerableDashRotationSpeed = value; }
        }
        public float SteerableDashDurationInSeconds
        {
            set { steerableDashDurationInSeconds = value; }
        }

        [Scriptable]
        public event EventHandler<TargetAboutToFinishMovementEventArgs> OnTargetAboutToFinishMovement;
        [Scriptable]
        public event EventHandler<TargetFinishedMovementEventArgs> OnTargetFinishedMovement;
        [Scriptable]
        public event EventHandler<FollowRequestEventArgs> StartFollowResponse;
        [Scriptable]
        public event EventHandler<FollowEventArgs> OnFollowInterruptedByObstacle;
        [Scriptable]
        public event EventHandler<LateralMovementRequestEventArgs> StartLateralMovementResponse;
        [Scriptable]
        public event EventHandler<LaunchUpwardRequestEventArgs> LaunchUpwardResponse;
        [Scriptable]
        public event EventHandler<SteerableDashHitWallEventArgs> SteerableDashHitWallEvent;
        [Scriptable]
        public event EventHandler<FollowTravelDistanceEventArgs> FollowerTravelDistanceEvent;
        [Scriptable]
        public event EventHandler<TeleportFinalPositionEventArgs> TeleportFinalPositionEvent;

        // Hold the informations about a "follow request"
        class Follow
        {
            public GameObject Followed;
            public GameObject Follower;
        }

        MovementType movementType;
        float movementSpeed;
        float acceleration;
        float maxSpeed;
        bool useTime;
        bool useTimeBasedMovementCurve;
        Curve timeBasedMovementCurve;
        Time timeToReachPosition;
        float knockUpIntensity;
        bool preventStacking;
        float moveAwayFromDistance;
        MoveAwayFromDistanceCalculationOrigin moveAwayFromDistanceOrigin;
        float moveInDirectionDistance;
        float launchUpwardMaxHeight;
        float launchUpwardDurationInSeconds;
        Curve launchUpwardCurve;
        bool launchUpwardUseStunAnimation;
        bool canGoThroughWalls;
        bool allowToLeaveNavMesh;
        float snapToNavMeshMaxDistance;
        float wallCollisionBufferDistance;
        float followOffsetReductionSpeed;
        float followMinOffset;
        bool followUseFollowedRotation;
        bool followUsePullAnimation;
        float followTravelDistance;
        Angle steerableDashRotationSpeed;
        float steerableDashDurationInSeconds;
        Angle knockUpLaunchAngle;
        /// <summary>
        /// Lateral and vertical entries are added only by a successful start response, and a failed
        /// response removes one entry.
        /// </summary>
        List<GameObject> lateralMovements;
        List<GameObject> verticalMovements;
        /// <summary>
        /// At most one entry per follower, which StartFollow enforces by replacing the existing
        /// entry.
        /// </summary>
        List<Follow> toFollow;
        NavMeshComponent navMesh;
        AreaPermissionComponent areaPermission;
        GameplayComponent gameplay;

        /// <summary>
        /// True while any object is held in either tracking list.
        /// </summary>
        public override bool EffectInProgress
        {
            get { return lateralMovements.Count > 0 || verticalMovements.Count > 0; }
        }

        /// <summary>
        /// The lists are created here so EffectInProgress and the response handlers work even
        /// before OnStart runs.
        /// </summary>
        public SkillMovementComponent()
        {
            lateralMovements = new List<GameObject>();
            verticalMovements = new List<GameObject>();
            toFollow = new List<Follow>();
        }

        /// <summary>
        /// Both lookups search the parents (the nav mesh, else the level's) and may leave a field
        /// null. TeleportObjectTo checks navMesh for null before snapping.
        /// </summary>
        public override void OnStart()
        {
            gameplay = World.Root.GetComponent<GameplayComponent>(true);

            navMesh = GameObject.Parents.Select(o => o.GetComponent<NavMeshComponent>()).FirstOrDefault(c => c != null) ?? World.Root.GetComponent<NavMeshComponent>(true);
            areaPermission = GameObject.Parents.Select(o => o.GetComponent<AreaPermissionComponent>()).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Starts the component at once without moving anything: its lookups are made now, so the
        /// movements asked later (when the damage is cast) run from it.
        /// </summary>
        public void StaticStart()
        {
            OnStart();
        }

        /// <summary>
        /// The component removes itself from its object once a movement it started has finished.
        /// </summary>
        public bool DestroyWhenTheEffectIsComplete { get; set; }

        /// <summary>
        /// Moves the object to the position: a lateral movement to the position (snapped on the
        /// navmesh unless the movement may go through walls), or a teleport there when asked.
        /// </summary>
        void MovementObjectTo(GameObject affectedObject, Vector3 position, bool teleport)
        {
            if (teleport)
            {
                TeleportObjectTo(affectedObject, position);
                return;
            }
            if (!canGoThroughWalls && !MoveObjectOnNavmesh(ref position, false))
                return;
            MovementObject(affectedObject, movementType, movementSpeed, acceleration, maxSpeed, useTime, useTimeBasedMovementCurve, timeBasedMovementCurve, timeToReachPosition, preventStacking, position);
        }

        void MovementAffectedObjectsTo(List<GameObject> affectedObjects, Vector3 position, bool teleport)
        {
            foreach (var affectedObject in affectedObjects)
                MovementObjectTo(affectedObject, position, teleport);
        }

        /// <summary>
        /// Turns the object toward the target's position, where its movement goes (on the ground
        /// plane; the hit box offset does not change that direction).
        /// </summary>
        void SetAffectedObjectToTargetPosition(GameObject affectedObject, GameObject target, bool offsetByHitBox)
        {
            Vector3 direction = target.WorldPosition - affectedObject.WorldPosition;
            direction.Y = 0f;
            if (direction.Length > 0f)
                affectedObject.WorldRotation = Quaternion.LookAt(direction.Normalized);
        }

        /// <summary>
        /// Where a movement of the object toward the target ends: the target's position, or the
        /// last reachable place before a wall of the navmesh when the movement may not go through
        /// walls; with offsetByHitBox the object stops at the target's hit box instead of its centre.
        /// </summary>
        Vector3 GetEndPosition(GameObject affectedObject, GameObject target, bool offsetByHitBox)
        {
            Vector3 endPosition = target.WorldPosition;
            CharacterComponent targetCharacter = target.GetComponent<CharacterComponent>();
            if (offsetByHitBox && targetCharacter != null)
            {
                Vector3 toObject = affectedObject.WorldPosition - endPosition;
                if (toObject.Length > 0f)
                    endPosition += toObject.Normalized * targetCharacter.HitBoxRadius;
            }
            if (canGoThroughWalls)
                return endPosition;
            Vector3 movementTarget = SetMovementTarget(affectedObject, endPosition);
            DeltaMovementCalculator.CalculateIndependentMove(affectedObject, endPosition, ref movementTarget, Vector3.Zero, affectedObject, navMesh, wallCollisionBufferDistance);
            return movementTarget;
        }

        /// <summary>
        /// The target of a movement of the object before it is checked on the navmesh: the object's
        /// own position (no move), which the checks then carry toward the wanted position.
        /// </summary>
        Vector3 SetMovementTarget(GameObject affectedObject, Vector3 position)
        {
            return affectedObject.WorldPosition;
        }

        /// <summary>
        /// The place at the distance from the origin, toward the position or away from it.
        /// </summary>
        Vector3 CalculateDistancePosition(Vector3 origin, Vector3 position, bool towards, MovementDistanceType distanceType, float distance)
        {
            Vector3 direction = towards ? position - origin : origin - position;
            if (direction.Length <= 0f)
                return origin;
            return origin + direction.Normalized * distance;
        }

        /// <summary>
        /// Starts a lateral movement of the object to the movement target on its character's forced
        /// movement (at the movement speed, or at the speed that reaches it in the time to reach the
        /// position when the movement is time based; never above the max speed when one is set), and
        /// reports the start. With preventStacking, an object already moved laterally is not moved again.
        /// </summary>
        void MovementObject(GameObject affectedObject, MovementType movementType, float movementSpeed, float acceleration, float maxSpeed, bool useTime, bool useTimeBasedMovementCurve, Curve timeBasedMovementCurve, Time timeToReachPosition, bool preventStacking, Vector3 movementTarget)
        {
            CharacterForcedMovementComponent forcedMovement = affectedObject.GetComponent<CharacterForcedMovementComponent>(true);
            if (forcedMovement == null || (preventStacking && forcedMovement.GetMovement<ForcedMovements.LateralMovement>() != null))
            {
                OnStartLateralMovementResponse(false, affectedObject, movementTarget);
                return;
            }

            Vector3 startPosition = affectedObject.WorldPosition;
            float speed = movementSpeed;
            if (useTime && timeToReachPosition.Seconds > 0f)
                speed = (movementTarget - startPosition).Length / timeToReachPosition.Seconds;
            if (maxSpeed > 0f && speed > maxSpeed)
                speed = maxSpeed;

            forcedMovement.StartLateralMovement(this, startPosition, movementTarget, true, speed);
            OnStartLateralMovementResponse(true, affectedObject, movementTarget);
        }

        /// <summary>
        /// Snaps the position on the navmesh; false when the navmesh's nearest place is farther than
        /// the snap distance (when one is set). Without a navmesh, or when the object may leave it,
        /// the position stays as it is.
        /// </summary>
        bool MoveObjectOnNavmesh(ref Vector3 position, bool allowToLeave)
        {
            if (navMesh == null || allowToLeave || allowToLeaveNavMesh)
                return true;
            Vector3 projected = NavMeshComponent.ProjectPointOnNavMesh(navMesh, position);
            if (snapToNavMeshMaxDistance > 0f && (projected - position).Length > snapToNavMeshMaxDistance)
                return false;
            position = projected;
            return true;
        }

        /// <summary>
        /// Puts the object at the path's last point (the character's position for a character) and
        /// broadcasts where the teleport ended.
        /// </summary>
        void TeleportAlongPath(GameObject affectedObject, List<Vector3> path)
        {
            Vector3 finalPosition = path[path.Count - 1];
            CharacterComponent character = affectedObject.GetComponent<CharacterComponent>();
            if (character != null)
                character.Position = finalPosition;
            else
                affectedObject.WorldPosition = finalPosition;
            BroadcastTeleportFinalPosition(finalPosition);
        }

        /// <summary>
        /// A call is taken when it was made here (no remote source) or when it came from the server
        /// to this client of a match.
        /// </summary>
        bool isContextTypeValid(RemoteSource context)
        {
            return context == null || ApplicationRole.IsClientMultiplayer;
        }

        /// <summary>
        /// Uses DeltaMovementCalulator to calculate best position to teleport based on navmesh
        /// Does not directly teleport IUs to accomodate LateralMovementComponent in between destination and navmesh
        /// </summary>
        #region Teleport

        [Scriptable]
        public void MoveObjectTo(GameObject affectedObject, Vector3 position)
        {
            MovementObjectTo(affectedObject, position, false);
        }

        [Scriptable]
        public void MoveAffectedObjectsTo(List<GameObject> affectedObjects, Vector3 position)
        {
            MovementAffectedObjectsTo(affectedObjects, position, false);
        }

        #endregion
        #region MovementObjectTo

        /// <summary>
        /// Moves <paramref name="affectedObject"/> to the position of <paramref name="target"/>
        /// </summary>
        [Scriptable]
        public void MoveObjectToObject(GameObject affectedObject, GameObject target)
        {
            SetAffectedObjectToTargetPosition(affectedObject, target, false);
            var endPosition = GetEndPosition(affectedObject, target, false);
            MovementObject(affectedObject, movementType, movementSpeed, acceleration, maxSpeed, useTime, useTimeBasedMovementCurve, timeBasedMovementCurve, timeToReachPosition, preventStacking, endPosition);
        }

        /// <summary>
        /// Relay with the component callback's signature that forwards to the remote broadcast.
        /// </summary>
        internal void LateralMovementAboutToFinish(GameObject gameObject, bool interrupted, bool isRequestedPosition)
        {
            BroadcastOnTargetAboutToFinishMovement(gameObject, interrupted, isRequestedPosition);
        }

        /// <summary>
        /// Callable by the server and delivered to everyone, so every player raises
        /// OnTargetAboutToFinishMovement.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, reliable: true, guaranteed: false)]
        public void BroadcastOnTargetAboutToFinishMovement(GameObject gameObject, bool interrupted, bool isRequestedPosition)
        {
            OnTargetAboutToFinishMovement?.Invoke(this, new TargetAboutToFinishMovementEventArgs() { Object = gameObject, Interrupted = interrupted, IsRequestedPosition = isRequestedPosition });
        }

        #endregion
        #region MovementObjectsTo

        [Scriptable]
        public void MoveObjectsToObject(List<GameObject> affectedObjects, GameObject target)
        {
            foreach (var affectedObject in affectedObjects)
                MoveObjectToObject(affectedObject, target);
        }

        #endregion
        #region MovingObjects

        /// <summary>
        /// Moves <paramref name="affectedObject"/> away from a <paramref name="position"/>
        /// </summary>
        [Scriptable]
        public void MoveObjectAwayFromPosition(GameObject affectedObject, Vector3 position)
        {
            // The moved object itself is the followed one of CalculateMoveAwayFrom below.
            var movementTarget = SetMovementTarget(affectedObject, position);
            Vector3 calculatedMovementTargetPosition = CalculateDistancePosition(affectedObject.WorldPosition, position, false,
                                                                                 MovementDistanceType.Absolute, moveAwayFromDistance);

            var positionToValidate = calculatedMovementTargetPosition;
            // PositionOrigin validates the computed destination and TargetOrigin validates the
            // object's current position. Any other value falls through with the computed
            // destination, the same as PositionOrigin.
            switch (moveAwayFromDistanceOrigin)
            {
                case MoveAwayFromDistanceCalculationOrigin.PositionOrigin:
                    positionToValidate = calculatedMovementTargetPosition;
                    break;
                case MoveAwayFromDistanceCalculationOrigin.TargetOrigin:
                    positionToValidate = affectedObject.WorldPosition;
                    break;
                default:
                    break;
            }

            // movementTarget is adjusted by ref here and must be final before MovementObject consumes
            // it.
            DeltaMovementCalculator.CalculateMoveAwayFrom(affectedObject, positionToValidate, ref movementTarget, navMesh, affectedObject, wallCollisionBufferDistance);
            
            MovementObject(affectedObject, movementType, movementSpeed, acceleration, maxSpeed, useTime, useTimeBasedMovementCurve, timeBasedMovementCurve, timeToReachPosition, preventStacking, movementTarget);
        }

        /// <summary>
        /// Moves <paramref name="affectedObjects"/> away from a <paramref name="position"/>
        /// </summary>
        [Scriptable]
        public void MoveAffectedObjectsAwayFromPosition(List<GameObject> affectedObjects, Vector3 position)
        {
            foreach (var obj in affectedObjects)
                MoveObjectAwayFromPosition(obj, position);
        }

        /// <summary>
        /// Moves <paramref name="affectedObject"/> in <paramref name="direction"/>
        /// </summary>
        [Scriptable]
        public void MoveObjectInDirection(GameObject affectedObject, Vector3 direction)
        {
            var movementTarget = SetMovementTarget(affectedObject, direction);
            Vector3 calculatedMovementTargetPosition = CalculateDistancePosition(affectedObject.WorldPosition, affectedObject.WorldPosition + direction, true,
                                                                                 MovementDistanceType.Absolute, moveInDirectionDistance);

            // movementTarget is adjusted by ref and must be final before MovementObject below uses
            // it.
            DeltaMovementCalculator.CalculateIndependentMove(affectedObject, calculatedMovementTargetPosition, ref movementTarget, Vector3.Zero, affectedObject, navMesh, wallCollisionBufferDistance);

            MovementObject(affectedObject, movementType, movementSpeed, acceleration, maxSpeed, useTime, useTimeBasedMovementCurve, timeBasedMovementCurve, timeToReachPosition, preventStacking, movementTarget);
        }

        /// <summary>
        /// Moves <paramref name="affectedObjects"/> in <paramref name="direction"/>
        /// </summary>
        [Scriptable]
        public void MoveAffectedObjectsInDirection(List<GameObject> affectedObjects, Vector3 direction)
        {
            foreach (var obj in affectedObjects)
                MoveObjectInDirection(obj, direction);
        }

        #endregion
        #region Launching Upward

        /// <summary>
        /// Launch <paramref name="affectedObject"/> upward.
        /// </summary>
        [Scriptable]
        public void LaunchObjectUpward(GameObject affectedObject)
        {
            var m = affectedObject.GetComponent<CharacterForcedMovementComponent>(true);
            m?.LaunchUpward(this, new Time(launchUpwardDurationInSeconds), launchUpwardMaxHeight,
                         affectedObject.WorldPosition);
            var launch = m?.GetMovement<ForcedMovements.LaunchUpward>();
            if (launch != null)
            {
                launch.Curve = launchUpwardCurve;
                launch.UseStunAnimation = launchUpwardUseStunAnimation;
            }
            OnLaunchUpwardResponse(launch != null, affectedObject);
        }

        /// <summary>
        /// Launch <paramref name="affectedObjects"/> upward.
        /// </summary>
        [Scriptable]
        public void LaunchAffectedObjectsUpward(List<GameObject> affectedObjects)
        {
            foreach (var obj in affectedObjects)
                LaunchObjectUpward(obj);
        }

        #endregion
        #region Interrupt Movement

        [Scriptable]
        public void InterruptMovementOfObject(GameObject affectedObject)
        {
            // Every lateral movement and upward launch on the object is interrupted, not only the
            // ones started by this component.
            foreach (var lm in affectedObject.GetComponentsInChildren<CharacterForcedMovementComponent>())
            {
                lm.InterruptLateralMovement(this, true);
            }

            foreach (var vm in affectedObject.GetComponentsInChildren<CharacterForcedMovementComponent>())
            {
                vm.GetMovement<ForcedMovements.LaunchUpward>()?.TryToInterrupt();
            }
        }

        [Scriptable]
        public void InterruptMovementOfAffectedObjects(List<GameObject> affectedObjects)
        {
            foreach (var affectedObject in affectedObjects)
                InterruptMovementOfObject(affectedObject);
        }

        #endregion
        #region Move Object Update

        [Scriptable]
        public void UpdateMovementEndPosition(GameObject affectedObject, Vector3 newPosition)
        {
            foreach (var lm in affectedObject.GetComponentsInChildren<CharacterForcedMovementComponent>().Select(c => c.GetMovement<ForcedMovements.LateralMovement>()).Where(m => m != null))
            {
                // newPosition is passed by ref, so the snapped value carries into the next loop
                // pass. When snapping fails, that component keeps its previous end position and
                // the loop moves on.
                if (!canGoThroughWalls && !MoveObjectOnNavmesh(ref newPosition, false))
                    continue;
                lm.UpdateTargetPosition(newPosition, true);
            }
        }

        [Scriptable]
        public void UpdateMovementInNewDirection(GameObject affectedObject, Vector3 newDir)
        {
            // The direction is normalized so each component keeps its original travel length. For
            // example, start (0,0,0), end (3,4,0) and newDir (0,2,0) give a length of 5, so the
            // new end is the current position plus (0,5,0).
            newDir = newDir.Normalized;
            foreach (var lm in affectedObject.GetComponentsInChildren<CharacterForcedMovementComponent>().Select(c => c.GetMovement<ForcedMovements.LateralMovement>()).Where(m => m != null))
            {
                // The new end is measured from the object's current position, not from the
                // component's StartPosition.
                var newPosition = affectedObject.WorldPosition + newDir * (lm.TargetPosition - lm.StartPosition).Length;
                if (!canGoThroughWalls && !MoveObjectOnNavmesh(ref newPosition, false))
                    continue;
                lm.UpdateTargetPosition(newPosition, true);
            }
        }

        #endregion
        #region Teleport Object

        /// <summary>
        /// Teleport <paramref name="affectedObject"/> to <paramref name="position"/>
        /// </summary>
        [Scriptable]
        public void TeleportObjectTo(GameObject affectedObject, Vector3 position)
        {
            // Without a navmesh the position is used as given. With a navmesh, a position that
            // cannot be snapped cancels the teleport, and no component is added and no event is
            // raised.
            if (navMesh != null && !MoveObjectOnNavmesh(ref position, false)) { return; }

            // A teleport is a path with a single point.
            List<Vector3> pathToUse = new List<Vector3> { position };

            // This overwrites the field rather than a local, so once the curve is disabled it
            // stays null for every later teleport or movement started by this component. Nothing
            // in this class sets it back.
            if (!useTimeBasedMovementCurve)
                timeBasedMovementCurve = null;
            TeleportAlongPath(affectedObject, pathToUse);
        }

        /// <summary>
        /// Callable by the server and delivered to everyone, so every player receives the final
        /// teleport position.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, reliable: true, guaranteed: false)]
        public void BroadcastTeleportFinalPosition(Vector3 finalPosition)
        {
            TeleportFinalPositionEvent?.Invoke(this, new TeleportFinalPositionEventArgs() { FinalPosition = finalPosition });
        }

        /// <summary>
        /// Teleport <paramref name="affectedObjects"/> to <paramref name="position"/>
        /// </summary>
        [Scriptable]
        public void TeleportAffectedObjectsTo(List<GameObject> affectedObjects, Vector3 position)
        {
            foreach (var obj in affectedObjects)
                TeleportObjectTo(obj, position);
        }

        #endregion
        #region Follow

        /// <summary>
        /// Starts the following of <paramref name="follower"/> to <paramref name="followed"/>
        /// </summary>
        [Scriptable]
        public void StartFollow(GameObject followed, GameObject follower)
        {
            // A null or destroyed object on either side is reported as a failed start and no link
            // is created.
            if ((followed == null) || followed.Destroyed || (follower == null) || follower.Destroyed)
            {
                OnStartFollowResponse(false, followed, follower);
                return;
            }

            // The followed object's ids are read before the list is changed so they can go into
            // the success broadcast.
            int fzid, fpid;
            GetFollowedIdFromGameObject(followed, out fzid, out fpid);

            GameObject prevFollow = null;
            // Each follower has at most one entry in toFollow. A new request replaces the old
            // link, and the old followed object is remembered so its end can be broadcast.
            if (toFollow.FindIndex(z => follower == z.Follower) >= 0)
            {
                //Previous follow will be replaced by this new one
                Follow prev = toFollow.Find(z => follower == z.Follower);
                prevFollow = prev.Followed;
                toFollow.Remove(prev);
            }
            toFollow.Add(new Follow() { Followed = followed, Follower = follower });

            CharacterForcedMovementComponent m = follower.GetComponent<CharacterForcedMovementComponent>(true);
            m?.BroadcastStartFollow(this, followed, fzid, fpid, new Vector3(0, 0, 0));

            // When a link is replaced, the failure for the old followed object is broadcast before
            // the success for the new one. Listeners therefore drop the old link before they see
            // the new one.
            if (prevFollow == null)
                BroadcastOnStartFollowResponse(true, followed, fzid, fpid, follower);
            else
            {
                int pzid, ppid;
                GetFollowedIdFromGameObject(prevFollow, out pzid, out ppid);
                BroadcastOnStartFollowResponse(false, prevFollow, pzid, ppid, follower);
                BroadcastOnStartFollowResponse(true, followed, fzid, fpid, follower);
            }
        }

        //Returns the id (zone/projectile) corresponding to the GameObject
        public void GetFollowedIdFromGameObject(GameObject followed, out int zoneId, out int projectileId)
        {
            // Zone ownership is checked first. Only when no zone owns the object is a projectile
            // looked up, and whichever id is not used is -1. For example, an object owned by zone
            // 4 yields (4, -1).
            ZoneComponent zone = gameplay.GetProjectileOwningZone(followed);
            if (zone != null)
            {
                zoneId = zone.ZoneNetworkId;
                projectileId = -1;
            }
            else
            {
                SkillProjectileComponent p = gameplay.GetProjectileOwningProjectile(followed);
                zoneId = -1;
                projectileId = p.ProjectileId;
            }
        }

        /// <summary>
        /// Called to confirm that a StartFollow() succeeded or failed
        /// </summary>
        public void OnStartFollowResponse(bool success, GameObject followed, GameObject follower)
        {
            // On failure the follower's follow is stopped and the response
            // carries a null follower together with the followed object's ids. On success both ids
            // are -1.
            if (!success)
            {
                int zoneId, projId;
                GetFollowedIdFromGameObject(followed, out zoneId, out projId);
                CharacterForcedMovementComponent m = follower.GetComponent<CharacterForcedMovementComponent>(true);
                m?.BroadcastStopFollow(this, followed, zoneId, projId);
                StartFollowResponse?.Invoke(this, new FollowRequestEventArgs(false, followed, null, zoneId, projId));
            }
            else
            {
                StartFollowResponse?.Invoke(this, new FollowRequestEventArgs(true, followed, follower, -1, -1));
            }
        }

        /// <summary>
        /// Callable by the server and delivered to everyone. On success the follower is included,
        /// and on failure the follower is null in the local failure path but passed through here.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, reliable: true, guaranteed: false)]
        public void BroadcastOnStartFollowResponse(bool success, GameObject followed, int followedZoneId, int followedprojectileId, GameObject follower)
        {
            StartFollowResponse?.Invoke(this, new FollowRequestEventArgs(success, followed, follower, followedZoneId, followedprojectileId));
        }

        /// <summary>
        /// Stops the liaison between <paramref name="follower"/> and <paramref name="followed"/>
        /// </summary>
        [Scriptable]
        public void StopFollow(GameObject followed, GameObject follower)
        {
            //Remove corresponding link between followed and follower in the System.Collections.Generic.List
            if ((toFollow.FindIndex(z => follower == z.Follower) >= 0) && (toFollow.Find(z => follower == z.Follower).Followed == followed))
            {
                // Reached only when the follower's current link is to this exact followed object.
                // A mismatched pair is ignored and raises no event.
                int zoneId, projId;
                GetFollowedIdFromGameObject(followed, out zoneId, out projId);
                StartFollowResponse?.Invoke(this, new FollowRequestEventArgs(false, followed, null, zoneId, projId));
                toFollow.Remove(toFollow.Find(z => follower == z.Follower));
            }
        }

        /// <summary>
        /// Stops all liaison with gameObject <paramref name="followed"/>
        /// </summary>
        [Scriptable]
        public void StopAllFollows(GameObject followed)
        {
            //Remove corresponding link between followed and follower in the System.Collections.Generic.List
            toFollow.RemoveAll(f => f.Followed == followed);
        }

        /// <summary>
        /// Notify that a follow has been interrupted (on collision for example)
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, reliable: true, guaranteed: false)]
        public void BroadcastFollowInterrupted(GameObject followed, int followedZoneId, int followedprojectileId, GameObject follower, RemoteSource context = null)
        {
            // The component is looked up first so a missing one is logged. In that case no
            // interruption is applied and no event is raised.
            if (follower.GetComponent<CharacterForcedMovementComponent>(true)?.GetMovement<ForcedMovements.Follow>() == null)
            {
                Log.Info("Can't send OnFollowInterruptedByObstacle for zone " + followedZoneId + ", projectile " + followedprojectileId + " because no MovementFollowComponent exists on GameObject follower [" + follower.Id + "].", "Game");
                return;
            }
            follower.GetComponent<CharacterForcedMovementComponent>(true).GetMovement<ForcedMovements.Follow>().InterruptedByObstacle = true;
            OnFollowInterruptedByObstacle?.Invoke(this, new FollowEventArgs(followed, follower, followedZoneId, followedprojectileId));
        }

        /// <summary>
        /// Ends the follow start by StartFollow()
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, reliable: true, guaranteed: false)]
        internal void BroadcastMovementFollowFinished(GameObject followed, int followedZoneId, int followedprojectileId, GameObject follower)
        {
            // The link is removed only if one exists, but both events are raised either way.
            Follow toStopFollow = toFollow.Find(z => follower == z.Follower);
            if (toStopFollow != null)
                toFollow.Remove(toStopFollow);
            OnTargetFinishedMovement?.Invoke(this, new TargetFinishedMovementEventArgs { Object = follower });
            StartFollowResponse?.Invoke(this, new FollowRequestEventArgs(false, followed, null, followedZoneId, followedprojectileId));
        }

        public void MovementFollowFinished(GameObject followed, int followedZoneId, int followedprojectileId, GameObject follower)
        {
            // A null follower is skipped, so nothing is broadcast for it.
            if (follower != null)
            {
                BroadcastMovementFollowFinished(followed, followedZoneId, followedprojectileId, follower);
            }
        }

        #endregion
        #region MovementFinished

        /// <summary>
        /// Runs on every player. Search-radius reactivation and the finish broadcast happen in that
        /// order.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, reliable: true, guaranteed: false)]
        internal void MovementFinished(GameObject target, bool isRequestedPosition, bool interrupted)
        {
            // The search radius is reactivated only when the object did not end at the requested
            // position. A null target skips this step but is still broadcast.
            if (!isRequestedPosition && target != null)
            {
                AITargetingComponent s = target.GetComponent<AITargetingComponent>();

                if (s != null)
                    s.Enabled = true;
            }

            BroadcastOnTargetFinishedMovement(target, isRequestedPosition, interrupted);

            if (DestroyWhenTheEffectIsComplete)
                GameObject.RemoveComponent(this);
        }

        /// <summary>
        /// Callable by the server and delivered to everyone, so every player raises
        /// OnTargetFinishedMovement.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, reliable: true, guaranteed: false)]
        public void BroadcastOnTargetFinishedMovement(GameObject target, bool isRequestedPosition, bool interrupted)
        {
            OnTargetFinishedMovement?.Invoke(this, new TargetFinishedMovementEventArgs() { Object = target, IsRequestedPosition = isRequestedPosition, IsInterrupted = interrupted });
        }

        #endregion

        #region Responses

        /// <summary>
        /// Called to confirm that a StartLateralMovement() succeeded or failed
        /// </summary>

        public void OnStartLateralMovementResponse(bool success, GameObject affectedObject, Vector3 endPosition)
        {
            if (!success)
            {
                //If the gameobject has already been moved by another smarter component that has already stopped due to wall collision, this is a false
                //report : we should not log anything, and avoid interpreting the response as if the move has failed
                GameObject guardedObject = affectedObject;
                // The tracking list acts as the guard: an object that isn't tracked yields no log
                // and no finish event.
                if (!lateralMovements.Remove(guardedObject))
                    return;

                Log.Warning(
                string.Format("Skill Move couldn't move object {0} toward position {1} from position {2}",
                              affectedObject.Name,
                              endPosition,
                              affectedObject.WorldPosition));
                // A failed start is reported as interrupted and not at the requested position.
                // Because of that, MovementFinished also activates the object's
                // SearchRadiusComponent if it has one.
                MovementFinished(affectedObject, false, true);
                return;
            }

            // The object is tracked even while it is being launched. In that case only the launch
            // response is broadcast and this lateral one is suppressed.
            lateralMovements.Add(affectedObject);
            if (verticalMovements.Contains(affectedObject))
                return;
            BroadcastOnStartLateralMovementResponse(success, affectedObject, endPosition);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, reliable: true, guaranteed: false)]
        public void BroadcastOnStartLateralMovementResponse(bool success, GameObject affectedObject, Vector3 endPosition)
        {
            LateralMovementRequestEventArgs args = new LateralMovementRequestEventArgs();
            args.Object = affectedObject;
            args.Success = success;
            args.EndPosition = endPosition;
            StartLateralMovementResponse?.Invoke(this, args);
        }

        /// <summary>
        /// Mirrors the lateral response, but a successful launch is always broadcast.
        /// </summary>
        public void OnLaunchUpwardResponse(bool success, GameObject affectedObject)
        {
            if (!success)
            {
                //If the gameobject has already been moved by another smarter component that has already stopped due to wall collision, this is a false
                //report : we should not log anything, and avoid interpreting the response as if the move has failed.
                GameObject guardedObject = affectedObject;

                if (!verticalMovements.Remove(guardedObject))
                    return;

                Log.Warning(
                string.Format("Skill Move couldn't launch object {0} from position {1}",
                              affectedObject.Name,
                              affectedObject.WorldPosition));
                MovementFinished(affectedObject, false, true);
                return;
            }

            // Success entries are added without a duplicate check, so the same object can appear
            // more than once. Remove in the failure path takes out a single occurrence.
            verticalMovements.Add(affectedObject);
            BroadcastOnLaunchUpwardResponse(success, affectedObject);
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, reliable: true, guaranteed: false)]
        public void BroadcastOnLaunchUpwardResponse(bool success, GameObject affectedObject)
        {
            LaunchUpwardRequestEventArgs args = new LaunchUpwardRequestEventArgs();
            args.Object = affectedObject;
            args.Success = success;
            LaunchUpwardResponse?.Invoke(this, args);
        }

        #endregion
        #region Special Moves

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, reliable: true, guaranteed: false)]
        public void SteerableDashHitWall(GameObject dasher, bool isHittingWall, RemoteSource context = null)
        {
            // Calls whose context is rejected by isContextTypeValid are dropped without raising
            // the event.
            if (!isContextTypeValid(context))
                return;

            SteerableDashHitWallEvent?.Invoke(this, new SteerableDashHitWallEventArgs() { Object = dasher, Hit = isHittingWall });
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Everyone, reliable: true, guaranteed: false)]
        public void OnFollowTravelDistance(GameObject followed, GameObject follower, float distanceTraveled, RemoteSource context = null)
        {
            // Calls whose context is rejected by isContextTypeValid are dropped without raising
            // the event.
            if (!isContextTypeValid(context))
                return;

            FollowerTravelDistanceEvent?.Invoke(this, new FollowTravelDistanceEventArgs() { Followed = followed, Follower = follower, DistanceTraveled = distanceTraveled });
        }

        #endregion
    }
}
