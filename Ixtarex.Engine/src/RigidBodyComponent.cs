using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Logs;
using Ixtarex.Collections;
using Ixtarex.Sequences;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Physics/Rigid Body", false)]
    public partial class RigidBodyComponent : PhysicsObjectComponent, IDisposable, INativeReference, IFastAccess
    {
        //-------------------------------------------------------
        public class PhysicsContactEventArgs
        {
            public readonly PhysicsObjectComponent PhysicsObject;
            public readonly float SeparatingVelocity;
            public PhysicsMaterialComponent PhysicsMaterial;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PhysicsContactEventArgs(PhysicsObjectComponent physicsObject, Vector3 contactPoint, float separatingVelocity, 
                                           Vector3 contactPointNormal, PhysicsMaterialComponent physicsMaterial)
            {
                this.PhysicsObject = physicsObject;
                this.SeparatingVelocity = separatingVelocity;
                this.PhysicsMaterial = physicsMaterial;
            }
        }

        //-------------------------------------------------------
        public delegate void OnPhysicsContactFunction(IntPtr rigidBodyComponent, IntPtr otherPhysicsObjectComponent, IntPtr contactPoint, float separatingVelocity, IntPtr contactPointNormal, int material);
        static OnPhysicsContactFunction OnPhysicsContactDelegate;

        public enum RigidBodyQualityType : int
        {
            Invalid = -1,
            Fixed = 0,
            Keyframed = 1,
            Debris = 2,
            Debris_Simple_TOI = 3,
            Moving = 4,
            Critical = 5,
            Bullet = 6,
            User = 7,
            Character = 8,
            Keyframed_Reporting = 9,
            Max = 10,
        }

        private event EventHandler<PhysicsContactEventArgs> PhysicsContactEventInternal;

        private RigidBodyAnimationMode animationMode;
        private float softAnimationIntensity;
        private DynamicQualityType dynamicQualityType;
        private static bool forceUseSimpleTOI;
        private List<ColliderComponent> colliders = new List<ColliderComponent>();
        private bool subSystemInertiaDirty;
        /// <summary>
        /// Raised at the body's physics update, after its colliders', before the base one.
        /// </summary>
        private event Action PrePhysicsUpdateEvent;

        /// <summary>
        /// What waits for the body to be enabled again; a body that moved since its last physics
        /// update leaves it.
        /// </summary>
        private event Action PostEnableEvent;

        /// <summary>
        /// The transform signature that the body's last physics update found changed.
        /// </summary>
        private int postEnableTransformSignature;

        /// <summary>
        /// The signature of the object's world transform: it changes when the object moves or turns.
        /// </summary>
        private int TransformChangeSignature
        {
            get { return HashCode.Combine(GameObject.WorldPosition, GameObject.WorldRotation); }
        }
        private List<ConstraintComponent> subSystems = new List<ConstraintComponent>();
        [TemplateIgnore(true)]
        private IntPtr self;
        private bool autoDestroy;
        private bool disposed;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static RigidBodyComponent()
        {
            RegisterPhysicsContactDelegate(OnPhysicsContactDelegate = OnPhysicsContact);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr RigidBodyComponent_Construct(IntPtr gameObject);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_CreateCompoundShape_private(IntPtr self, IntPtr colliders, int count);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool RigidBodyComponent_GetFrozen(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_GetLocalCenterOfMass(IntPtr self, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_GetWorldCenterOfMass(IntPtr self, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_RegisterPhysicsContactDelegate(OnPhysicsContactFunction physicsCallback);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_RegisterForPhysicsContact(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool mustRegister);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float RigidBodyComponent_GetDensity(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_SetDensity(IntPtr self, float value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float RigidBodyComponent_GetMass(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_SetMass(IntPtr self, float value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float RigidBodyComponent_GetLinearDamping(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_SetLinearDamping(IntPtr self, float value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float RigidBodyComponent_GetAngularDamping(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_SetAngularDamping(IntPtr self, float value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float RigidBodyComponent_GetGravityFactor(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_SetGravityFactor(IntPtr self, float value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_SetIsTrigger(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float RigidBodyComponent_GetMaxLinearVelocity(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_SetMaxLinearVelocity(IntPtr self, float value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float RigidBodyComponent_GetMaxAngularVelocity(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_SetMaxAngularVelocity(IntPtr self, float value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_GetLinearVelocity(IntPtr self, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_SetLinearVelocity(IntPtr self, IntPtr value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_GetAngularVelocity(IntPtr self, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_SetAngularVelocity(IntPtr self, IntPtr value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_GetPointVelocity(IntPtr self, IntPtr point, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_ApplyLinearImpulse(IntPtr self, IntPtr impulse);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_ApplyPointImpulse(IntPtr self, IntPtr impulse, IntPtr point);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_ApplyAngularImpulse(IntPtr self, IntPtr impulse);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_ApplyForce(IntPtr self, float deltaTime, IntPtr force);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_ApplyForce0(IntPtr self, float deltaTime, IntPtr force, IntPtr point);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_ApplyTorque(IntPtr self, float deltaTime, IntPtr torque);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_OptimizeInertiasOfConstraintTree_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern RigidBodyQualityType RigidBodyComponent_GetQuality_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void RigidBodyComponent_SetQuality_private(IntPtr self, RigidBodyQualityType value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RigidBodyComponent()
        {
        }

        /// <summary>
        /// The native body is made with the component; native code names it by its handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();
            ConstructNative(GameObjectNativeReference.Self);
            PhysicsComponent.Register(this);
        }

        /// <summary>
        /// The body's shape is made of the colliders of its object and children.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override unsafe void OnStart()
        {
            base.OnStart();
            var handles = Colliders.Select(c => ((INativeReference)c).Self).ToArray();
            fixed (IntPtr* colliders = handles)
                CreateCompoundShape_private((IntPtr)colliders, handles.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RigidBodyComponent_ExitedBroadPhase()
        {
        }

        [MonoTouch.MonoPInvokeCallback(typeof(OnPhysicsContactFunction))]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnPhysicsContact(IntPtr rigidBodyPtr, IntPtr physicsObjectPtr, IntPtr contactPointPtr, float separatingVelocity, IntPtr contactPointNormalPtr, int materialId)
        {
            MainThread.Instance.Invoke(() => OnPhysicsContactImpl(rigidBodyPtr, physicsObjectPtr, default(Vector3), separatingVelocity, default(Vector3), materialId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void OnPhysicsContactImpl(IntPtr rigidBodyPtr, IntPtr physicsObjectPtr, Vector3 contactPoint, float separatingVelocity, Vector3 contactPointNormal, int materialId)
        {
            var rigidBody = (RigidBodyComponent) World.GetEntityBySelf(rigidBodyPtr);
            if (rigidBody.PhysicsContactEventInternal == null)
                return;

            var physicsObject = (physicsObjectPtr != IntPtr.Zero) ? (PhysicsObjectComponent)World.GetEntityBySelf(physicsObjectPtr) : null;
            var eventArgs = new PhysicsContactEventArgs(physicsObject, contactPoint, separatingVelocity, contactPointNormal,
                                                        PhysicsMaterialComponent.GetMaterial(materialId));

            rigidBody.PhysicsContactEventInternal(rigidBody, eventArgs);
        }

        public event EventHandler<PhysicsContactEventArgs> PhysicsContactEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                lock (this)
                {
                    var wasAdded = PhysicsContactEventInternal != null;
                    PhysicsContactEventInternal += value;
                    if (!wasAdded)
                    {
                        RigidBodyComponent_RegisterForPhysicsContact(self, true);
                    }
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                lock (this)
                {
                    PhysicsContactEventInternal -= value;
                    if (PhysicsContactEventInternal == null)
                    {
                        RigidBodyComponent_RegisterForPhysicsContact(self, false);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            onDestroy();

            RecreateInternalShape();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
            onDeactivate();

            RecreateInternalShape();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPhysicsUpdate()
        {
            if (Colliders == null)
                return;

            foreach (var collider in Colliders)
            {
                // Update colliders
                collider.Update();
            }

            if (postEnableTransformSignature != TransformChangeSignature)
            {
                PostEnableEvent -= RigidBodyComponent_ExitedBroadPhase;
                postEnableTransformSignature = TransformChangeSignature;
            }
            else
            {
                RigidBodyComponent_ExitedBroadPhase();
            }

            onPhysicsUpdate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostUpdate()
        {
            onPostUpdate();
        }

        /// <summary>
        /// The base component's part of the destroy, before the body's shape is rebuilt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void onDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// The base component's part of the deactivation, before the body's shape is rebuilt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void onDeactivate()
        {
            base.OnDeactivate();
        }

        /// <summary>
        /// What waits for the body's physics update runs once the colliders are updated (the
        /// inertias of changed sub systems are refreshed once), then the base component's part.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void onPhysicsUpdate()
        {
            PrePhysicsUpdateEvent?.Invoke();

            base.OnPhysicsUpdate();
        }

        /// <summary>
        /// The base component's part of the post update.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void onPostUpdate()
        {
            base.OnPostUpdate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ColliderComponent_PhysicsChanged()
        {
            RecreateInternalShape();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void World_AnyComponentAddedOrRemoved(ComponentListItemArgs e)
        {
            if (Colliders != null)
            {
                foreach (var c in Colliders)
                {
                    c.PhysicsChanged -= ColliderComponent_PhysicsChanged;
                    c.PhysicsChanged += ColliderComponent_PhysicsChanged;
                }
            }

            RecreateInternalShape();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void RecreateInternalShape()
        {
            RigidBodyComponent_ExitedBroadPhase();
        }

        /// <summary>
        /// The body's game object, as native code knows it.
        /// </summary>
        private INativeReference GameObjectNativeReference
        {
            get { return GameObject; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void RecreateInternalRigidBody()
        {
            var newSelf = RigidBodyComponent_Construct(GameObjectNativeReference.Self);
            if (self != IntPtr.Zero)
                CloseHandle();
            InitSelf(newSelf, autoDestroy);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshColliders()
        {
            foreach (var c in colliders)
            {
                c.Refresh();
            }
        }

        public RigidBodyAnimationMode AnimationMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (animationMode != value)
                {
                    animationMode = value;
                    RecreateInternalShape();
                    if (AnimationModeChanged != null)
                        AnimationModeChanged(this, animationMode);
                }
            }
        }

        public bool HardAnimated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return animationMode == RigidBodyAnimationMode.HardAnimated || animationMode == RigidBodyAnimationMode.HardAnimatedReporting;
            }
        }

        public bool SoftAnimated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return animationMode == RigidBodyAnimationMode.SoftAnimated;
            }
        }

        public bool QualityMayBeModified
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
#if UNITY_EDITOR
                return true;
#else
                return !HardAnimated;
#endif
            }
        }

        [EnabledIf("SoftAnimated")]
        public float SoftAnimationIntensity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (softAnimationIntensity != value)
                {
                    softAnimationIntensity = value;
                    RecreateInternalShape();
                }
            }
        }

        [EnabledIf("QualityMayBeModified")]
        public DynamicQualityType DynamicQualityType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (dynamicQualityType != value)
                {
                    dynamicQualityType = value;
                    UpdateQualityPrivate();
                }
            }
        }

        public static bool ForceUseSimpleTOI
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                forceUseSimpleTOI = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateQualityPrivate()
        {
            RigidBodyQualityType newQuality = RigidBodyQualityType.Invalid;
            switch (dynamicQualityType)
            {
                case DynamicQualityType.Spiky:
                    newQuality = RigidBodyQualityType.Moving;
                    break;
                case DynamicQualityType.Stable:
                    newQuality = (forceUseSimpleTOI || !PhysicsComponent.UseContinuousPhysicsDefault) ? RigidBodyQualityType.Debris_Simple_TOI : RigidBodyQualityType.Debris;
                    break;
            }
            if (RigidBodyComponent_GetQuality_private(self) != newQuality)
            {
                Quality_private = newQuality;
                RecreateInternalRigidBody();
            }
        }

        public event EventHandler<RigidBodyAnimationMode> AnimationModeChanged;

        public IEnumerable<ColliderComponent> Colliders
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Entity.GetComponentsInChildren<ColliderComponent>(true);
            }
        }

        public ConstraintComponent Constraint
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            private set;
        }

        public RigidBodyComponent ParentBody
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            internal set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RegisterSubSystem(ConstraintComponent child)
        {
            subSystems.Add(child);
            OnSubSystemsChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UnregisterSubSystem(ConstraintComponent child)
        {
            subSystems.Remove(child);
            OnSubSystemsChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnSubSystemsChanged()
        {
            if (!subSystemInertiaDirty)
            {
                subSystemInertiaDirty = true;
                PrePhysicsUpdateEvent += RefreshSubSystems;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshSubSystems()
        {
            RigidBodyComponent_OptimizeInertiasOfConstraintTree_private(self);
            PrePhysicsUpdateEvent -= RefreshSubSystems;
            subSystemInertiaDirty = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssignSubSystemsCollisionInfo(int systemGroup, ref int subSystemId)
        {
            if (subSystems == null)
                return;

            foreach (var constraint in subSystems)
            {
                var subBody = constraint.Body;
                if (subBody == null) continue;

                var collisionInfo = subBody.CollisionFilterInfo;
                if (collisionInfo.SystemGroup != 0)
                    throw new InvalidOperationException("RigidBody already has a SystemGroup. Please, call CreateVehicle3DSystems before CreateConstraintSystems");

                collisionInfo.SystemGroup = systemGroup;
                collisionInfo.SubSystemId = subSystemId++;
                subBody.CollisionFilterInfo = collisionInfo;
                subBody.AssignSubSystemsCollisionInfo(systemGroup, ref subSystemId);
            }
        }

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return self;
            }
        }

        protected event Action Disposing;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
            // The physics object's own wrappers act on the same native body.
            base.InitSelf(_self, autoDestroy);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            try
            {
                RigidBodyComponent_Destruct(self);
            }
            catch (Exception e)
            {
                Logger.Get("User").Log(e.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose2(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose2(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            if (disposed)
                return;
            disposed = true;

            if (Disposing != null)
            {
                Disposing();
            }

            if (disposing && self != IntPtr.Zero)
            {
                CloseHandle();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(IntPtr gameObject)
        {
            InitSelf(RigidBodyComponent_Construct(gameObject));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CreateCompoundShape_private(IntPtr colliders, int count)
        {
            RigidBodyComponent_CreateCompoundShape_private(self, colliders, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterPhysicsContactDelegate(OnPhysicsContactFunction physicsCallback)
        {
            RigidBodyComponent_RegisterPhysicsContactDelegate(physicsCallback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterForPhysicsContact([MarshalAs(UnmanagedType.U1)] bool mustRegister)
        {
            RigidBodyComponent_RegisterForPhysicsContact(self, mustRegister);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void ApplyLinearImpulse(Vector3 impulse)
        {
            RigidBodyComponent_ApplyLinearImpulse(self, Serializations.Squash(impulse));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void ApplyPointImpulse(Vector3 impulse, Vector3 point)
        {
            RigidBodyComponent_ApplyPointImpulse(self, Serializations.Squash(impulse), Serializations.Squash(point));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void ApplyAngularImpulse(Vector3 impulse)
        {
            RigidBodyComponent_ApplyAngularImpulse(self, Serializations.Squash(impulse));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void ApplyForce(float deltaTime, Vector3 force)
        {
            RigidBodyComponent_ApplyForce(self, deltaTime, Serializations.Squash(force));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void ApplyForce(float deltaTime, Vector3 force, Vector3 point)
        {
            RigidBodyComponent_ApplyForce0(self, deltaTime, Serializations.Squash(force), Serializations.Squash(point));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void ApplyTorque(float deltaTime, Vector3 torque)
        {
            RigidBodyComponent_ApplyTorque(self, deltaTime, Serializations.Squash(torque));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OptimizeInertiasOfConstraintTree_private()
        {
            RigidBodyComponent_OptimizeInertiasOfConstraintTree_private(self);
        }

        public Vector3 LinearVelocity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Vector3 ret = default(Vector3);
                unsafe { RigidBodyComponent_GetLinearVelocity(self, (IntPtr)(&ret)); }
                return ret;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RigidBodyComponent_SetLinearVelocity(self, Serializations.Squash(value));
            }
        }

        public float LinearDamping
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RigidBodyComponent_SetLinearDamping(self, value);
            }
        }

        /// <summary>
        /// The body's mass; a body of zero mass is fixed.
        /// </summary>
        public float Mass
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return RigidBodyComponent_GetMass(self);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RigidBodyComponent_SetMass(self, value);
            }
        }

        public float Density
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RigidBodyComponent_SetDensity(self, value);
            }
        }

        public bool Frozen
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return RigidBodyComponent_GetFrozen(self);
            }
        }

        protected RigidBodyQualityType Quality_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RigidBodyComponent_SetQuality_private(self, value);
            }
        }

        public bool IsTrigger
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RigidBodyComponent_SetIsTrigger(self, value);
            }
        }

        public float GravityFactor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RigidBodyComponent_SetGravityFactor(self, value);
            }
        }

        public float MaxAngularVelocity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RigidBodyComponent_SetMaxAngularVelocity(self, value);
            }
        }

        public float MaxLinearVelocity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RigidBodyComponent_SetMaxLinearVelocity(self, value);
            }
        }

        public float AngularDamping
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RigidBodyComponent_SetAngularDamping(self, value);
            }
        }

        public Vector3 AngularVelocity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                RigidBodyComponent_SetAngularVelocity(self, Serializations.Squash(value));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

    }
}
