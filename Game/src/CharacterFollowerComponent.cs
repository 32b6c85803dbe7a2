/*
 * Keeps a follower within a distance band around an owning character and moves it with a grid
 * pathfinding walker. Each update measures the squared distance to the owner and switches between
 * idle, closing in and backing off. Distances come from the base or the override values, picked by
 * whether an override point is set, and are scaled by the owner's scale factor. SetRunning sets a
 * state's target and navigator flag, while Move re-targets the walker only when the override point
 * changes. When the follower falls too far behind, or its owner teleports, it is placed at the
 * preferred distance behind the owner's motion and a cooldown restarts; updates do nothing until
 * SetOwner gives it an owner.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using System;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;
using Math = System.Math;

namespace Game
{
    internal abstract partial class CharacterFollowerComponent : Component
    {
        /// <summary>
        /// Idle holds position. ComingCloser and MovingAway steer the walker toward or off the
        /// owner. Move does no steering while the state is Dying.
        /// </summary>
        protected enum CharacterFollowerState
        {
            Idle,
            ComingCloser,
            MovingAway,
            Dying
        };

        public event EventHandler ArrivedAtOverridePosEvent;
        public event EventHandler HasOverridePosChangedEvent;

        #region Attributes

        /// <summary>
        /// Reads and writes the game object's world position directly, so the walker's position
        /// copied in OnUpdate and the teleport placement move the object itself.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public virtual Vector3 WorldPosition { set { GameObject.WorldPosition = value; } protected get { return GameObject.WorldPosition; } }
        [TemplateIgnore(true)]
        [Browsable(false)]
        public virtual Vector3 Front { set; protected get; }
        /// <summary>
        /// Base distances in unscaled units. MinDist, MaxDist and PreferredDist multiply them by
        /// the owner's scale factor, while TeleportDistance is compared as it stands.
        /// </summary>
        public float MinDistance { private get; set; }
        public float MaxDistance { private get; set; }
        public float PreferredDistance { private get; set; }
        public float TeleportDistance { private get; set; }
        /// <summary>
        /// These replace the base distances while overridePos holds a value (see MinDist and its
        /// siblings).
        /// </summary>
        public float OverrideMinDistance { private get; set; }
        public float OverrideMaxDistance { private get; set; }
        public float OverridePreferredDistance { private get; set; }
        public bool OverrideUseNearDisengage { private get; set; }
        public bool OverrideUseFarDisengage { private get; set; }
        public float OverrideNearDisengageDistance { private get; set; }
        public float OverrideFarDisengageDistance { private get; set; }
        /// <summary>
        /// Used as the walker's speed when it is above zero; at zero or below, the owner's
        /// MoveSpeed is used instead.
        /// </summary>
        public float OverrideMoveSpeed { private get; set; }
        [Ixtarex.Util.FileName("All", "*.tx")]
        public string PreviousPositionTeleportVFX { private get; set; }
        [Ixtarex.Util.FileName("All", "*.tx")]
        public string NewPositionTeleportVFX { private get; set; }
        public bool UseAutomaticTemplateSelectionByOwnerElement { private get; set; }
        public GameObject TeleportVFXPositionBone { private get; set; }

        /// <summary>
        /// Example: with an override set, OverrideMinDistance 2 and ScaleFactor 1.5 give 3.
        /// </summary>
        private float MinDist
        {
            get
            {
                var baseMin = HasOverridePos ? OverrideMinDistance : MinDistance;
                return baseMin * owner.ScaleFactor;
            }
        }
        private float MaxDist
        {
            get
            {
                var baseMax = HasOverridePos ? OverrideMaxDistance : MaxDistance;
                return baseMax * owner.ScaleFactor;
            }
        }
        private float PreferredDist
        {
            get
            {
                var basePref = HasOverridePos ? OverridePreferredDistance : PreferredDistance;
                return basePref * owner.ScaleFactor;
            }
        }

        /// <summary>
        /// Cooldown after each teleport. teleportIdleTimeCur is reset to this value and counts down
        /// in OnUpdate, and no teleport happens until it reaches zero.
        /// </summary>
        public Time TeleportIdleDelay { private get { return teleportIdleTimeMax; } set { teleportIdleTimeMax = value; } }

        public bool HasOverridePos { get { return overridePos.HasValue; } }
        /// <summary>
        /// The point the follower heads for while catching up or backing off. SetRunning, Kill and
        /// ResetGoToPosition clear it, and while it is set every scaled distance uses the override
        /// values.
        /// </summary>
        protected Vector3? overridePos { get; private set; }

        public virtual bool InControl { get; protected set; }

        private Time teleportIdleTimeMax;
        private Time teleportIdleTimeCur;

        /// <summary>
        /// Counted down to zero each update and never goes below zero.
        /// </summary>
        protected Time justAttackedTimer;

        protected CharacterFollowerState state = CharacterFollowerState.Idle;

        /// <summary>
        /// True when the follower is in that state.
        /// </summary>
        protected bool CompareState(CharacterFollowerState other)
        {
            return state == other;
        }
        /// <summary>
        /// The character being followed. It is set only through SetOwner, and while it is null
        /// OnUpdate and TeleportToPreferredPosition return at once.
        /// </summary>
        protected CharacterComponent owner;
        /// <summary>
        /// Whichever of navMesh and areaPermission is set gets its IsRunning toggled; navMesh is
        /// checked first.
        /// </summary>
        protected NavMeshComponent navMesh;
        protected AreaPermissionComponent areaPermission;

        /// <summary>
        /// The follower's walk to its last destination (the engine's grid walker), null once it arrived or
        /// found no way.
        /// </summary>
        PathfindingAgent navAgent;

        /// <summary>
        /// The side (units) of the walker's tiles.
        /// </summary>
        const float NavTileSize = 1f;

        /// <summary>
        /// Sends the follower walking to destination, to stop within stopDistance of it, at
        /// OverrideMoveSpeed (the owner's move speed when that is not set). The walk is laid over
        /// the ground around the follower and its destination; a tile off the level's nav mesh
        /// is not walked on.
        /// </summary>
        void SetDestination(Vector3 destination, float stopDistance)
        {
            // The grid's box spans the follower and the destination plus two tiles on each side,
            // at the follower's height. Example: follower (0,y,0) and destination (5,*,3) give min
            // (-2,y,-2) and max (7,y,5).
            Vector3 margin = new Vector3(NavTileSize * 2f, 0f, NavTileSize * 2f);
            Vector3 min = new Vector3(Math.Min(WorldPosition.X, destination.X), WorldPosition.Y, Math.Min(WorldPosition.Z, destination.Z)) - margin;
            Vector3 max = new Vector3(Math.Max(WorldPosition.X, destination.X), WorldPosition.Y, Math.Max(WorldPosition.Z, destination.Z)) + margin;
            var grid = new PathfindingGrid(min, max, NavTileSize);
            // The level nav mesh is looked up from the world root on each call; without one, no
            // tile is blocked.
            NavMeshComponent levelNavMesh = World.Root.GetComponent<NavMeshComponent>(true);
            if (levelNavMesh != null)
                for (int i = 0; i < grid.SizeI; i++)
                    for (int j = 0; j < grid.SizeJ; j++)
                    {
                        // The tile centre sits half a tile into cell (i,j). Example: i=0, j=0
                        // gives min + (0.5, 0, 0.5).
                        Vector3 tile = min + new Vector3((i + 0.5f) * NavTileSize, 0f, (j + 0.5f) * NavTileSize);
                        Vector3 onMesh = NavMeshComponent.ProjectPointOnNavMesh(levelNavMesh, tile);
                        // A tile is blocked (zone -1) when its projection onto the nav mesh lands
                        // more than half a tile away on the ground plane; height differences are
                        // ignored.
                        if (new Vector3(onMesh.X - tile.X, 0f, onMesh.Z - tile.Z).Length > NavTileSize / 2f)
                            grid.SetTileZone(i, j, -1);
                    }
            // Each call replaces any earlier walker with a new one that starts at the current
            // position, so only the latest destination is pursued.
            navAgent = new PathfindingAgent(new Pathfinding(grid), WorldPosition, Quaternion.Identity)
            {
                Speed = OverrideMoveSpeed > 0f ? OverrideMoveSpeed : owner.MoveSpeed,
                ObjectiveDistance = stopDistance,
                Target = destination,
            };
        }

        #endregion

        /// <summary>
        /// The cooldown starts full, so no teleport happens before TeleportIdleDelay has run out
        /// once.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            InControl = true;
            teleportIdleTimeCur = teleportIdleTimeMax;

            ResetGoToPosition();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (owner == null)
                return;

            var dt = World.DeltaTime.Seconds;

            // Squared lengths avoid square roots, so every threshold is squared below. Example:
            // MinDist 2 is compared as 4.
            var distSqToOwner = (owner.Position - WorldPosition).LengthSq;
            var minDist = MinDist;
            var maxDist = MaxDist;
            var prefDist = PreferredDist;
            var teleportDist = TeleportDistance;

            var minDistSq = minDist * minDist;
            var maxDistSq = maxDist * maxDist;
            var prefDistSq = prefDist * prefDist;
            var teleportDistSq = teleportDist * teleportDist;

            // A teleport needs both conditions: the follower is beyond the teleport distance and
            // the cooldown has run out. It lands at its preferred distance from the owner.
            if (distSqToOwner > teleportDistSq && teleportIdleTimeCur.Seconds <= 0f)
            {
                // An idle follower is not teleported here; once the branch below turns it into
                // ComingCloser, a later frame can teleport it.
                if (state != CharacterFollowerState.Idle || state == CharacterFollowerState.Dying)
                    TeleportToPreferredPosition();
            }

            // Counts down only while positive. The last step may leave it slightly below zero,
            // which still meets the <= 0 test.
            if (teleportIdleTimeCur.Seconds > 0f)
                teleportIdleTimeCur -= World.DeltaTime;

            justAttackedTimer = Math.Max(0f, justAttackedTimer.Seconds - dt);

            // The first matching branch wins. ComingCloser inside MinDist turns into MovingAway,
            // MovingAway past MaxDist turns back, and Idle past MaxDist starts closing in. Idle
            // within MaxDist and Dying do not move. Example: MinDist 2, ComingCloser at 1.5 gives
            // 2.25 < 4, so MovingAway.
            if (state == CharacterFollowerState.ComingCloser && distSqToOwner < minDistSq)
            {
                state = CharacterFollowerState.MovingAway;
                SetRunning(state);
                Move(CharacterFollowerState.MovingAway, dt, distSqToOwner);
            }
            else if (state == CharacterFollowerState.MovingAway && distSqToOwner <= maxDistSq)
                Move(CharacterFollowerState.MovingAway, dt, distSqToOwner);
            else if (state == CharacterFollowerState.MovingAway && distSqToOwner > maxDistSq)
            {
                state = CharacterFollowerState.ComingCloser;
                SetRunning(state);
                Move(CharacterFollowerState.ComingCloser, dt, distSqToOwner);
            }
            else if (state == CharacterFollowerState.ComingCloser)
                Move(CharacterFollowerState.ComingCloser, dt, distSqToOwner);
            else if(state == CharacterFollowerState.Idle && distSqToOwner > maxDistSq)
            {
                state = CharacterFollowerState.ComingCloser;
                SetRunning(state);
                Move(CharacterFollowerState.ComingCloser, dt, distSqToOwner);
            }

            // Closing in is the only way into Idle: it ends once the follower is within
            // PreferredDist. MovingAway ends only by passing MaxDist.
            if (distSqToOwner <= prefDistSq && CompareState(CharacterFollowerState.ComingCloser))
                SetIdle();

            // The walker advances after the state logic, so a destination set this frame takes its
            // first step at once. It is dropped when it stops, which leaves the position alone
            // until the next SetDestination.
            if (navAgent != null)
            {
                navAgent.Update(dt);
                WorldPosition = navAgent.Position;
                if (!navAgent.IsMoving)
                    navAgent = null;
            }
        }
        /// <summary>
        /// Puts the follower at newPos and sets its state again toward the owner.
        /// </summary>
        protected virtual void Teleport(Vector3 newPos)
        {
            var velocity = Vector3.Zero;

            var navMesh = this.navMesh ?? Owner.GetComponent<NavMeshComponent>();

            if (navMesh != null)
            {
                WorldPosition = newPos;
            }
            else
                WorldPosition = newPos;

            // Keeps the override minimum at least the base minimum, and the property keeps the
            // raised value. Example: 1 against 2 becomes 2.
            if (HasOverridePos && OverrideMinDistance < MinDistance)
                OverrideMinDistance = MinDistance;
            // The blocks below run in order, so the state can change twice. Idle becomes
            // MovingAway, which then becomes ComingCloser when OverrideMaxDistance is below
            // MaxDistance. Each SetDestination here targets the owner with the unscaled
            // PreferredDistance, replacing the walker SetRunning just made.
            if(state == CharacterFollowerState.Idle || state == CharacterFollowerState.ComingCloser)
            {
                state = CharacterFollowerState.MovingAway;
                SetRunning(state);

                SetDestination(owner.Position, PreferredDistance);
            }
            else if (state == CharacterFollowerState.MovingAway)
            {
                SetDestination(owner.Position, PreferredDistance);
            }
            if (state == CharacterFollowerState.MovingAway && OverrideMaxDistance < MaxDistance)
            {
                state = CharacterFollowerState.ComingCloser;
                SetRunning(state);

                SetDestination(owner.Position, PreferredDistance);
            }
            else if (state == CharacterFollowerState.ComingCloser)
            {
                SetDestination(owner.Position, PreferredDistance);
            }
            if(state == CharacterFollowerState.Idle)
            {
                state = CharacterFollowerState.ComingCloser;
                SetRunning(state);

                SetDestination(owner.Position, PreferredDistance);
            }
            // The cooldown restarts after every teleport.
            teleportIdleTimeCur = teleportIdleTimeMax;

        }
        /// <summary>
        /// The old owner is unhooked before the field changes, so each owner holds at most one
        /// subscription. Attaching a new owner moves it forward by half its scale factor along
        /// Vector3.Front, and detaching moves it back the same amount. Example: ScaleFactor 2 gives
        /// a shift of 1 unit.
        /// </summary>
        public virtual void SetOwner(CharacterComponent newOwner)
        {
            if(owner != null)
            {
                owner.AddToTeleportationTransit(GameObject, false);
                owner.CharacterTeleportedEvent -= OwnerTeleportedEvent;
                owner.Position -= (owner.ScaleFactor / 2f) * Vector3.Front;
            }
            owner = newOwner;
            if(owner != null)
            {
                owner.AddToTeleportationTransit(GameObject, true);
                owner.CharacterTeleportedEvent += OwnerTeleportedEvent;
                owner.Position += (owner.ScaleFactor / 2f) * Vector3.Front;
            }
        }
        protected virtual void SetIdle()
        {
            state = CharacterFollowerState.Idle;
            SetRunning(state);
        }
        /// <summary>
        /// Ends in the same state as SetIdle; both go through SetRunning, which also clears
        /// overridePos.
        /// </summary>
        protected virtual void OnArrivedAtOverridePos()
        {
                state = CharacterFollowerState.Idle;
                SetRunning(state);
        }

        protected virtual void SetRunning(CharacterFollowerState newState)
        {
            // Clearing first makes MaxDist in the MovingAway branch use the base MaxDistance.
            overridePos = null;

            if(newState == CharacterFollowerState.Idle)
            {
                if (navMesh != null)
                    navMesh.IsRunning = false;
                else if (areaPermission != null)
                    areaPermission.IsRunning = false;
            }
            else if(newState == CharacterFollowerState.ComingCloser)
            {
                InControl = false;
                SetDestination(owner.Position, PreferredDistance);
                if (navMesh != null)
                    navMesh.IsRunning = true;
                else if (areaPermission != null)
                    areaPermission.IsRunning = true;
            }
            else if(newState == CharacterFollowerState.MovingAway)
            {
                InControl = false;

                var distVec = (owner.Position - WorldPosition);
                // With d the current distance, the point lies MaxDist - d from the owner, on the
                // follower's side. Example: owner at the origin, follower at (3,0,0), MaxDist 5
                // gives (2,0,0). From here on HasOverridePos is true.
                overridePos = owner.Position - ((MaxDist - distVec.Length) * Vector3.Normalize(distVec));

                SetDestination(overridePos.Value, 0.0f);
                if (navMesh != null)
                    navMesh.IsRunning = true;
                else if (areaPermission != null)
                    areaPermission.IsRunning = true;
            }
        }
        /// <summary>
        /// Dying stops Move from steering and marks the follower as dead to callers that check the
        /// state.
        /// </summary>
        public virtual void Kill()
        {
            state = CharacterFollowerState.Dying;
            InControl = false;
            overridePos = null;

            ResetGoToPosition();
        }
        public virtual void ResetGoToPosition()
        {
            overridePos = null;
        }

        /// <summary>
        /// Sets an override point only when none exists, and points the walker at it only when it
        /// differs from the previous one. When there is no point before or after, the Equals test
        /// fails but nothing is re-targeted.
        /// </summary>
        private void Move(CharacterFollowerState inOrOut, float dt, float distSqToOwner)
        {
            if (inOrOut == CharacterFollowerState.ComingCloser && !CompareState(CharacterFollowerState.Dying))
            {
                var diffPos = owner.Position - WorldPosition;

                var overrideChanged = !overridePos.HasValue;
                var curOverridePos = overridePos.HasValue ? overridePos.Value : WorldPosition;

                if (diffPos.Length > MaxDist && !overridePos.HasValue)
                {
                    // MaxDist is evaluated before the assignment, so it is still the base value.
                    // Example: owner at the origin, follower at (10,0,0), MaxDist 6 gives (6,0,0).
                    overridePos = owner.Position - (MaxDist * Vector3.Normalize(owner.Position - WorldPosition));
                    InControl = false;
                }
                overrideChanged = !curOverridePos.Equals(overridePos);

                if (overrideChanged && overridePos.HasValue)
                    SetDestination(overridePos.Value, 0.0f);

                // Coming closer turns the navigator off. Moving away below turns it on.
                if (navMesh != null)
                    navMesh.IsRunning = false;
                else if (areaPermission != null) areaPermission.IsRunning = false;
            }

            if (inOrOut == CharacterFollowerState.MovingAway && !CompareState(CharacterFollowerState.Dying))
            {
                var diffPos = owner.Position - WorldPosition;

                var overrideChanged = !overridePos.HasValue;
                var curOverridePos = overridePos.HasValue ? overridePos.Value : WorldPosition;

                if (diffPos.Length < MinDist && !overridePos.HasValue)
                {
                    // Example: owner at the origin, follower at (1,0,0), MinDist 3 gives (3,0,0),
                    // MinDist away on the follower's side.
                    overridePos = owner.Position - (MinDist * Vector3.Normalize(owner.Position - WorldPosition));
                    InControl = false;
                }
                overrideChanged = !curOverridePos.Equals(overridePos);

                if (overrideChanged && overridePos.HasValue)
                    SetDestination(overridePos.Value, 0.0f);

                if (navMesh != null)
                    navMesh.IsRunning = true;
                else if (areaPermission != null) areaPermission.IsRunning = true;
            }
        }

        private void OwnerTeleportedEvent(object sender, EventArgs e)
        {
            TeleportToPreferredPosition();
        }
        /// <summary>
        /// With an override active, both tests below fire and the state ends as MovingAway.
        /// Clearing overridePos before Teleport makes PreferredDist and Teleport's override checks
        /// use the base values.
        /// </summary>
        private void TeleportToPreferredPosition()
        {
            if (owner == null)
                return;
            if (HasOverridePos && OverrideMinDistance < MinDistance)
                OverrideMinDistance = MinDistance;

            if (HasOverridePos || state == CharacterFollowerState.MovingAway || (CompareState(CharacterFollowerState.Idle) && (owner.Position - WorldPosition).Length > MaxDist))
                state = CharacterFollowerState.ComingCloser;
            if (HasOverridePos || (CompareState(CharacterFollowerState.ComingCloser) && (owner.Position - WorldPosition).Length < MinDist))
                state = CharacterFollowerState.MovingAway;

            overridePos = null;

            var filter = Vector3.Zero;

            PrePoolTeleportVFX();

            // Lands PreferredDist behind the owner's direction of motion. The 1/30 factor is
            // applied before normalizing, so the direction does not change, and filter is zero.
            // Example: owner at the origin moving along +X, PreferredDist 3 gives (-3,0,0).
            Teleport(owner.Position - Vector3.Normalize(owner.Velocity * (1f / 30f)) * PreferredDist - filter);

            // Sets the walker to the position Teleport left the follower at.
            if (navAgent != null)
                navAgent.SetPosition(WorldPosition);
        }

        private void PrePoolTeleportVFX()
        {
            if (!string.IsNullOrEmpty(PreviousPositionTeleportVFX))
            {
            }

            if (!string.IsNullOrEmpty(NewPositionTeleportVFX))
            {
            }
        }
    }
}
