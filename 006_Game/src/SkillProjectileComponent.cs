using System;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Physics;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System.Collections.Generic;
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
        protected override void OnCreate()
        {
        }

        public override void OnStart()
        {
        }

        public override void OnUpdate()
        {
        }

        protected override void OnDestroy()
        {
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

        [Scriptable]
        public void AddTarget(GameObject target)
        {
        }

        [Scriptable]
        public void AddTargets(List<GameObject> targets)
        {
        }

        public void AddTargetsToProjectile(List<GameObject> targets)
        {
        }

        [Scriptable]
        public void AddPosition(Vector3 position)
        {
        }

        [Scriptable]
        public void AddPositions(List<Vector3> positions)
        {
        }

        [Scriptable]
        public void ChangeDirection(Vector3 newDirection)
        {
        }

        [Scriptable]
        public void HitTarget(GameObject hitObject, Vector3 hitPosition, Vector3 hitNormal)
        {
        }

        public void TriggerImpacts(GameObject hitObject, Vector3 hitPosition)
        {
        }

        [Scriptable]
        public void ResetHitTargetsFilter()
        {
        }

        [Scriptable]
        public void BeginForceVelocity(float newVelocity) { }

        [Scriptable]
        public void EndForceVelocity() { }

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

        private void LaunchProjectile(SkillProjectileLauncherComponent projectileLauncher, float range, Time homingLifetimeDuration, IsTargetValidDelegate isTargetValidDelegate, Vector3? forcedInitPosition)
        {
        }

        public void LaunchProjectileInDirection(SkillProjectileLauncherComponent projectileLauncher, Vector3 direction, float range, Time homingLifetimeDuration, IsTargetValidDelegate isTargetValidDelegate, Vector3? forcedInitPosition)
        {
        }

        public void LaunchProjectileOnTarget(SkillProjectileLauncherComponent projectileLauncher,
                                             GameObject target,
                                             float maxDirectionalRange,
                                             Time homingLifetimeDuration,
                                             IsTargetValidDelegate isTargetValidDelegate,
                                             Vector3? forcedInitPosition)
        {
            TargetGameObject = target;
        }

        public void LaunchProjectileOnTargets(SkillProjectileLauncherComponent projectileLauncher, List<GameObject> targets, float maxDirectionalRange, Time homingLifetimeDuration, IsTargetValidDelegate isTargetValidDelegate, Vector3? forcedInitPosition)
        {
        }

        public void LaunchProjectileAtPosition(SkillProjectileLauncherComponent projectileLauncher, Vector3 position, float maxDirectionalRange, Time homingLifetimeDuration, IsTargetValidDelegate isTargetValidDelegate, Vector3? forcedInitPosition)
        {
        }

        public void LaunchProjectileAtPositions(SkillProjectileLauncherComponent projectileLauncher, List<Vector3> positions, float maxDirectionalRange, Time homingLifetimeDuration, IsTargetValidDelegate isTargetValidDelegate, Vector3? forcedInitPosition)
        {
        }

        [Scriptable]
        internal void PlayImpactVFX(Vector3 pos, Quaternion orientation) { }

        [Scriptable]
        private void PlayImpactSound(GameObject hitObject, Vector3 pos) { }

        private void Init(bool changeRotationDir = true)
        {
        }

        public void Cleanup()
        {
        }

        [Scriptable]
        public void Destroy()
        {
        }

        public void DestroyInternal()
        {
        }

        void DestroyImmediately()
        {
        }

        public void DestroyProjectile()
        {
        }

        void DestroyProjectileVFX()
        {
        }
    }
}
