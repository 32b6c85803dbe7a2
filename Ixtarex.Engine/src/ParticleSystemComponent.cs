/*
 * Wraps a native particle system as a scene node component. The constructor and ConstructNative
 * create the native object, and the properties and per-frame hooks pass the pointer from
 * INativeReference.Self to P/Invoke entry points. Materials reads each buffer's material from
 * native code when it is enumerated. OverrideMaterial keeps a managed list, filled from the native
 * buffers on the first override. It writes an instanced material into both that list and the
 * native buffer, then notifies the ParticleAPI.instance listeners and this component's
 * OnMaterialsChanged handlers. Each frame OnPostUpdate runs the native update and may refresh the
 * absolute transform, and OnRender hands drawing to native code.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.InteropServices;
    using Ixtarex.Aspects;

    /// <summary>
    /// Particle system component
    /// </summary>
  [Component("Graphics/Particles/ParticleSystem", true)]
  [KeepInHeadlessMode(false)]
    public partial class ParticleSystemComponent : SceneNodeComponent, IMaterialProvider, IBounded, IFastAccess
    {

        #region Methods

        /// <summary>
        /// The argument is evaluated first, so the pointer from ParticleSystemComponent_Construct
        /// is handed to the base constructor as the scene node to bind. Before that binding, the
        /// base's parameterless constructor runs this class's ConstructNative override, which sets
        /// self from its own ParticleSystemComponent_Construct call.
        /// </summary>
        public ParticleSystemComponent() : base(ParticleSystemComponent_Construct())
        {
        }
        #endregion Methods

        #region PInvoke methods

        /// <summary>
        /// "__Internal" imports bind to native symbols linked into the host program itself. Each
        /// import here takes the component's native object pointer as its first argument.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float ParticleSystemComponent_GetBirthRate(IntPtr self);
    
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_SetBirthRate(IntPtr self, float value);
    
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float ParticleSystemComponent_GetLifetime(IntPtr self);
    
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_SetLifetime(IntPtr self, float value);
    
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern float ParticleSystemComponent_GetTimeScale(IntPtr self);
    
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_SetTimeScale(IntPtr self, float value);
    
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern ParticleAnimationSchedule ParticleSystemComponent_GetAnimationSchedule(IntPtr self);
    
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_SetAnimationSchedule(IntPtr self, ParticleAnimationSchedule value);
    
        /// <summary>
        /// The native bool comes back as a single byte; without U1 the marshaller would read a
        /// four-byte BOOL.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool ParticleSystemComponent_GetHasParticlesAlive(IntPtr self);
    
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 ParticleSystemComponent_GetMaterialCount_private(IntPtr self);

        /// <summary>
        /// Takes a zero-based buffer index; GetMaterial_private treats a returned IntPtr.Zero as a
        /// buffer with no material.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ParticleSystemComponent_GetMaterial_private(IntPtr self, Int32 bufferIndex);

        /// <summary>
        /// The handle passed is the native handle of a managed Material, as SetNode passes
        /// drawn.Handle.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_SetMaterial_private(IntPtr self, Int32 bufferIndex, IntPtr handle);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_Warmup_private(IntPtr self, global::glitch.video.E_PIXEL_FORMAT colorPixelFormat, global::glitch.video.E_ANTIALIASING_SETTING aaSetting);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_OnPostUpdate_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ParticleSystemComponent_OnRender_private(IntPtr self);

        #endregion PInvoke methods

        #region Public methods

        public System.Collections.Generic.IEnumerable<Material> Materials
        {
            get
            {
                // The iterator body runs lazily, so the count is read once when enumeration
                // starts, not when the property is read. With a count of 3 it yields buffers 0, 1
                // and 2, each as a fresh wrapper or null.
                Int32 count = ParticleSystemComponent_GetMaterialCount_private(((INativeReference)this).Self);
                for (int i = 0; i < count; ++i)
                {
                    yield return GetMaterial_private(i);
                }
            }
        }

        /// <summary>
        /// Handlers are stored in the private _OnMaterialsChanged field; within this class only
        /// OverrideMaterial raises it, after the list is updated.
        /// </summary>
        public event EventHandler OnMaterialsChanged
        {
            add { _OnMaterialsChanged += value; }
            remove { _OnMaterialsChanged -= value; }
        }
        /// <summary>
        /// Replaces the material of the buffer chosen by ParticleAPI's current node. With
        /// keepOriginalParameters the new Args point at the listed material of the same name;
        /// otherwise they are the default parameters.
        /// </summary>
        public void OverrideMaterial(string name, Material material, bool keepOriginalParameters)
        {
            // The current list, which is still null before the first override, is handed to
            // ParticleAPI to pick the node to change.
            var node = ParticleAPI.instance.GetCurrentNode(materials);
            node.Name = name;
            node.Value = material;
            // GetParameters searches the list as it was before this override. So a material of
            // this name set by an earlier override is found, and a null list leaves Source unset.
            if (keepOriginalParameters)
                node.Args = GetParameters(materials, name);
            else
                node.Args = ParticleMaterialParameters.Default;
            // SetNode may create the list, so the field must take its return value or the new list
            // would be lost.
            materials = SetNode(materials, node);
            // Listeners get the new list through ParticleAPI.instance. The handlers added through
            // this component's OnMaterialsChanged are raised as well.
            ParticleAPI.instance._OnMaterialsChanged?.Invoke(materials);
            _OnMaterialsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The parameters of the listed material of that name; none when the list has no such one.
        /// </summary>
        private ParticleMaterialParameters GetParameters(System.Collections.Generic.List<Material> materials, string name)
        {
            // A fresh instance, not Default, so Source stays null when the list is null or has no
            // match.
            var parameters = new ParticleMaterialParameters();
            if (materials != null)
                parameters.Source = materials.Find(listed => listed != null && listed.Name == name);
            return parameters;
        }

        /// <summary>
        /// The node's buffer draws with an instance of its material, as the node's Args say; the
        /// list (the buffers' materials when there was none) holds it.
        /// </summary>
        private System.Collections.Generic.List<Material> SetNode(System.Collections.Generic.List<Material> materials, ParticleAPI.MaterialNode node)
        {
            // On the first override the list is seeded with the current native buffer materials
            // through the Materials iterator.
            if (materials == null)
                materials = new System.Collections.Generic.List<Material>(Materials);
            // Instantiate's flag is true exactly when GetParameters found a listed material of the
            // node's name.
            Material drawn = node.Value.Instantiate(node.Args.Source != null);
            // The native buffer is switched to the instance before the managed list records it.
            SetMaterial_private(node.Index, drawn.Handle);
            // Pads with nulls so the index is valid. With 2 entries and node.Index 4, three nulls
            // are added (indices 2 to 4) and index 4 is then overwritten.
            while (materials.Count <= node.Index)
                materials.Add(null);
            materials[node.Index] = drawn;
            return materials;
        }
        #endregion Public methods

        #region Lifecycle

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        public override void OnPostUpdate()
        {
            // Cleared first so that only a change reported during this frame's native update
            // triggers the transform refresh.
            _TransformChangedByPhysics = false;
            OnPostUpdate_private();
            // The flag is reset before UpdateAbsoluteTransform so the next frame starts clear.
            if (_TransformChangedByPhysics)
            {
                _TransformChangedByPhysics = false;
                UpdateAbsoluteTransform();
            }
        }

        public override void OnRender(RenderInfo renderInfo)
        {
            // renderInfo is not passed on; the native side draws with its own state.
            OnRender_private();
        }
        #endregion Lifecycle

        #region Properties

        /// <summary>
        /// Birth rate of particles (number of particles per second).
        /// </summary>
        public float BirthRate
        {
            // Write-only from managed code; the value goes straight to the native system.
            set
            {
                ParticleSystemComponent_SetBirthRate(((INativeReference)this).Self, value);
            }
        }

        /// <summary>
        /// Lifetime parameter of this particle system, all new particles take the value of this property as their lifetime.
        /// </summary>
        public float Lifetime
        {
            get
            {
                // Read from native on every get, with no managed copy.
                return ParticleSystemComponent_GetLifetime(((INativeReference)this).Self);
            }
            set
            {
                ParticleSystemComponent_SetLifetime(((INativeReference)this).Self, value);
            }
        }
        /// <summary>
        /// Animation schedule of this particle system
        /// </summary>
        public ParticleAnimationSchedule AnimationSchedule
        {
            set
            {
                // The enum value is passed by its underlying number, so it must match the native
                // numbering.
                ParticleSystemComponent_SetAnimationSchedule(((INativeReference)this).Self, value);
            }
        }
        /// <summary>
        /// Time scale which scales the speed of advancement in the animation of particle system
        /// </summary>
        public float TimeScale
        {
            set
            {
                ParticleSystemComponent_SetTimeScale(((INativeReference)this).Self, value);
            }
        }

        /// <summary>
        /// Returns whether particle system still has any living particle
        /// </summary>
        public bool HasParticlesAlive
        {
            get
            {
                // Reads the native state at call time, so the result can change from frame to
                // frame without any managed call.
                return ParticleSystemComponent_GetHasParticlesAlive(((INativeReference)this).Self);
            }
        }


        #endregion Properties

        #region Public methods

        protected override void ConstructNative()
        {
            // autoDestroy is false, so CloseHandle clears self but never calls
            // SceneNodeComponent_Destruct on this object. The render proxy is set up only after
            // self is stored, since it uses self.
            InitSelf(ParticleSystemComponent_Construct(), false);
            SetupRenderProxy_private();
        }

        /// <summary>
        /// The material of a buffer, wrapping the engine's; null when the buffer has none.
        /// </summary>
        protected Material GetMaterial_private(int bufferIndex)
        {
            // Each call wraps the handle in a new Material, so two calls for one buffer give
            // distinct wrapper objects.
            IntPtr handle = ParticleSystemComponent_GetMaterial_private(((INativeReference)this).Self, bufferIndex);
            return handle != IntPtr.Zero ? new Material(handle) : null;
        }

        protected void SetMaterial_private(int bufferIndex, IntPtr handle)
        {
            ParticleSystemComponent_SetMaterial_private(((INativeReference)this).Self, bufferIndex, handle);
        }

        protected void Warmup_private(global::glitch.video.E_PIXEL_FORMAT colorPixelFormat, global::glitch.video.E_ANTIALIASING_SETTING aaSetting)
        {
            // Passes the color pixel format and antialiasing setting through to the native warm-up
            // unchanged.
            ParticleSystemComponent_Warmup_private(((INativeReference)this).Self, colorPixelFormat, aaSetting);
        }

        protected void OnPostUpdate_private()
        {
            ParticleSystemComponent_OnPostUpdate_private(((INativeReference)this).Self);
        }

        protected void OnRender_private()
        {
            ParticleSystemComponent_OnRender_private(((INativeReference)this).Self);
        }

        #endregion Public methods

        #region Native data container

        #region Materials buffers
        /// <summary>
        /// The explicit EntryPoint binds to the same native symbol the constructor argument and
        /// ConstructNative both call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ParticleSystemComponent_Construct")]
        private static extern IntPtr ParticleSystemComponent_Construct();
        /// <summary>
        /// Null until the first OverrideMaterial; after that it holds the instanced materials by
        /// buffer index, with null where none was set.
        /// </summary>
        private System.Collections.Generic.List<Material> materials;
        /// <summary>
        /// Backs OnMaterialsChanged; handlers get this component as sender and EventArgs.Empty.
        /// </summary>
        private EventHandler _OnMaterialsChanged;
        #endregion Materials buffers

        /// <summary>
        /// Raised when physics moved the system's object during the frame's native update.
        /// </summary>
        private bool _TransformChangedByPhysics;

        #endregion Native data container
        #region IFastAccess implementation
        private static System.Collections.Generic.Dictionary<FastTokenKey, Int32> __FastAccessMap;
        void IFastAccess.SetFastValue(Int32 token, Int32 level, System.Object value)
        {
            if (level == 0)
            {
            }
            else if (level == 1)
            {
            }
            else if (level == 2)
            {
            }
            else if (level == 3)
            {
            }
            else if (level == 4)
            {
            }
            else if (level == 5)
            {
            }
            else
            {
            }
        }
        #endregion IFastAccess implementation

    }

    /// <summary>
    /// When a particle system's animation advances, by the engine's numbering.
    /// </summary>
    public enum ParticleAnimationSchedule
    {
    }
}
