/*
 * Declares two engine components: ShadowMapComponent, a managed type whose shadow settings (light,
 * offsets, cascades, map size, color, stabilizer, depth format) have matching native get and set
 * entry points that take the component's native pointer as their first argument, and
 * SphereMeshComponent, a mesh component with its own scene-node binding. All native entry points
 * are bound through P/Invoke to "__Internal", which resolves symbols linked into the running
 * executable rather than a separate library file. Both types implement IFastAccess backed by a
 * per-class static token map. ShadowMapComponent also exposes its native pointer through
 * INativeReference and takes part in disposal through IDisposable.
 */
namespace Ixtarex.Engine {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Ixtarex.Aspects;

    /// <summary>
    /// Wraps a native shadow-map object addressed through the self pointer; every member carries
    /// NoInlining, so the JIT keeps each accessor and method as a separate call rather than folding
    /// it into callers.
    /// </summary>
    [Component("Graphics/Shadow Map", true), KeepInHeadlessMode(false)]
    public class ShadowMapComponent : Component, IDisposable, INativeReference, IFastAccess {

        #region Constructors and Destructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ShadowMapComponent()
        {
        }

        /// <summary>
        /// An explicit static constructor makes the runtime run it exactly once, before the first
        /// instance is created or any static member such as EnableShadowMap or UseSampler2DShadow
        /// is touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ShadowMapComponent()
        {
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// The property has only a setter, so code can assign a light but any attempt to read Light
        /// fails to compile.
        /// </summary>
        public DirectionalLightComponent Light
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Category comes from System.ComponentModel and groups this setting under "Offset" in
        /// property grids; like the other settings here it is write-only.
        /// </summary>
        [Category("Offset")]
        public float ConstantOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [Category("Offset")]
        public float NormalOffset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
          
        /// <summary>
        /// The cascade settings share the "Cascade" category; the native side reads and writes the
        /// count and per-index splits separately through the entry points below.
        /// </summary>
        [Category("Cascade")]
        public int CascadeCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [Category("Cascade")]
        public float CascadeSplit0
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [Category("Cascade")]
        public float CascadeSplit1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [Category("Cascade")]
        public float CascadeIntersticeSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        #endregion

        /// <summary>
        /// Overrides the base Component per-frame hook and receives that frame's RenderInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ShowRenderDebug(bool debugVisible)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetShadowMapTechniqueModifierEnable(bool enable)
        {
        }

        #region Nested types

        /// <summary>
        /// Values are explicit and start at 120, so renumbering or reordering members changes the
        /// integers any int cast yields and breaks agreement with code that stores or passes those
        /// integers.
        /// </summary>
        public enum DepthPixelFormat
        {
            Depth16 = 120,
            Depth16_NonLinear = 121,
            Depth24 = 122,
            Depth32 = 123,
            Depth32f = 124
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
        }

        #region Fields

        /// <summary>
        /// Holds the light reference for this component; only the Light setter can reach it from
        /// outside.
        /// </summary>
        private DirectionalLightComponent light;
        /// <summary>
        /// A static field, so one value is shared by every ShadowMapComponent in the process.
        /// </summary>
        public static bool EnableShadowMap;

        #endregion

        #region native

        /// <summary>
        /// Typed as the enum while the native setter takes an int; casting the enum to int yields
        /// its explicit numbers, for example Depth24 becomes 122.
        /// </summary>
        public DepthPixelFormat PixelFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// The native object pointer passed as the first argument to every instance entry point
        /// below.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        private IntPtr self;

        /// <summary>
        /// An explicit interface implementation, reachable only through a reference typed as
        /// INativeReference, not through ShadowMapComponent directly.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        IntPtr global::Ixtarex.Engine.INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Custom add and remove accessors mean the compiler generates no backing delegate field,
        /// so subscriptions land only where these accessors put them; being protected, only
        /// subclasses can subscribe.
        /// </summary>
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        /// <summary>
        /// The optional autoDestroy parameter defaults to true, so callers that pass only the
        /// pointer get true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
        }

        private Action disposingHandler;
        private bool autoDestroy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
        }

        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        /// <summary>
        /// Virtual and protected so subclasses can override it; it takes the conventional flag
        /// distinguishing an explicit dispose from finalization.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
        }

        /// <summary>
        /// Cdecl means the caller cleans the stack, which must match how the native function is
        /// compiled or the stack is corrupted after the call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_Destruct(IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
        }

        /// <summary>
        /// Takes no arguments and returns the new native object as a raw pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr ShadowMapComponent_Construct();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int ShadowMapComponent_GetShadowMapSize(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_SetShadowMapSize(IntPtr self, int shadowMapSize);

        /// <summary>
        /// Returns nothing and takes a second pointer, so any value it produces goes through memory
        /// at that address, which must stay valid for the duration of the call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_GetColor(IntPtr self, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_SetColor(IntPtr self, IntPtr value);

        /// <summary>
        /// U1 marshals the return as a single byte; without it the default bool marshaling expects
        /// a four-byte value and could misread the result.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern bool ShadowMapComponent_GetEnableStabilizer(IntPtr self);

        /// <summary>
        /// The bool argument is marshaled as one byte for the same reason as the getter above.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_SetEnableStabilizer(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        /// <summary>
        /// Pixel format crosses the boundary as a plain int rather than the enum type.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int ShadowMapComponent_GetDepthPixelFormat_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_SetDepthPixelFormat_private(IntPtr self, int pixelFormat);
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetDepthPixelFormat_private(int pixelFormat)
        {
        }

        /// <summary>
        /// Like GetColor, the result is exchanged through a caller-supplied pointer rather than a
        /// return value.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_GetDirection(IntPtr self, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_SetDirection(IntPtr self, IntPtr value);
        /// <summary>
        /// Accepts a managed Vector3 by value, while the native setter takes its argument as a
        /// pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDirection(Vector3 value)
        {
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float ShadowMapComponent_GetConstantOffset(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_SetConstantOffset(IntPtr self, float value);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetConstantOffset(float value)
        {
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float ShadowMapComponent_GetNormalOffset(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_SetNormalOffset(IntPtr self, float value);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetNormalOffset(float value)
        {
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int ShadowMapComponent_GetCascadeCount(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_SetCascadeCount(IntPtr self, int cascadeCount);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCascadeCount(int cascadeCount)
        {
        }

        /// <summary>
        /// Splits are addressed by cascade index rather than by separate per-split functions.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float ShadowMapComponent_GetCascadeSplit(IntPtr self, int cascadeIdx);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_SetCascadeSplit(IntPtr self, int cascadeIdx, float value);
        /// <summary>
        /// Public counterpart taking the cascade index and the split value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCascadeSplit(int cascadeIdx, float value)
        {
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern float ShadowMapComponent_GetCascadeIntersticeSize(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_SetCascadeIntersticeSize(IntPtr self, float intersticeSize);
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCascadeIntersticeSize(float intersticeSize)
        {
        }

        /// <summary>
        /// Receives the camera component as a raw native pointer, not as a managed object.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_UpdateCascades_private(IntPtr self, IntPtr cameraComponent);
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateCascades_private(IntPtr cameraComponent)
        {
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_RenderDebug_private(IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RenderDebug_private()
        {
        }

        /// <summary>
        /// Passes the owning game object as a raw native pointer; the managed side exposes this
        /// only through the set-only Owner_private property.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_SetOwner_private(IntPtr self, IntPtr gameObjectOwner);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_OnActivate_private(IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnActivate_private()
        {
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_OnDeactivate_private(IntPtr self);
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnDeactivate_private()
        {
        }
        
        /// <summary>
        /// Write-only, so color can be assigned from managed code but not read back through this
        /// property.
        /// </summary>
        public Color Color
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
    
        /// <summary>
        /// Protected and set-only, holding the owner as a raw pointer for subclasses to assign.
        /// </summary>
        protected IntPtr Owner_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public bool EnableStabilizer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }     
   
        public int ShadowMapSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Static, and its native get and set entry points take no self pointer, so the value is
        /// process-wide and shared by every component instance.
        /// </summary>
        public static bool UseSampler2DShadow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern bool ShadowMapComponent_GetUseSampler2DShadow();
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void ShadowMapComponent_SetUseSampler2DShadow([MarshalAs(UnmanagedType.U1)] bool use);

        #region Fast access

        /// <summary>
        /// Static and declared in this class, so all ShadowMapComponent instances share one map,
        /// separate from SphereMeshComponent's.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Explicit implementation, callable only through an IFastAccess reference; it takes a
        /// token, a level and a boxed value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion

        #endregion

    }

    /// <summary>
    /// A mesh component deriving from MeshComponent; its Component attribute passes false where
    /// ShadowMapComponent's passes true.
    /// </summary>
    [Component("Graphics/Geometry/Sphere", false)]
    public class SphereMeshComponent : MeshComponent, IFastAccess {

        /// <summary>
        /// Overrides the base binding step and receives the target scene node as a raw native
        /// pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BindToNode(IntPtr sceneNode)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SphereMeshComponent()
        {
        }

        #region Fast access

        /// <summary>
        /// Static fields belong to their declaring class, so this map is shared only among
        /// SphereMeshComponent instances.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
    }

}
