/*
 * Wraps a native physics object behind an IntPtr handle so a component can take part in its
 * world's physics, and most of its operations are P/Invoke declarations that take that handle
 * first. InitSelf stores the handle. OnStart hands the native side the world's physics component
 * and turns the chosen layer name into a layer index. OnDestroy unregisters the object through
 * PhysicsComponent. The collision filter is kept in a managed copy that is pushed to native code
 * each time it is assigned, and the editor-facing properties refer to their value lists and
 * visibility conditions by member-name strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine.Physics;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Abstract, so only derived types are instantiated; they can override the virtual shape and
	/// rigid-body members to build their own native state.
	/// </summary>
	public abstract class PhysicsObjectComponent : Component, ICollider, IDisposable, INativeReference
	{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public PhysicsObjectComponent() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void OnPhysicsChanged(bool queue = false)
    {
    }

    public event Action PhysicsChanged
    {
      [MethodImpl(MethodImplOptions.NoInlining)] add {}
      [MethodImpl(MethodImplOptions.NoInlining)] remove {}
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static PhysicsObjectComponent()
    {
    }

    public AxisBox3 LocalBoundingBox { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal virtual void RecreateInternalShape()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal virtual void RecreateInternalRigidBody()
    {
    }

    public virtual bool IsInternalShapeValid { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    /// <summary>
    /// The zero check comes first and &amp;&amp; short-circuits, so the native query is never
    /// reached with a null handle; without a handle the answer is false. The VisibleIf attributes
    /// below name this property as a string, so renaming it breaks them.
    /// </summary>
    public virtual bool IsInternalRigidBodyValid { [MethodImpl(MethodImplOptions.NoInlining)] get { return self != IntPtr.Zero && PhysicsObjectComponent_HasRigidBody_private(self); } }

    protected MotionType Motion_private { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

    /// <summary>
    /// The getter returns the managed copy rather than a value read back from native code, so the
    /// two match only while every change goes through this setter.
    /// </summary>
    public FilterInfo CollisionFilterInfo
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return collisionFilterInfo; }
      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        // The value is cached before the native call so the getter reflects what was last sent;
        // the struct's four fields are passed in the order the native setter takes them.
        collisionFilterInfo = value;
        SetCollisionFilterInfo_private(value.Layer, value.SystemGroup, value.SubSystemId, value.SubSystemDontCollideWith);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnPropertyChanged(string propertyName)
    {
    }

    public bool UseOneSidedCollision { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

    [TemplateIgnoreAttribute(true),Browsable(false)]
    public CollisionLayer CollisionLayer { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

    /// <summary>
    /// The setter only stores the name and does not update the filter itself; the name becomes a
    /// layer index in OnStart.
    /// </summary>
    [Choice("CollisionLayerName_Values"), VisibleIf("IsInternalRigidBodyValid")]
    public string CollisionLayerName { [MethodImpl(MethodImplOptions.NoInlining)] set { collisionLayerName = value; } }

    [TemplateIgnoreAttribute(true),Browsable(false)]
    public Dictionary<string, string> CollisionLayerName_Values { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    [Choice("PhysicsMaterial_Values"), VisibleIf("IsInternalRigidBodyValid")]
    public string PhysicsMaterial { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

    /// <summary>
    /// The object joins its world's physics, on the layer named by CollisionLayerName (its place
    /// among the physics component's layers).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStart()
    {
      // Without a physics component the object stays detached, and neither the native link nor the
      // layer is set.
      var physics = World.Physics;
      if (physics == null)
        return;
      // The physics component is reached through INativeReference, so its native handle rather
      // than the managed object crosses to native code.
      SetPhysicComponent_private(((INativeReference)physics).Self);
      if (collisionLayerName != null)
      {
        // FilterInfo is a struct, so the current value is copied, edited and reassigned. Assigning
        // through the property rather than the field also sends the new layer to native code.
        var info = collisionFilterInfo;
        // The layer index is the name's position in physics.Layers: with layers "Default",
        // "Player", "Debris" and the name "Player", the index is 1. A name not in the list gives
        // List.IndexOf's -1, which is sent unchanged.
        info.Layer = physics.Layers.ToList().IndexOf(collisionLayerName);
        CollisionFilterInfo = info;
      }
    }

    [TemplateIgnoreAttribute(true),Browsable(false)]
    public Dictionary<string, string> PhysicsMaterial_Values { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnCreate()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnDestroy()
    {
      // When the component is destroyed, this object is removed through PhysicsComponent's static
      // Unregister.
      PhysicsComponent.Unregister(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnActivate()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDeactivate()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnEditorUpdate()
    {
    }

    public event Action ExitedBroadPhase
    {
      [MethodImpl(MethodImplOptions.NoInlining)] add {}
      [MethodImpl(MethodImplOptions.NoInlining)] remove {}
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnExitBroadPhase()
    {
    }

    /// <summary>
    /// Holding the delegate in a static field keeps it reachable by the garbage collector for the
    /// life of the type, which matters if native code keeps a pointer to it.
    /// </summary>
    static BroadPhaseBorder.OnExitFunction OnExitBroadPhaseDelegate;

    /// <summary>
    /// MonoPInvokeCallback marks a static method that native code calls through the OnExitFunction
    /// delegate type; it receives only a raw handle, not a managed instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [MonoTouch.MonoPInvokeCallback(typeof (BroadPhaseBorder.OnExitFunction))]
    static void _OnExitBroadPhase(IntPtr handle)
    {
    }

    [TemplateIgnoreAttribute(true)]
    IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    protected event Action Disposing
    {
      [MethodImpl(MethodImplOptions.NoInlining)] add {}
      [MethodImpl(MethodImplOptions.NoInlining)] remove {}
    }

/// <summary>
/// Stores the native handle that SetPhysicComponent_private and SetCollisionFilterInfo_private pass
/// as self, together with the auto-destroy flag. It has to run before those wrappers are used, or
/// they pass a zero handle.
/// </summary>
[MethodImpl(MethodImplOptions.NoInlining)]
    protected void InitSelf(IntPtr _self, bool autoDestroy = true)
    {
      self = _self;
      this.autoDestroy = autoDestroy;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CloseHandle()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IDisposable.Dispose()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void Dispose2(bool disposing)
    {
    }

    /// <summary>
    /// "__Internal" makes the runtime look the symbol up in the program's own binary instead of a
    /// separate library, and Cdecl matches a plain C export; every import in this class uses the
    /// same form.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_Destruct(IntPtr self);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void SetPhysicComponent_private(IntPtr physics)
    {
      // Links this native object to the given physics component's native object, passing both
      // handles through unchanged.
      PhysicsObjectComponent_SetPhysicComponent_private(self, physics);
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_SetPhysicComponent_private(IntPtr self, IntPtr physics);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void CreateRigidBody_private()
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_CreateRigidBody_private(IntPtr self);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void DestroyRigidBody_private()
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_DestroyRigidBody_private(IntPtr self);

    /// <summary>
    /// U1 marshals the return value as a single byte; without it, the default bool marshaling reads
    /// four bytes.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    static extern bool PhysicsObjectComponent_HasRigidBody_private(IntPtr self);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void DestroyShape_private()
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_DestroyShape_private(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    static extern bool PhysicsObjectComponent_HasShape_private(IntPtr self);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void SetActive_private([MarshalAs(UnmanagedType.U1)] bool value)
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_SetActive_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void SetUseOneSidedCollision_private([MarshalAs(UnmanagedType.U1)] bool value)
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_SetUseOneSidedCollision_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SyncFromGameObject()
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_SyncFromGameObject(IntPtr self);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void SyncFromGameObjectHardAnimated_private(float motionDt)
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_SyncFromGameObjectHardAnimated_private(IntPtr self, float motionDt);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void SyncFromGameObjectSoftAnimated_private(float motionDt, float positionFactor, float rotationFactor)
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_SyncFromGameObjectSoftAnimated_private(IntPtr self, float motionDt, float positionFactor, float rotationFactor);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void SyncToGameObject_private()
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_SyncToGameObject_private(IntPtr self);

    /// <summary>
    /// These values cross to native code as their integers (Dynamic 0, Keyframed 1, Static 2), so
    /// their order must not change.
    /// </summary>
    protected enum MotionType
    {
      Dynamic,
      Keyframed,
      Static
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern MotionType PhysicsObjectComponent_GetMotion_private(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_SetMotion_private(IntPtr self, MotionType value);

    /// <summary>
    /// Returns nothing; its result goes through the ret pointer, which the caller provides.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_GetLocalBoundingBox(IntPtr self, IntPtr ret);

    public AxisBox3 WorldBoundingBox { [MethodImpl(MethodImplOptions.NoInlining)] get; }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_GetWorldBoundingBox(IntPtr self, IntPtr ret);

    /// <summary>
    /// Called from the CollisionFilterInfo setter. Calling it directly changes native filtering
    /// without updating the managed copy that the property returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void SetCollisionFilterInfo_private(int layer, int systemGroup, int subSystemId, int subSystemDontCollideWith)
    {
      PhysicsObjectComponent_SetCollisionFilterInfo_private(self, layer, systemGroup, subSystemId, subSystemDontCollideWith);
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_SetCollisionFilterInfo_private(IntPtr self, int layer, int systemGroup, int subSystemId, int subSystemDontCollideWith);

    /// <summary>
    /// Shown in the editor only while the native rigid body exists, as decided by
    /// IsInternalRigidBodyValid.
    /// </summary>
    [VisibleIf("IsInternalRigidBodyValid")]
    public float Friction { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern float PhysicsObjectComponent_GetFriction(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_SetFriction(IntPtr self, float value);

    [VisibleIf("IsInternalRigidBodyValid")]
    public float Restitution { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern float PhysicsObjectComponent_GetRestitution(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_SetRestitution(IntPtr self, float value);

    public int NumShapeKeysInContactPointProperties { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern int PhysicsObjectComponent_GetNumShapeKeysInContactPointProperties(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_SetNumShapeKeysInContactPointProperties(IntPtr self, int value);

    protected int CollisionMaterial_private { [MethodImpl(MethodImplOptions.NoInlining)] set {} }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern int PhysicsObjectComponent_GetCollisionMaterial_private(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
    static extern void PhysicsObjectComponent_SetCollisionMaterial_private(IntPtr self, int value);

/// <summary>
/// Sequential layout keeps the four ints in memory in their declared order, Layer first, so the
/// struct's layout stays predictable when it is marshaled.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
    public struct FilterInfo
    {
      public int Layer;
      public int SystemGroup;
      public int SubSystemId;
      public int SubSystemDontCollideWith;
    }

    /// <summary>
    /// Managed copy of the last filter set through CollisionFilterInfo; OnStart reads it before
    /// replacing the layer.
    /// </summary>
    private FilterInfo collisionFilterInfo;

    private bool useOneSidedCollision;

    private string collisionLayerName;

    private string physicsMaterialName;

    private bool queuedPhysicsChanged;

    private Action physicsChanged;

    private Action exitedBroadPhase;

    [TemplateIgnoreAttribute(true)]
    private IntPtr self;

    private Action disposing;

    /// <summary>
    /// Set by InitSelf from its argument, which defaults to true.
    /// </summary>
    private bool autoDestroy;

    private bool disposed;
	}
}
