/*
 * Wraps a native video player object that lives in code linked into the process itself, reached
 * through P/Invoke with the "__Internal" library name. The constructor creates the native object
 * and keeps its pointer in self, and most public methods pass self and their arguments straight to
 * the matching native entry point. Dispose runs the Disposing handlers once, and those include
 * CloseHandle, which destroys the native object and zeroes self. The display size lives in two
 * fields, so setting either dimension sends both of them again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    public class NativeVideo : IDisposable, INativeReference
    {
        // ---------------------------------- native handle interops -------------------------------------
        #region native handle interops

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeVideo_Load")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeVideo_Load(IntPtr self, String path);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeVideo_SetDisplaySize")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeVideo_SetDisplaySize(IntPtr self, int width, int height);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeVideo_Seek")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeVideo_Seek(IntPtr self, float time);
        /// <summary>
        /// The native side returns a one-byte bool, so U1 marshalling is needed; the default would
        /// read a four-byte value.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeVideo_HasNextEvent")]         [MethodImpl(MethodImplOptions.NoInlining)] [return: MarshalAs(UnmanagedType.U1)] private static extern  bool NativeVideo_HasNextEvent(IntPtr self);
        /// <summary>
        /// No buffer size is passed, so the caller's buffer must already be large enough for
        /// whatever the native side writes.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeVideo_GetNextEvent")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeVideo_GetNextEvent(IntPtr self, IntPtr data);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeVideo_Pause")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeVideo_Pause(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeVideo_Resume")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeVideo_Resume(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeVideo_Construct")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern IntPtr NativeVideo_Construct();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NativeVideo_Destruct")]         [MethodImpl(MethodImplOptions.NoInlining)] private static extern void NativeVideo_Destruct(IntPtr self);
        #endregion
        /// <summary>
        /// The native object's pointer is zero before construction and after CloseHandle, and
        /// native calls receive it unchecked.
        /// </summary>
        [TemplateIgnore(true)] private IntPtr self;
        [TemplateIgnore(true)] IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]get { return self; }
        }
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
        /// When false, Dispose skips the Disposing handlers, so CloseHandle never runs and the
        /// native object outlives this wrapper.
        /// </summary>
        private bool autoDestroy;
        /// <summary>
        /// Makes a second Dispose a no-op.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Lets a derived type adopt a pointer it got elsewhere; passing autoDestroy false keeps
        /// Dispose from destroying it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] protected void InitSelf(IntPtr _self, bool autoDestroy = true) { self = _self; this.autoDestroy = autoDestroy; }
        /// <summary>
        /// Zeroing self after Destruct makes a repeat call do nothing instead of destroying the
        /// same object twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private  void CloseHandle() { if (self != IntPtr.Zero) { NativeVideo_Destruct(self); self = IntPtr.Zero; } }
        [MethodImpl(MethodImplOptions.NoInlining)] void IDisposable.Dispose() { Dispose(); }
        /// <summary>
        /// The handlers run before Dispose2, so with autoDestroy true an override of Dispose2
        /// already sees self as zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public  void Dispose() { if (!disposed) { if (autoDestroy && onDisposing != null) onDisposing(); Dispose2(true); disposed = true; } }
        [MethodImpl(MethodImplOptions.NoInlining)] protected virtual void Dispose2(bool disposing) { }
        /// <summary>
        /// This is called from the constructor, so a derived override runs before the derived
        /// constructor body. The zero check means a pointer set earlier through InitSelf is kept
        /// and CloseHandle is not subscribed for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] protected virtual void ConstructNative() { if (self == IntPtr.Zero) { InitSelf(NativeVideo_Construct()); Disposing += CloseHandle; } }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void Load(String path) { NativeVideo_Load(self, path); }
        /// <summary>
        /// Loads the video at that path into the player (Load).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public  void LoadVideo(String path) { Load(path); }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void SetDisplaySize(int width, int height) { NativeVideo_SetDisplaySize(self, width, height); }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void Seek(float time) { NativeVideo_Seek(self, time); }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void Render(RenderNativeData data) { }
        /// <summary>
        /// Whether the player has an event of the video (started, stopped, failed) to hand over.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public  bool HasNextEvent() { return NativeVideo_HasNextEvent(self); }
        /// <summary>
        /// HasNextEvent tells whether an event is waiting to be copied into data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public  void GetNextEvent(IntPtr data) { NativeVideo_GetNextEvent(self, data); }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void Pause() { NativeVideo_Pause(self); }
        [MethodImpl(MethodImplOptions.NoInlining)] public  void Resume() { NativeVideo_Resume(self); }
        [MethodImpl(MethodImplOptions.NoInlining)] public NativeVideo() { ConstructNative(); }

        /// <summary>
        /// Both start at 0, and the properties are set-only, so these fields are the only record of
        /// the size.
        /// </summary>
        private int targetWidth;
        private int targetHeight;
        /// <summary>
        /// The size the video is shown at, in device pixels; each change goes to the player
        /// (SetDisplaySize). The player has one display size, so a target scale, given in pixels
        /// too, sets the same.
        /// </summary>
        public int TargetWidth { [MethodImpl(MethodImplOptions.NoInlining)] set { targetWidth = value; SetDisplaySize(targetWidth, targetHeight); } }
        /// <summary>
        /// Setting TargetWidth = 1280 first sends (1280, 0); a later TargetHeight = 720 then sends
        /// (1280, 720).
        /// </summary>
        public int TargetHeight { [MethodImpl(MethodImplOptions.NoInlining)] set { targetHeight = value; SetDisplaySize(targetWidth, targetHeight); } }
        public int TargetScaleX { [MethodImpl(MethodImplOptions.NoInlining)] set { TargetWidth = value; } }
        public int TargetScaleY { [MethodImpl(MethodImplOptions.NoInlining)] set { TargetHeight = value; } }
    }
}
