/*
 * Wraps a native scene node user data object behind an IntPtr handle and declares native functions
 * for its layers, cull mode, usage type and PVS state. The internal constructor attaches an
 * existing native pointer through InitSelf, passing false for autoDestroy. The raw setter can
 * repoint the same wrapper at another native object without changing that flag. Layer removal,
 * clearing and copying, and the usage type and cull mode setters each pass the current handle
 * straight to their native function. They therefore act on whatever object self points at when
 * they are called.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Holds one native pointer and exposes layer, cull mode and usage settings over it. It has no
    /// public constructor, only the internal one that wraps a pointer.
    /// </summary>
    public class SceneNodeUserData : IDisposable, INativeReference
    {
        [TemplateIgnore(true)]
        private IntPtr self = IntPtr.Zero;
        /// <summary>
        /// Written only by InitSelf, since the raw setter changes self without touching this flag.
        /// </summary>
        private bool autoDestroy;
        private bool disposed;

        protected event Action Disposing;
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_Destruct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void SceneNodeUserData_Destruct(IntPtr self);
        
        /// <summary>
        /// Takes a scene node pointer and returns an IntPtr handle of the same kind that self
        /// holds.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_Construct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr SceneNodeUserData_Construct(IntPtr sceneNode);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_Get")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr SceneNodeUserData_Get(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_GetLayerCount")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int SceneNodeUserData_GetLayerCount(IntPtr self);

        /// <summary>
        /// Reads the layer at a position, whereas RemoveLayer below takes a layer value rather than
        /// a position.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_GetLayer")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int SceneNodeUserData_GetLayer(IntPtr self, int layerIndex);

        /// <summary>
        /// The U1 return reads the native one-byte bool result as a managed bool.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_AddLayer")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SceneNodeUserData_AddLayer(IntPtr self, int layer);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_RemoveLayer")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void SceneNodeUserData_RemoveLayer(IntPtr self, int layer);

        /// <summary>
        /// Takes a position and a new layer value, unlike AddLayer and RemoveLayer, which take only
        /// the value.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_SetLayer")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SceneNodeUserData_SetLayer(IntPtr self, int layerIndex, int layer);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_ClearLayers")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void SceneNodeUserData_ClearLayers(IntPtr self);

        /// <summary>
        /// Both arguments are native handles: this wrapper's self and another object's handle,
        /// passed on unchanged.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_CopyLayers")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void SceneNodeUserData_CopyLayers(IntPtr self, IntPtr handle);

        /// <summary>
        /// The enum crosses as its underlying integer value, so the managed and native enum
        /// definitions have to agree number for number.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_SetCullMode")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void SceneNodeUserData_SetCullMode(IntPtr self, SceneNodeCullMode value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_GetCullMode")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern SceneNodeCullMode SceneNodeUserData_GetCullMode(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_SetUsageType")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void SceneNodeUserData_SetUsageType(IntPtr self, SceneNodeUsageType value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_GetUsageType")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern SceneNodeUsageType SceneNodeUserData_GetUsageType(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SceneNodeUserData_HasPvs")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool SceneNodeUserData_HasPvs(IntPtr self);
        
        /// <summary>
        /// Wraps an existing native object and passes false for autoDestroy, unlike InitSelf's
        /// default of true. Only code in the same assembly can call it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal SceneNodeUserData(IntPtr self) { InitSelf(self, false); }
        
        
        #region Public properties
        
        public string RenderLayers { [MethodImpl(MethodImplOptions.NoInlining)]set { } }

        /// <summary>
        /// The native user data the wrapper stands for; setting it points the wrapper at another.
        /// </summary>
        [TemplateIgnore(true)]
        public IntPtr raw { [MethodImpl(MethodImplOptions.NoInlining)]set { self = value; } }

        #endregion // Properties

        #region Public methods

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            // Returns the current handle, including one set later through raw, or IntPtr.Zero if
            // none was ever set.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return self; }
        }
        
        /// <summary>
        /// Stores the handle and the flag together. Subclasses can call it, and with the default of
        /// true they attach objects that have autoDestroy set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(IntPtr sceneNode) { }

        /// <summary>
        /// Passes the layer value and the current handle straight through. If self is still
        /// IntPtr.Zero, the native function receives a null pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveLayer(int layer) { SceneNodeUserData_RemoveLayer(self, layer); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearLayers() { SceneNodeUserData_ClearLayers(self); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyLayers(IntPtr handle) { SceneNodeUserData_CopyLayers(self, handle); }

        /// <summary>
        /// Write-only, so the value goes to the native object at once and nothing is cached on the
        /// managed side.
        /// </summary>
        public SceneNodeUsageType UsageType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SceneNodeUserData_SetUsageType(self, value); }
        }

        /// <summary>
        /// Write-only like UsageType, so the mode is handed to the native object on each set.
        /// </summary>
        public SceneNodeCullMode CullMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SceneNodeUserData_SetCullMode(self, value); }
        }
        #endregion

    }
}
