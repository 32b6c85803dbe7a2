/*
 * Sets up the online platform. OnCreate takes the datacenter, protocol and environment switcher
 * from the command line and starts InitializeAsync, whose task is kept as Initialization. That
 * setup ends in InitializeNativeThreadSafe, which records the datacenter and calls the native init
 * under a lock on the component. Later datacenter changes from the federation arrive through
 * Federation_DatacenterChanged. The component also holds a native handle given by InitSelf.
 * Dispose, reached from OnDestroy or IDisposable, raises Disposing, destroys the handle and
 * disposes the listed federations, at most once.
 */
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
        /// <summary>
        /// OnCreate sets this from the command line, and SetDatacenter sets it afterwards. When it
        /// is null, InitializeAsync asks the federation for a datacenter.
        /// </summary>
        string datacenter;
        string environmentSwitcher;
        Federation.Protocol defaultProtocol;
        Federation federation;
        [TemplateIgnore]
        [Browsable(true)]
        protected List<Federation> Federations;
        int defaultFedRequestTimeoutMS;
        [TemplateIgnore]
        IntPtr self;
        bool autoDestroy;
        /// <summary>
        /// Dispose sets this as its last step; once it is true, later Dispose calls return at once.
        /// </summary>
        bool disposed;

        /// <summary>
        /// Starts with no federation; a request times out after five minutes unless the template
        /// says otherwise.
        /// </summary>
        public OnlinePlatformComponent()
        {
            // The list starts empty rather than null, so the ForEach in Dispose2 also works when
            // no federation was ever added.
            Federations = new List<Federation>();
            defaultFedRequestTimeoutMS = 300000;
        }

        #region Native Part

        /// <summary>
        /// "__Internal" binds to native code linked into the process itself, using cdecl.
        /// CloseHandle is the only caller here.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "OnlinePlatformComponent_Destruct", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern void OnlinePlatformComponent_Destruct(IntPtr self);

        [DllImport("__Internal", EntryPoint = "OnlinePlatformComponent_Init_private", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        static extern void OnlinePlatformComponent_Init_private(string datacenter, string datacenterCountry,
                                                                string eveConfig);
        #endregion

        #region Exported


        [TemplateIgnore]
        public string Datacenter { [MethodImpl(MethodImplOptions.NoInlining)] get { return datacenter; } }

        [Browsable(true)]
        public string EnvironmentSwitcher
        {
            get { return environmentSwitcher; }
            // The setter is private, so only OnCreate (from the command line) and InitializeAsync
            // (from the loaded config) assign it within this class.
            [MethodImpl(MethodImplOptions.NoInlining)] private set { environmentSwitcher = value; }
        }

        [Browsable(true)]
        public Federation.Protocol DefaultProtocol
        {
            get { return defaultProtocol; }
            [MethodImpl(MethodImplOptions.NoInlining)] private set { defaultProtocol = value; }
        }

        [TemplateIgnore]
        [Browsable(true)]
        public Federation Federation
        {
            get { return federation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                federation = value;
            }
        }

		public int DefaultFedRequestTimeoutMS {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				defaultFedRequestTimeoutMS = value;
			}
		}

        /// <summary>
        /// The federation once it is initialized; what talks to the services waits on it.
        /// </summary>
        [TemplateIgnore]
        public System.Threading.Tasks.Task<Federation> Initialization { get; private set; }

        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			// The command line's settings stand before the template's.
			var args = GameApplication.Instance.Args;
			// An empty URL leaves the template's switcher in place, and an Unspecified protocol
			// leaves the template's protocol. The datacenter is always taken from the args, null
			// included.
			if (!string.IsNullOrEmpty(args.EnvironmentSwitcherUrl))
				EnvironmentSwitcher = args.EnvironmentSwitcherUrl;
			if (args.DefaultProtocol != Federation.Protocol.Unspecified)
				DefaultProtocol = args.DefaultProtocol;
			datacenter = args.DataCenter;
			// The static setting on the Federation type is set before InitializeAsync starts, so
			// it is already in place during the config load.
			Federation.EnvironmentSwitcherSetting = EnvironmentSwitcher;
			// retrieveDataCenter is true only when the command line gave no datacenter. The task
			// is stored rather than awaited, so OnCreate returns at once, and
			// CancellationToken.None means the setup cannot be cancelled.
			Initialization = InitializeAsync(args.ClientId, datacenter == null, System.Threading.CancellationToken.None);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitializeNativeThreadSafe(string datacenter, string country, string eveConfig)
        {
            // Locking on the component keeps concurrent callers from interleaving the datacenter
            // update with the native init.
            lock (this)
            {
                // The datacenter the native layer starts with is the component's.
                if (datacenter != null)
                    SetDatacenter(datacenter);
                Init_private(datacenter, country, eveConfig);
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Federation_DatacenterChanged(object sender, string datacenter)
        {
            // This keeps Datacenter in step with the federation after setup. InitializeAsync
            // subscribes it as its last step.
            SetDatacenter(datacenter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeDatacenter(string datacenter)
        {
            // This needs a federation: the field is set only when the loaded config lists at least
            // one.
            federation.ChangeDatacenter(datacenter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDatacenter(string datacenter)
        {
            this.datacenter = datacenter;
        }

        [TemplateIgnore] 
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }

        /// <summary>
        /// Dispose raises this before CloseHandle, so handlers run while the native object still
        /// exists.
        /// </summary>
        protected event Action Disposing;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                // A failing native destruct is logged rather than rethrown, and self is cleared
                // either way, so the destruct runs at most once for each pointer.
                try
                {
                    OnlinePlatformComponent_Destruct(self);
                }
                catch (Exception e)
                {
                    Log.Exception(e);
                }

                self = IntPtr.Zero;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Releases the native object and the federations, once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (disposed)
                return;
            // The order is: notify, release the native handle, dispose the federations, and only
            // then mark the component disposed.
            Disposing?.Invoke();
            CloseHandle();
            Dispose2(true);
            disposed = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            // A subclass that overrides Dispose2 has to call the base method, or the federations
            // in the list are not disposed.
            if (disposing)
                Federations.ForEach(f => f.Dispose());
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void Init_private(string datacenter, string datacenterCountry, string eveConfig)
        {
            OnlinePlatformComponent_Init_private(datacenter, datacenterCountry, eveConfig);
        }

    }
}
