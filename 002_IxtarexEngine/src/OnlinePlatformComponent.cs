#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;

#endregion

namespace Ixtarex.Engine
{
    [Component("Online Platform/Online Platform", false)]
    [KeepInHeadlessMode(true)]
    public partial class OnlinePlatformComponent : Component, IDisposable
    {
        string datacenter;
        string environmentSwitcher;
        Federation.Protocol defaultProtocol;
        Federation federation;
        [TemplateIgnore]
        [Browsable(true)]
        protected List<Federation> Federations;
        int defaultFedRequestTimeoutMS;
        /// <summary>
        /// Native handle of this component; IntPtr.Zero means no native object is held, and
        /// CloseHandle always returns it to that state.
        /// </summary>
        [TemplateIgnore]
        IntPtr self;
        bool autoDestroy;
        bool disposed;

        #region Native Part

        /// <summary>
        /// "__Internal" resolves these entry points inside the running process rather than from a
        /// separate library, and Cdecl must match how the native side declares them.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "OnlinePlatformComponent_Destruct", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern void OnlinePlatformComponent_Destruct(IntPtr self);

        /// <summary>
        /// These strings are marshaled as ANSI, the DllImport default on .NET Framework; eveConfig
        /// can arrive here as null.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "OnlinePlatformComponent_Init_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern void OnlinePlatformComponent_Init_private(string datacenter, string datacenterCountry,
                                                                string eveConfig);
        #endregion

        #region Exported


        [TemplateIgnore]
        public string Datacenter { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The setter is private, so only this class can change it.
        /// </summary>
        [Browsable(true)]
        public string EnvironmentSwitcher
        {
            get { return environmentSwitcher; }
            [MethodImpl(MethodImplOptions.NoInlining)] private set { }
        }

        [Browsable(true)]
        public Federation.Protocol DefaultProtocol
        {
            get { return defaultProtocol; }
            [MethodImpl(MethodImplOptions.NoInlining)] private set { }
        }

        [TemplateIgnore]
        [Browsable(true)]
        public Federation Federation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

		public int DefaultFedRequestTimeoutMS {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitializeNativeThreadSafe(string datacenter, string country, string eveConfig)
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Federation_DatacenterChanged(object sender, string datacenter)
        {
			
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeDatacenter(string datacenter)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDatacenter(string datacenter)
        {
        }

        [TemplateIgnore] 
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        protected event Action Disposing;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
        }

        /// <summary>
        /// Releases the native object at most once: the handle is zeroed after the destruct call,
        /// so a second call does nothing.
        /// </summary>
        void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                // A failing native destruct is logged rather than thrown, so teardown carries on.
                try
                {
                    OnlinePlatformComponent_Destruct(self);
                }
                catch (Exception e)
                {
                    Log.Exception(e);
                }

                // Cleared even when the destruct threw, so the same handle is never passed to
                // native code twice.
                self = IntPtr.Zero;
            }
        }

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


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Init_private(string datacenter, string datacenterCountry, string eveConfig)
        {
        }

    }
}
