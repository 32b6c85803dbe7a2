/*
 * Wraps a native game view created for a window handle, calling its functions through P/Invoke
 * bound to the "__Internal" library name and passing the stored native pointer to each. The
 * constructor records whether this is the main view and whether it is an editor view.
 * ConstructNative then obtains the pointer and InitSelf stores it. Render places the managed
 * World.Render call between a native begin call and a native end call, and keeps the statistics it
 * returns. Dispose raises the Disposing event, then either destroys the native object or only
 * forgets the pointer, depending on autoDestroy.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    public class GameView : IDisposable, INativeReference
    {
        /// <summary>
        /// Frees the native object; it is reached only through CloseHandle, which skips a zero
        /// pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GameView_Destruct (IntPtr self);

        /// <summary>
        /// Returns a pointer to a new native view for hwnd; ConstructNative hands it to InitSelf.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr GameView_Construct (IntPtr hwnd);



        /// <summary>
        /// Both flags are marshalled as one byte (U1) instead of the default four-byte Win32 BOOL,
        /// so each crosses as a single byte.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GameView_BeginRender_private (IntPtr self, IntPtr world, IntPtr camera, [MarshalAs(UnmanagedType.U1)] bool drawDebug, [MarshalAs(UnmanagedType.U1)] bool drawEditorOnly);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GameView_EndRender_private (IntPtr self, IntPtr world, IntPtr camera);

        /// <summary>
        /// Writes its result through ret instead of returning it.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GameView_GetSize (IntPtr self, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void GameView_CaptureScreen_private (IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr GameView_GetViewId_private (IntPtr self);


        /// <summary>
        /// Fixed at construction; Render passes the negation of each flag to World.Render.
        /// </summary>
        bool mainView;
        bool editorView;

        bool postProcessEnabled;
        /// <summary>
        /// Filled by World.Render as an out argument on every drawn frame; when Render skips
        /// drawing, the previous frame's values remain.
        /// </summary>
        World.RenderStatsType renderStats;
        CameraComponent camera;

        [TemplateIgnore(true)]
        IntPtr self;
        Action onDisposing;
        /// <summary>
        /// Decides whether Dispose destroys the native object (true) or only clears the pointer
        /// (false); InitSelf overwrites it.
        /// </summary>
        bool autoDestroy = true;

        /// <summary>
        /// Set on the first Dispose2 call so that later calls do nothing.
        /// </summary>
        bool disposed;

        #region Public Methods

        /// <summary>
        /// The view flags are assigned before ConstructNative runs, so an override of that virtual
        /// method already sees them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameView(IntPtr hwnd, bool mainView, bool editorView) {
            this.mainView = mainView;
            this.editorView = editorView;

            ConstructNative(hwnd);
        }

        /// <summary>
        /// A view that is not the main view disposes its World; the main view leaves the World
        /// alive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GameView_Disposing() {
            if (!(this.mainView)) {
                this.World.Dispose();
            }
        }

        public World World {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool PostProcessEnabled {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public World.RenderStatsType RenderStats {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.renderStats; }
            private set {
            }
        }

        public CameraComponent Camera {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        /// <summary>
        /// Clearing the field makes Render skip drawing instead of passing a destroyed camera's
        /// pointer to native code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Camera_Destroying(Component obj) {
            this.camera = null;
        }

        /// <summary>
        /// Draws only when a camera is set: native begin, then World.Render for that camera, then
        /// native end, with the same world and camera pointers given to both native calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Render(bool drawDebug = true, bool drawEditorOnly = true) {
            if (this.camera != null) {
                this.BeginRender_private(this.World.Self, this.camera.Self, drawDebug, drawEditorOnly);

                // The flags are inverted: a main view (mainView true) that is not an editor view
                // (editorView false) makes World.Render receive false and true.
                this.World.Render(this.camera, !(this.mainView), !(this.editorView), drawDebug, out this.renderStats);

                this.EndRender_private(this.World.Self, this.camera.Self);
                return;
            }
        }

        /// <summary>
        /// Handlers are kept in one multicast delegate; removing a handler that was never added
        /// leaves it unchanged, and removing the last one leaves null.
        /// </summary>
        protected event Action Disposing {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add {
                this.onDisposing = (Action) Delegate.Combine(this.onDisposing, value);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove {
                this.onDisposing = (Action) Delegate.Remove(this.onDisposing, value);
            }
        }

        /// <summary>
        /// The native pointer is exposed only through INativeReference, not as a public member of
        /// GameView.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.self; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// If a pointer is already held and the autoDestroy argument is true, the old native object
        /// is destroyed before it is replaced; if the argument is false, the old object is dropped
        /// without being destroyed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
            if (this.self != IntPtr.Zero && autoDestroy) {
                this.CloseHandle();
            }

            this.self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// A zero pointer, such as one from a failed construction, is never passed to the native
        /// destructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CloseHandle() {
            if (this.self != IntPtr.Zero) {
                GameView_Destruct(this.self);
            }
        }

        #endregion

        #region IDisposable

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose() {
            this.Dispose();
        }

        /// <summary>
        /// SuppressFinalize runs after cleanup so the runtime does not finalize an already disposed
        /// view.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() {
            this.Dispose2(true/*disposing*/);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag is set first, so a Disposing handler that calls Dispose again returns
        /// at once; with disposing false, only the flag is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing) {
            if (!(this.disposed)) {
                this.disposed = true;

                if (disposing) {

                    {
                        // Copying the delegate to a local lets the null check and the call see the
                        // same handler list.
                        Action event_ = this.onDisposing;
                        if (event_ != null) {

                            event_.Invoke();
                        }
                    }
                    // Disposing handlers run before the native object is destroyed, so they can
                    // still use it.
                    if (this.autoDestroy) {
                        this.CloseHandle();
                    }
                    else {
                        // Without autoDestroy the native object belongs elsewhere, so only the
                        // reference is dropped.
                        this.self = IntPtr.Zero;
                    }
                }
            }
        }

        #endregion

        #region Construct

        /// <summary>
        /// Called from the constructor; InitSelf gets the default autoDestroy of true, so this view
        /// owns the object and later destroys it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(IntPtr hwnd) {
            this.InitSelf(GameView_Construct(hwnd));
        }

        #endregion

        #region BeginRender

        /// <summary>
        /// Each native wrapper passes self first, so it needs the live pointer set by
        /// ConstructNative.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void BeginRender_private(IntPtr world, IntPtr camera, [MarshalAs(UnmanagedType.U1)] bool drawDebug, [MarshalAs(UnmanagedType.U1)] bool drawEditorOnly) {
            GameView_BeginRender_private (this.self, world, camera, drawDebug, drawEditorOnly);
        }

        #endregion

        #region EndRender

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void EndRender_private(IntPtr world, IntPtr camera) {
            GameView_EndRender_private (this.self, world, camera);
        }

        #endregion

        #region CaptureScreen

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CaptureScreen_private() {
            GameView_CaptureScreen_private (this.self);
        }

        #endregion

        #region GetViewId

        protected IntPtr ViewId_private {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return GameView_GetViewId_private (this.self);
            }
        }

        #endregion

    }
}
