using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using glitch.data;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The base type is written with global:: so that another type named Component in scope cannot
    /// shadow it.
    /// </summary>
    [KeepInHeadlessMode(false)]
    public class LiveLoggerComponent : global::Ixtarex.Engine.Component, IDisposable, INativeReference, IFastAccess
    {
        [TemplateIgnore(true)]
        private IntPtr self;

        private Action disposing;
        private bool autoDestroy;
        private bool disposed;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LiveLoggerComponent_Destruct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LiveLoggerComponent_Destruct(IntPtr self);

        /// <summary>
        /// Creates the native logger. The returned pointer is what OnResume_private and Destruct
        /// later take as self.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LiveLoggerComponent_Construct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr LiveLoggerComponent_Construct();

        /// <summary>
        /// Needs a live native pointer, so it is only meaningful after construction and before
        /// Destruct.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LiveLoggerComponent_OnResume_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LiveLoggerComponent_OnResume_private(IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LiveLoggerComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Instance_AppResumed()
        {
        }

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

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
        /// autoDestroy is true when the caller omits it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
        }

        /// <summary>
        /// A using block or any IDisposable reference calls this explicit implementation. Direct
        /// calls reach the public Dispose.
        /// </summary>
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
        /// Virtual, so a derived type can create its native object differently.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnResume_private()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
