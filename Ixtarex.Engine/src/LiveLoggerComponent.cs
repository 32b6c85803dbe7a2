/*
 * A component that owns a native logger object reached through P/Invoke into "__Internal".
 * OnCreate builds the native object and subscribes to the application's resume event. Each resume
 * is forwarded to the native side. OnDestroy unsubscribes and then disposes, which runs the
 * Disposing handlers and destroys the native object when this instance owns it. A disposed flag
 * makes later Dispose calls return at once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(false)]
    public class LiveLoggerComponent : global::Ixtarex.Engine.Component, IDisposable, INativeReference, IFastAccess
    {
        /// <summary>
        /// The native object pointer. Zero means none has been built yet, or it has already been
        /// closed.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self;

        private Action disposing;
        /// <summary>
        /// Set by InitSelf, true by default. When false, CloseHandle clears the pointer but leaves
        /// the native destructor uncalled.
        /// </summary>
        private bool autoDestroy;
        private bool disposed;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LiveLoggerComponent_Destruct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LiveLoggerComponent_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LiveLoggerComponent_Construct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr LiveLoggerComponent_Construct();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LiveLoggerComponent_OnResume_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LiveLoggerComponent_OnResume_private(IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LiveLoggerComponent()
        {
        }

        /// <summary>
        /// The native logger starts with the component and is told each time the app resumes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            ConstructNative();
            // Undone in OnDestroy. Otherwise the application singleton would keep a delegate to
            // this component and go on calling it after destruction.
            GameApplication.Instance.AppResumed += Instance_AppResumed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            // The handler is removed before Dispose, so no resume can reach the native side
            // between the close and the unsubscribe.
            GameApplication.Instance.AppResumed -= Instance_AppResumed;
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Instance_AppResumed()
        {
            OnResume_private();
        }

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return self; }
        }

        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                disposing += value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                disposing -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // A zero pointer returns early, so a second call does nothing, and so does a call
            // before ConstructNative.
            if (self == IntPtr.Zero)
                return;
            // The Disposing handlers run while the native pointer is still valid, before the
            // destructor call.
            disposing?.Invoke();
            if (autoDestroy)
                LiveLoggerComponent_Destruct(self);
            self = IntPtr.Zero;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // The flag is set only after CloseHandle and Dispose2 return. If either throws, a
            // later Dispose tries again.
            if (disposed)
                return;
            CloseHandle();
            // A hook for subclasses that, behind the disposed guard, runs at most once per
            // successful Dispose.
            Dispose2(true);
            disposed = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
        }

        /// <summary>
        /// Virtual, so a subclass can build the native side another way. The default takes
        /// ownership, with autoDestroy true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
            InitSelf(LiveLoggerComponent_Construct());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnResume_private()
        {
            // Passes self as it stands. Before OnCreate or after Dispose, that is zero.
            LiveLoggerComponent_OnResume_private(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
