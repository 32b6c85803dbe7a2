/*
 * Wraps a native mobile-device event dispatcher in a component that owns a native handle. OnCreate
 * records this component as the static instance used by native callbacks, passes the e-mail alert
 * callback to ConstructNative, and subscribes to application focus and user-music events.
 * OnDestroy undoes these steps and then disposes. Disposal raises Disposing before the handle is
 * closed and completes at most once.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Component used for handling mobile device events, like AppDidBecomeActive, AppWillEnterBackground etc.
    /// </summary>
    [KeepInHeadlessMode(false)]
    public partial class DeviceEventDispatcherComponent : Component, IDisposable, INativeReference
    {
        /// <summary>
        /// Most recently created component; the static OnShowEmailAlert callback resolves its
        /// pending alert through this field.
        /// </summary>
        private static DeviceEventDispatcherComponent instance;

        /// <summary>
        /// Native handle set by InitSelf; IntPtr.Zero means no handle is held or it has been
        /// closed.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self;


        protected event Action Disposing;


        private bool autoDestroy;
        private bool disposed;

        /// <summary>
        /// The application the component runs in, whose focus changes it follows.
        /// </summary>
        private GameApplication Application
        {
            get { return GameApplication.Instance; }
        }

        /// <summary>
        /// Called when the component is created.
        /// Performs all necessary initializations.
        /// </summary>
        override protected void OnCreate()
        {
            // A component created later replaces this one here, and OnDestroy clears the field
            // only while it still points to this component.
            instance = this;

            ConstructNative(OnShowEmailAlert);

            Application.AppFocusLost += GameApplication_AppFocusLost;
            Application.AppFocusGained += GameApplication_AppFocusGained;

            VoxManager.UserMusicStateChanged += VoxManager_UserMusicStateChanged;
        }

        //------------------------------------------------------------------
        /// <summary>
        /// Called when the component is destroyed.
        /// Performs all necessary uninitializations.
        /// </summary>
        override protected void OnDestroy()
        {
            // Cleared first, unless a newer component holds it, so native callbacks arriving during
            // or after disposal are ignored.
            if (instance == this)
                instance = null;

            Application.AppFocusLost -= GameApplication_AppFocusLost;
            Application.AppFocusGained -= GameApplication_AppFocusGained;

            VoxManager.UserMusicStateChanged -= VoxManager_UserMusicStateChanged;

            Dispose();
        }

        private void GameApplication_AppFocusGained()
        {

        }

        private void GameApplication_AppFocusLost()
        {

        }

        private void VoxManager_UserMusicStateChanged(bool isUserMusicPlaying)
        {

        }

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            get { return self; }
        }

        /// <summary>
        /// autoDestroy decides whether CloseHandle calls the native destructor or only forgets the
        /// pointer.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            disposed = false;
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        private void CloseHandle()
        {
            // Zeroing the pointer makes a second call a no-op, so the native destructor runs at
            // most once per handle.
            if (self != IntPtr.Zero)
            {
                if (autoDestroy)
                    DeviceEventDispatcherComponent_Destruct(self);

                self = IntPtr.Zero;
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// The explicit interface version logs any exception from disposal instead of throwing it.
        /// </summary>
        void IDisposable.Dispose()
        {
            try
            {
                Dispose();
            }
            catch (Exception e)
            {
                Log.Error("DeviceEventDispatcherComponent.Dispose exception: " + e.ToString());
            }
        }

        public void Dispose()
        {
            if (!disposed)
            {
                Dispose2(true);
                // disposed is set only after Dispose2 returns, so if Dispose2 throws, a later
                // Dispose tries again.
                disposed = true;
            }
        }

        protected virtual void Dispose2(bool disposing)
        {
#pragma warning disable
            // Dispose never reaches this line with disposed true; the check matters only for
            // direct calls from derived classes.
            if (this.disposed) return;
#pragma warning restore
            // Subscribers run before CloseHandle, while the native handle is still valid.
            if (this.Disposing != null)
                this.Disposing.Invoke();
            CloseHandle();
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DeviceEventDispatcherComponent_Destruct(IntPtr self);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr DeviceEventDispatcherComponent_Construct(DeviceEventDispatcherComponent.ShowTextAlertCallback showTextAlertCallback);

        /// <summary>
        /// Overridable hook called from OnCreate; the base does nothing, so no handle exists unless
        /// InitSelf is called.
        /// </summary>
        protected virtual void ConstructNative(DeviceEventDispatcherComponent.ShowTextAlertCallback showTextAlertCallback)
        {
        }
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DeviceEventDispatcherComponent_ShowEmailAlert_private(IntPtr self);

        /// <summary>
        /// Passes the current handle to native code; ShowEmailAlert creates its completion source
        /// before calling this, so the native reply has somewhere to land.
        /// </summary>
        protected void ShowEmailAlert_private()
        {
            DeviceEventDispatcherComponent_ShowEmailAlert_private(self);
        }
    }
}
