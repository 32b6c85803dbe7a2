/*
 * Each NativeWorldObject owns one native object whose handle is kept in self. The constructor
 * calls ConstructNative, which stores the handle from NativeWorldObject_Construct through InitSelf
 * and subscribes CloseHandle to Disposing. Every setter, SetObject and Update pass that handle
 * straight to the native function, and Scale is the only value read back. Dispose runs the
 * Disposing handlers once, which destroy the native object and zero the handle, then calls the
 * Dispose2 hook.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Wraps one native world object through the handle in self. The game object it acts on is
    /// attached as a raw pointer through SetObject.
    /// </summary>
    public class NativeWorldObject : IDisposable, INativeReference
    {
        // ---------------------------------- native handle interops -------------------------------------
        #region native handle interops
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeWorldObject_SetObject")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldObject_SetObject(IntPtr self, IntPtr gameObject);
        /// <summary>
        /// The Scale property is built on this setter and getter pair, so scale is stored only on
        /// the native side.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeWorldObject_SetScale")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldObject_SetScale(IntPtr self, float value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeWorldObject_GetScale")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern float NativeWorldObject_GetScale(IntPtr self);
        /// <summary>
        /// Construct returns the handle that every other call, including Destruct, expects as self.
        /// The disposed flag records whether that handle has already been released.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeWorldObject_Construct")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern IntPtr NativeWorldObject_Construct();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeWorldObject_Destruct")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldObject_Destruct(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeWorldObject_SetAnimationIndex")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldObject_SetAnimationIndex(IntPtr self, int value);
        /// <summary>
        /// These three bool setters marshal their value as a single byte (U1) to match the native
        /// parameter size.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeWorldObject_SetPlaying")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldObject_SetPlaying(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeWorldObject_SetNeedLoadGeometry")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldObject_SetNeedLoadGeometry(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeWorldObject_SetInPlay")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldObject_SetInPlay(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeWorldObject_SetId")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldObject_SetId(IntPtr self, int value);
        /// <summary>
        /// One frame of the object shown: its animation moves on while it plays and is in play.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeWorldObject_Update")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeWorldObject_Update(IntPtr self);

        #endregion
        /// <summary>
        /// Zero means no native object is attached; CloseHandle sets it back to zero after
        /// destroying one.
        /// </summary>
        [TemplateIgnore(true)] private IntPtr self;
        /// <summary>
        /// Exposed only through INativeReference, so other wrappers can pass this object's handle
        /// into native calls without it becoming public.
        /// </summary>
        [TemplateIgnore(true)] IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get { return self; }
        }
        /// <summary>
        /// ConstructNative adds CloseHandle here, so invoking these handlers is what destroys the
        /// native object.
        /// </summary>
        private Action onDisposing;
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]add
            {
                onDisposing += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]remove
            {
                onDisposing -= value;
            }
        }
        /// <summary>
        /// When false, Dispose skips the Disposing handlers, so the native object is not destroyed
        /// and is left to whoever owns it.
        /// </summary>
        private bool autoDestroy;
        /// <summary>
        /// Makes Dispose run at most once; a second call returns without doing anything.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Overwrites self without releasing any handle already stored, and defaults autoDestroy to
        /// true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] protected void InitSelf(IntPtr _self, bool autoDestroy = true) { self = _self; this.autoDestroy = autoDestroy; }
        /// <summary>
        /// The zero check, together with zeroing self afterwards, means a handle is passed to
        /// Destruct at most once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private  void CloseHandle() { if (self != IntPtr.Zero) { NativeWorldObject_Destruct(self); self = IntPtr.Zero; } }
        [MethodImpl(MethodImplOptions.NoInlining)] void IDisposable.Dispose() { Dispose(); }
        /// <summary>
        /// Order matters: the handlers run first, so with autoDestroy true the native object is
        /// already gone and self is zero when Dispose2(true) runs; disposed is set only afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public  void Dispose() { if (!disposed) { if (autoDestroy && onDisposing != null) onDisposing(); Dispose2(true); disposed = true; } }
        /// <summary>
        /// Empty hook for subclasses; it runs on the first Dispose whatever autoDestroy is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] protected virtual void Dispose2(bool disposing) { }
        /// <summary>
        /// Creates an object only when no handle is stored yet, and subscribes CloseHandle only in
        /// that case, so a handle set beforehand is never destroyed by Dispose.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] protected virtual void ConstructNative() { if (self == IntPtr.Zero) { InitSelf(NativeWorldObject_Construct()); Disposing += CloseHandle; } }
        /// <summary>
        /// gameObject is a raw native pointer, not a managed reference, so nothing on the managed
        /// side keeps its target alive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public  void SetObject(IntPtr gameObject) { NativeWorldObject_SetObject(self, gameObject); }
        /// <summary>
        /// Does nothing here; rendering data is neither read nor passed on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public  void Render(RenderNativeData data) { }
        /// <summary>
        /// The getter asks the native side each time, so it returns whatever the native object
        /// currently holds.
        /// </summary>
        public float Scale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get { return NativeWorldObject_GetScale(self); }
            [MethodImpl(MethodImplOptions.NoInlining)]set { NativeWorldObject_SetScale(self, value); }
        }
        /// <summary>
        /// The kind of native object this is, as the engine indexes them.
        /// </summary>
        public enum IndexType
        {
            /// <summary>
            /// The only member, so the enum has a single value.
            /// </summary>
            WORLD_OBJECT
        }
        /// <summary>
        /// These properties are write-only: each set goes straight to native code and nothing is
        /// cached, so managed code cannot read the values back.
        /// </summary>
        public int AnimationIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]set { NativeWorldObject_SetAnimationIndex(self, value); }
        }
        public bool IsPlaying
        {
            [MethodImpl(MethodImplOptions.NoInlining)]set { NativeWorldObject_SetPlaying(self, value); }
        }
        public bool NeedLoadGeometry
        {
            [MethodImpl(MethodImplOptions.NoInlining)]set { NativeWorldObject_SetNeedLoadGeometry(self, value); }
        }
        public bool IsInPlay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]set { NativeWorldObject_SetInPlay(self, value); }
        }
        public int Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]set { NativeWorldObject_SetId(self, value); }
        }
        /// <summary>
        /// One native call per Update; call it once for each frame the object should advance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public  void Update() { NativeWorldObject_Update(self); }
        /// <summary>
        /// ConstructNative is virtual and called here, so a subclass override runs before that
        /// subclass's own constructor body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public NativeWorldObject() { ConstructNative(); }
    }
}
