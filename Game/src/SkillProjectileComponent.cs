using System;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Physics;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Templates;

namespace Game
{
    /// <summary>
    /// A scriptable component for a skill projectile. It fills the validity, selection and
    /// fast-access contracts.
    /// </summary>
    [Scriptable]
    [Component("Objects/Skill Projectile", false)]
    class SkillProjectileComponent : Component, ISelectable, IValidity, Ixtarex.Aspects.IFastAccess
    {
        public float ProjectileVelocity { get; set; }

        public bool UseSpeedCurve { get; set; }

        /// <summary>
        /// Negation of UseSpeedCurve, referenced by name from VisibleIf on Acceleration and
        /// MaxVelocity. Those two apply only when no curve drives the speed, while SpeedCurve shows
        /// only when UseSpeedCurve is true.
        /// </summary>
        private bool DoNotUseSpeedCurve => !UseSpeedCurve;

        [VisibleIf("UseSpeedCurve")]
        public Curve SpeedCurve { get; set; }

        [VisibleIf("DoNotUseSpeedCurve")]
        public float Acceleration { get; set; }

        [VisibleIf("DoNotUseSpeedCurve")]
        public float MaxVelocity { get; set; }

        // Speed
        private float velocity;
        private float range;

        /// <summary>
        /// Always true, so Use2DDistanceCalculation's VisibleIf condition always holds.
        /// </summary>
        private bool UsingManualTrajectory => true;

        [VisibleIf("UsingManualTrajectory")]
        public bool Use2DDistanceCalculation { get; set; }


        // Targets & filter
        private List<ITargetable> targetsToHit;
        /// <summary>
        /// A HashSet holds each target at most once, so adding the same target again leaves it
        /// unchanged.
        /// </summary>
        private System.Collections.Generic.HashSet<ITargetable> hitTargets;
        private ITargetable currentlyHitObject;
        public delegate bool IsTargetValidDelegate(ITargetable targetable);
        private IsTargetValidDelegate isTargetValidDelegate;

        // Pooled vfx
        [FileName("All", "*.tx"), PrePool(1, 8, false, false)]
        public string ProjectileVFX { get; set; }

        [Scriptable, System.ComponentModel.Browsable(false), TemplateIgnore(true)]
        public GameObject ProjectileVFXGameObject { get; private set; }

        // Pooled vfx
        [FileName("All", "*.tx"), PrePoolDynamic("NumberOfImpactVFXToPool", "MaxNumberOfImpactVFXToPool", "EnforceMaxNumberOfInstances", false)]
        public string ImpactVFX { get; set; }

        /// <summary>
        /// PrePoolDynamic on ImpactVFX refers to this and the next property by name, so keep these
        /// names in step with that attribute.
        /// </summary>
        public int NumberOfImpactVFXToPool { get; set; }
        public int MaxNumberOfImpactVFXToPool { get; set; }
        /// <summary>
        /// Get-only with no initializer and never assigned, so it always reads false.
        /// PrePoolDynamic on ImpactVFX names it as its third argument, so renaming it breaks that
        /// link.
        /// </summary>
        public bool EnforceMaxNumberOfInstances { get; }
        // Impact sound
        [Sound]
        public string ImpactSound { get; set; }

        // Trajectory
        public ProjectileTrajectoryType TrajectoryType { get; set; }

        public float MinDistanceForDirectLob { get; set; }
        public float InsideTestEarlyExit { get; set; }
        public float ReachedTargetPositionMinDistance { get; set; }
        public Angle MaxRotationAcceleration { get; set; }
        public Angle MaxRotationAnglePerSecond { get; set; }
        public float InterniaVerticalVelocity { get; set; }
        public Angle LobLaunchAngle { get; set; }
        public float LobIntensity { get; set; }

        public bool LobOrientWithTrajectory { get; set; }
        public bool HitAllTargets { get; set; }
        public bool CanHitSameTargetMultipleTimes { get; set; }
        public bool TargetCharacterProjectileHitPosition { get; set; }
        public bool StayInPlayableArea { get; set; }

        /// <summary>
        /// Always false, so AlternateInertiaRotation's VisibleIf condition never holds.
        /// </summary>
        private bool IsInertiaProjectile => false;

        [VisibleIf("IsInertiaProjectile")]
        public bool AlternateInertiaRotation { get; set; }


        [Scriptable, TemplateIgnore(true)]
        public int HitCount { get; private set; }

        /// <summary>
        /// Starts at float.MaxValue, so homing has no practical time limit until a value is set.
        /// Only this class can set it.
        /// </summary>
        [Scriptable]
        public float HomingLifetimeInSeconds { get; private set; } = float.MaxValue;

        // How much the projectile has moved so far.
        private float distanceMoved;

        private bool use2DDistanceCalculation;
        private CubicBezier bezierCurve;
        private int currentRotationDirection;
        private ProjectileTrajectoryType usedTrajectoryType;

        [Scriptable]
        public float ProjectileCurrentVelocity { get; private set; }

        /// <summary>
        /// Null means no velocity override is in effect. A value means the override applies.
        /// </summary>
        private float? forcedVelocity;
        private System.Action<float> setOffset;
        private System.Action resetOffset;

        private CollisionMask collisionMask;
        private PhysicsObjectComponent physicsObject;
        private NavQueryComponent navQ;
        private NavMeshComponent navMesh;
        private AreaPermissionComponent areaPermission;

        // Link to the instigator
        [System.ComponentModel.Browsable(false), TemplateIgnore(true)]
        public SkillProjectileLauncherComponent ProjectileLauncher { get; private set; }

        // Link to the transform component
        [System.ComponentModel.Browsable(false), TemplateIgnore(true)]
        public TransformComponent Transform { get; private set; }

        private bool delayedDestroy = false;

        [Scriptable, TemplateIgnore(true)]
        public bool CollisionEnabled { private get; set; }

        /// <summary>
        /// The id its launcher knows it by (the launcher's broadcasts name the projectile by it).
        /// </summary>
        public int ProjectileId
        {
            get
            {
                return projectileId;
            }
            set
            {
                projectileId = value;
            }
        }
        /// <summary>
        /// Get-only with no initializer, and no constructor assigns it, so it always reads false.
        /// </summary>
        public bool IsLocal { get; }

        /// <summary>
        /// The target positions the projectile goes to in turn (a gravity charge's), as its launcher
        /// adds them.
        /// </summary>
        public List<SkillProjectileTargetPosition> Targets { get; } = new List<SkillProjectileTargetPosition>();

        /// <summary>
        /// The index in Targets of the next target position the projectile's animation goes to.
        /// </summary>
        public int CurrentAnimationTarget { get; private set; }

        /// <summary>
        /// The object the projectile was launched on (LaunchProjectileOnTarget); null for a launch at
        /// a position or in a direction.
        /// </summary>
        public GameObject TargetGameObject { get; private set; }

        /// <summary>
        /// Sends the projectile on to the next target position of Targets, when there is one (else it
        /// waits where it is until targets are added).
        /// </summary>
        public void UpdateSkillAnimation()
        {
            if (CurrentAnimationTarget >= Targets.Count)
                return;
            AddPosition(Targets[CurrentAnimationTarget].GameObject.WorldPosition);
            CurrentAnimationTarget++;
        }

        private int projectileId;

        /// <summary>
        /// The way the projectile flies (unit length), and the positions it goes through in turn.
        /// </summary>
        private Vector3 direction;
        private List<Vector3> targetPositions = new List<Vector3>();

        protected override void OnCreate()
        {
            Transform = GameObject.GetComponent<TransformComponent>();
            targetsToHit = new List<ITargetable>();
            hitTargets = new System.Collections.Generic.HashSet<ITargetable>();
        }

        public override void OnStart()
        {
        }

        /// <summary>
        /// Once launched, the projectile flies along its direction at its velocity (turned toward its
        /// next target while homing, else toward its next target position). The first valid target
        /// whose radius its way passes within is hit; a wall of the nav mesh stops it when it must
        /// stay in the playable area; it ends at its range.
        /// </summary>
        public override void OnUpdate()
        {
            if (delayedDestroy)
            {
                DestroyInternal();
                return;
            }
            if (ProjectileLauncher == null)
                return;

            float dt = World.DeltaTime.Seconds;
            if (forcedVelocity.HasValue)
                velocity = forcedVelocity.Value;
            else if (!UseSpeedCurve)
            {
                velocity += Acceleration * dt;
                if (MaxVelocity > 0f && velocity > MaxVelocity)
                    velocity = MaxVelocity;
            }
            ProjectileCurrentVelocity = velocity;

            ITargetable homingTarget = targetsToHit.Find(t => !hitTargets.Contains(t) && !t.IsDead);
            if (homingTarget != null && HomingLifetimeInSeconds > 0f)
            {
                HomingLifetimeInSeconds -= dt;
                ChangeDirection(homingTarget.Position - GameObject.WorldPosition);
            }

            Vector3 from = GameObject.WorldPosition;
            float step = System.Math.Max(System.Math.Min(velocity * dt, range - distanceMoved), 0f);
            Vector3 to = from + direction * step;

            bool reachedPosition = false;
            if (targetPositions.Count > 0)
            {
                Vector3 toPosition = targetPositions[0] - from;
                if (use2DDistanceCalculation)
                    toPosition.Y = 0f;
                if (toPosition.Length <= step || toPosition.Length <= ReachedTargetPositionMinDistance)
                {
                    to = targetPositions[0];
                    step = toPosition.Length;
                    reachedPosition = true;
                }
            }

            Vector3 obstacleHit = to;
            bool hitObstacle = StayInPlayableArea && navMesh != null && NavMeshComponent.Raycast(from, to, out obstacleHit, navMesh);
            if (hitObstacle)
            {
                step *= (obstacleHit - from).Length / System.Math.Max((to - from).Length, float.Epsilon);
                to = obstacleHit;
                reachedPosition = false;
            }

            ITargetable firstHit = null;
            float firstHitRatio = float.MaxValue;
            if (CollisionEnabled)
            {
                Vector3 way = to - from;
                if (use2DDistanceCalculation)
                    way.Y = 0f;
                foreach (ITargetable target in World.Root.GetComponentsInChildren<ITargetable>())
                {
                    if (target.IsDead || (CanHitSameTargetMultipleTimes ? target == currentlyHitObject : hitTargets.Contains(target)))
                        continue;
                    if (isTargetValidDelegate != null ? !isTargetValidDelegate(target) : !targetsToHit.Contains(target))
                        continue;

                    Vector3 toTarget = target.Position - from;
                    if (use2DDistanceCalculation)
                        toTarget.Y = 0f;
                    float ratio = way.LengthSq > 0f ? System.Math.Min(System.Math.Max(Vector3.Dot(toTarget, way) / way.LengthSq, 0f), 1f) : 0f;
                    float radius = target is ISelectable selectable ? selectable.GetRadius() : 0f;
                    if ((toTarget - way * ratio).Length <= radius && ratio < firstHitRatio)
                    {
                        firstHit = target;
                        firstHitRatio = ratio;
                    }
                }
            }

            if (firstHit != null)
            {
                Vector3 hitPosition = from + (to - from) * firstHitRatio;
                GameObject.WorldPosition = hitPosition;
                distanceMoved += step * firstHitRatio;
                Vector3 hitNormal = hitPosition - firstHit.Position;
                if (use2DDistanceCalculation)
                    hitNormal.Y = 0f;
                HitTarget(firstHit.GameObject, hitPosition, hitNormal.Length > 0f ? hitNormal.Normalized : -direction);
                return;
            }

            GameObject.WorldPosition = to;
            distanceMoved += step;

            if (hitObstacle)
            {
                ProjectileLauncher.HitObstacle(this, null, to, -direction);
                DestroyProjectile();
                return;
            }
            if (reachedPosition)
            {
                targetPositions.RemoveAt(0);
                ProjectileLauncher.ReachTargetPosition(this);
                if (targetPositions.Count == 0)
                    ProjectileLauncher.ReachAllTargetPositions(this);
                else
                    ChangeDirection(targetPositions[0] - to);
            }
            if (distanceMoved >= range)
            {
                ProjectileLauncher.ReachRangeLimit(this);
                DestroyProjectile();
            }
        }

        /// <summary>
        /// A projectile destroyed with its level, before it ended, still tells its launcher.
        /// </summary>
        protected override void OnDestroy()
        {
            if (ProjectileLauncher != null)
            {
                ProjectileLauncher.ProjectileDestroyed(this);
                Cleanup();
            }
        }

        private bool isValid;

        /// <summary>
        /// Read by whatever watches the projectile (IValidity). The setter only stores the flag.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return isValid;
            }
            set
            {
                isValid = value;
            }
        }

        /// <summary>
        /// Always false.
        /// </summary>
        private bool AnyWaypoints { get { return false; } }

        public event EventHandler ValidityChangedEvent;

        /// <summary>
        /// Implemented explicitly and fixed to false, so a projectile can never be selected.
        /// </summary>
        bool ISelectable.CanBeSelected => false;

        /// <summary>
        /// Like CanBeSelected, fixed to false: no character selects a projectile.
        /// </summary>
        bool ISelectable.CanBeSelectedBy(CharacterComponent character, bool mustSee) => false;

        /// <summary>
        /// Selection tests treat a projectile as a point: round, with no radius.
        /// </summary>
        bool ISelectable.IsNearlyCircular() => true;

        float ISelectable.GetRadius() => 0f;

        /// <summary>
        /// The target (its targetable part) joins the targets the projectile flies to and hits; a
        /// character is marked as targeted by it.
        /// </summary>
        [Scriptable]
        public void AddTarget(GameObject target)
        {
            ITargetable targetable = target != null ? target.GetComponent<ITargetable>() : null;
            if (targetable == null || targetsToHit.Contains(targetable))
                return;
            targetsToHit.Add(targetable);
            (targetable as CharacterComponent)?.MarkAsProjectileTarget(this);
        }

        [Scriptable]
        public void AddTargets(List<GameObject> targets)
        {
            AddTargetsToProjectile(targets);
        }

        public void AddTargetsToProjectile(List<GameObject> targets)
        {
            foreach (GameObject target in targets)
                AddTarget(target);
        }

        /// <summary>
        /// The position joins those the projectile goes through in turn; the first one turns it.
        /// </summary>
        [Scriptable]
        public void AddPosition(Vector3 position)
        {
            targetPositions.Add(position);
            if (targetPositions.Count == 1)
                ChangeDirection(position - GameObject.WorldPosition);
        }

        [Scriptable]
        public void AddPositions(List<Vector3> positions)
        {
            foreach (Vector3 position in positions)
                AddPosition(position);
        }

        /// <summary>
        /// The projectile flies on along the new direction (a zero direction leaves it as it was).
        /// </summary>
        [Scriptable]
        public void ChangeDirection(Vector3 newDirection)
        {
            if (newDirection.Length > 0f)
                direction = newDirection.Normalized;
        }

        /// <summary>
        /// Counts the hit, plays the impacts and tells the launcher. The projectile ends at the hit,
        /// unless it hits all targets in its way or targets it was launched on are left; once those
        /// are all hit, the launcher is told and it ends.
        /// </summary>
        [Scriptable]
        public void HitTarget(GameObject hitObject, Vector3 hitPosition, Vector3 hitNormal)
        {
            ITargetable targetable = hitObject != null ? hitObject.GetComponent<ITargetable>() : null;
            if (targetable != null)
            {
                hitTargets.Add(targetable);
                currentlyHitObject = targetable;
            }
            HitCount++;
            TriggerImpacts(hitObject, hitPosition);
            if (ProjectileLauncher == null)
                return;
            ProjectileLauncher.HitTarget(this, hitObject, hitPosition, hitNormal);

            if (targetsToHit.Count > 0 && targetsToHit.TrueForAll(t => hitTargets.Contains(t)))
            {
                ProjectileLauncher.HitAllTargets(this);
                DestroyProjectile();
            }
            else if (!HitAllTargets && !targetsToHit.Exists(t => !hitTargets.Contains(t)))
                DestroyProjectile();
        }

        public void TriggerImpacts(GameObject hitObject, Vector3 hitPosition)
        {
            PlayImpactVFX(hitPosition, GameObject.WorldRotation);
            PlayImpactSound(hitObject, hitPosition);
        }

        /// <summary>
        /// The targets already hit may be hit again.
        /// </summary>
        [Scriptable]
        public void ResetHitTargetsFilter()
        {
            hitTargets.Clear();
            currentlyHitObject = null;
        }

        [Scriptable]
        public void BeginForceVelocity(float newVelocity) { forcedVelocity = newVelocity; }

        [Scriptable]
        public void EndForceVelocity() { forcedVelocity = null; }

        /// <summary>
        /// Only the default case exists, so every token and value passed here is ignored.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    break;
            }
        }

        /// <summary>
        /// Empty map, so this component registers no fast-access tokens.
        /// </summary>
        static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>
        {
        };

        /// <summary>
        /// Starts the flight: the launcher, the range, the homing time (when one is given), the
        /// target check and the start position (when forced).
        /// </summary>
        private void LaunchProjectile(SkillProjectileLauncherComponent projectileLauncher, float range, Time homingLifetimeDuration, IsTargetValidDelegate isTargetValidDelegate, Vector3? forcedInitPosition)
        {
            Init();
            ProjectileLauncher = projectileLauncher;
            this.range = range;
            if (homingLifetimeDuration.Seconds > 0f)
                HomingLifetimeInSeconds = homingLifetimeDuration.Seconds;
            this.isTargetValidDelegate = isTargetValidDelegate;
            if (forcedInitPosition.HasValue)
                GameObject.WorldPosition = forcedInitPosition.Value;
        }

        public void LaunchProjectileInDirection(SkillProjectileLauncherComponent projectileLauncher, Vector3 direction, float range, Time homingLifetimeDuration, IsTargetValidDelegate isTargetValidDelegate, Vector3? forcedInitPosition)
        {
            LaunchProjectile(projectileLauncher, range, homingLifetimeDuration, isTargetValidDelegate, forcedInitPosition);
            ChangeDirection(direction);
        }

        public void LaunchProjectileOnTarget(SkillProjectileLauncherComponent projectileLauncher,
                                             GameObject target,
                                             float maxDirectionalRange,
                                             Time homingLifetimeDuration,
                                             IsTargetValidDelegate isTargetValidDelegate,
                                             Vector3? forcedInitPosition)
        {
            TargetGameObject = target;
            LaunchProjectile(projectileLauncher, maxDirectionalRange, homingLifetimeDuration, isTargetValidDelegate, forcedInitPosition);
            AddTarget(target);
            if (target != null)
                ChangeDirection(target.WorldPosition - GameObject.WorldPosition);
        }

        public void LaunchProjectileOnTargets(SkillProjectileLauncherComponent projectileLauncher, List<GameObject> targets, float maxDirectionalRange, Time homingLifetimeDuration, IsTargetValidDelegate isTargetValidDelegate, Vector3? forcedInitPosition)
        {
            LaunchProjectile(projectileLauncher, maxDirectionalRange, homingLifetimeDuration, isTargetValidDelegate, forcedInitPosition);
            AddTargetsToProjectile(targets);
            if (targetsToHit.Count > 0)
                ChangeDirection(targetsToHit[0].Position - GameObject.WorldPosition);
        }

        public void LaunchProjectileAtPosition(SkillProjectileLauncherComponent projectileLauncher, Vector3 position, float maxDirectionalRange, Time homingLifetimeDuration, IsTargetValidDelegate isTargetValidDelegate, Vector3? forcedInitPosition)
        {
            LaunchProjectile(projectileLauncher, maxDirectionalRange, homingLifetimeDuration, isTargetValidDelegate, forcedInitPosition);
            AddPosition(position);
        }

        public void LaunchProjectileAtPositions(SkillProjectileLauncherComponent projectileLauncher, List<Vector3> positions, float maxDirectionalRange, Time homingLifetimeDuration, IsTargetValidDelegate isTargetValidDelegate, Vector3? forcedInitPosition)
        {
            LaunchProjectile(projectileLauncher, maxDirectionalRange, homingLifetimeDuration, isTargetValidDelegate, forcedInitPosition);
            AddPositions(positions);
        }

        /// <summary>
        /// The hit's effect (ImpactVFX), where the projectile hit and turned as it flew.
        /// </summary>
        [Scriptable]
        internal void PlayImpactVFX(Vector3 pos, Quaternion orientation)
        {
            GameObject vfx = string.IsNullOrEmpty(ImpactVFX) ? null : GameObject.Spawn(ImpactVFX, World.Root);
            if (vfx == null)
                return;
            vfx.WorldPosition = pos;
            vfx.WorldRotation = orientation;
        }

        /// <summary>
        /// The hit's sound (ImpactSound), where the projectile hit.
        /// </summary>
        [Scriptable]
        private void PlayImpactSound(GameObject hitObject, Vector3 pos)
        {
            if (!string.IsNullOrEmpty(ImpactSound))
                GameManager.Instance.SoundManager.Play(ImpactSound, pos);
        }

        /// <summary>
        /// A new flight: the launch velocity, nothing moved or hit yet, collisions on, the nav mesh
        /// of the level found above the projectile.
        /// </summary>
        private void Init(bool changeRotationDir = true)
        {
            velocity = ProjectileVelocity;
            ProjectileCurrentVelocity = velocity;
            distanceMoved = 0f;
            use2DDistanceCalculation = Use2DDistanceCalculation;
            HitCount = 0;
            hitTargets.Clear();
            currentlyHitObject = null;
            delayedDestroy = false;
            CollisionEnabled = true;
            navMesh = GameObject.Parents.Select(o => o.GetComponent<NavMeshComponent>()).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Lets go of the targets (a character is no longer marked as targeted by it), the target
        /// positions and the launcher.
        /// </summary>
        public void Cleanup()
        {
            foreach (ITargetable target in targetsToHit)
                (target as CharacterComponent)?.UnMarkAsProjectileTarget(this);
            targetsToHit.Clear();
            hitTargets.Clear();
            targetPositions.Clear();
            currentlyHitObject = null;
            ProjectileLauncher = null;
        }

        [Scriptable]
        public void Destroy()
        {
            DestroyProjectile();
        }

        /// <summary>
        /// Tells the launcher the projectile is gone, then removes it.
        /// </summary>
        public void DestroyInternal()
        {
            if (ProjectileLauncher != null)
                ProjectileLauncher.ProjectileDestroyed(this);
            DestroyImmediately();
        }

        void DestroyImmediately()
        {
            Cleanup();
            DestroyProjectileVFX();
            if (!GameObject.Destroyed)
                GameObject.Destroy();
        }

        /// <summary>
        /// The projectile is removed at its next update, once what its end raised has run.
        /// </summary>
        public void DestroyProjectile()
        {
            delayedDestroy = true;
        }

        void DestroyProjectileVFX()
        {
        }
    }
}
