using System;
using System.Collections.Generic;
using Ixtarex.Templates;
using Ixtarex.Engine.Math;
using System.Timers;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine {
	public partial class MorphemeSystemComponent : Component, IDisposable, INativeReference {

#if UNITY || GLWP || ANDROID || UNITY_ANDROID || UNITY_IPHONE
        [UnityEngine.SerializeField, TemplateIgnore(true)] IntPtr self;
#else
        [TemplateIgnore( true )]
        IntPtr self;
#endif

        protected event Action Disposing;
		private bool autoDestroy;
        private bool disposed = false;


        public delegate void BeginProfilingFunc([MarshalAs(UnmanagedType.LPStr)] string ScopeName);
        public delegate void EndProfilingFunc();
        public delegate void LogWarningFunc([MarshalAs(UnmanagedType.LPStr)] string warningMsg);

        public readonly object CreateMutex = new object();
        Dictionary<string, CharacterDef> networks = new Dictionary<string, CharacterDef>();
        List<List<MorphemeComponent>> morphemeComponents = new List<List<MorphemeComponent>>();
        bool shouldUpdate = false;

        public event EventHandler StartMorphemeUpdateEvent;

        private static BeginProfilingFunc BeginProfilingFuncDelegate = OnBeginProfilingFunc;
        private static EndProfilingFunc EndProfilingFuncDelegate = OnEndProfilingFunc;
        private static LogWarningFunc LogWarningFuncDelegate = OnLogWarningFunc;

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeSystemComponent_Destruct(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MorphemeSystemComponent_Construct();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeSystemComponent_SetNativeCallbacks(BeginProfilingFunc beginProfilingFunc, EndProfilingFunc endProfilingFunc, LogWarningFunc logWarningFunc);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeSystemComponent_SystemInit();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeSystemComponent_SystemQuit();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeSystemComponent_ThreadInit();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeSystemComponent_ThreadQuit();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeSystemComponent_Initialize_private(IntPtr self, IntPtr havokWorld, IntPtr heapAllocator);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeSystemComponent_DeInitialize_private(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeSystemComponent_ResetMem(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MorphemeSystemComponent_GetMorphemeThreadCount();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeSystemComponent_SetMorphemeThreadCount(int threadCount);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MorphemeSystemComponent_IsInitialized(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MorphemeSystemComponent_GetFormatedNetworkFilename(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeSystemComponent_PreSimulationPhysics(IntPtr self, float timestep);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeSystemComponent_PostSimulationPhysics(IntPtr self, float timestep);

        [MonoTouch.MonoPInvokeCallback( typeof( BeginProfilingFunc ) )]
        static void OnBeginProfilingFunc( string ScopeName)
        {
            EngineBindings.profilerBeginSample( ScopeName );
		}

        [MonoTouch.MonoPInvokeCallback( typeof( EndProfilingFunc ) )]
        static void OnEndProfilingFunc()
        {
            EngineBindings.profilerEndSample();
        }

        [MonoTouch.MonoPInvokeCallback( typeof( LogWarningFunc ) )]
        static void OnLogWarningFunc(string warningMsg)
        {
        }

        public MorphemeSystemComponent()
        {
        }

        public override void OnStart()
        {
            Engine.Instance().RegisterForPrePhysics(OnPhysicsUpdate);
            Engine.Instance().RegisterForPostUpdate(OnPostUpdate);
            Engine.Instance().RegisterForPostFrame(EnsureInitialization);
            Engine.Instance().RegisterForInit(Initialize);
            Engine.Instance().RegisterForQuit(DeInitialize);
        }

        public override void OnPostStart()
        {
            SystemInit();
        }

        public void EnsureInitialization()
        {
            if (!shouldUpdate)
            {
                shouldUpdate = true;
                if (StartMorphemeUpdateEvent != null)
                    Engine.Instance().ScheduleTask(StartMorphemeUpdateEvent, this, null);
            }
        }

        protected override void OnDestroy()
        {
            if (IsInitialized())
            {
                DeInitialize();
            }

            Engine.Instance().UnregisterForInit(Initialize);
            Engine.Instance().UnregisterForQuit(DeInitialize);
            Engine.Instance().UnregisterForPrePhysics(OnPhysicsUpdate);
            Engine.Instance().UnregisterForPostUpdate(OnPostUpdate);

            SystemQuit();
        }

        private void Initialize()
        {
            Initialize_private(HavokInterface.Instance().GetHavokWorldPointer(), MorphemeAllocator.Instance().GetCppPointer());

            //load network heavy functions here
            CreateAndRegisterCharacterDefs(owner);
        }

        private bool CreateAndRegisterCharacterDefs(Entity owner)
        {
            const string key = "AllNetworks";
            if (!networks.ContainsKey(key))
            {
                CharacterDef CharacterDefAllnetworks = new CharacterDef();
                if (!CharacterDefAllnetworks.Init(self))
                    return false;
                networks.Add(key, CharacterDefAllnetworks);
            }
            return true;
        }
        
        public void DeInitialize()
        {
            DeInitialize_private();
        }
        public void UnregisterMorpheme(MorphemeComponent morphemeComponent)
        {
            foreach (List<MorphemeComponent> lMorphemeComponents in morphemeComponents)
            {
                if (lMorphemeComponents.Contains(morphemeComponent))
                {
                    lMorphemeComponents.Remove(morphemeComponent);
                    if (lMorphemeComponents.Count == 0)
                    {
                        morphemeComponents.Remove(lMorphemeComponents);
                    }
                    break;
                }
            }
        }
        public void ReleaseCharacterNetwork(CharacterDef characterDef)
        {
        }

        private void CleanupUnusedNetworksAndAnimations()
        {
        }

        public override void OnPhysicsUpdate()
        {
            PreSimulationPhysics(FrameTime.Instance().TimeDelta);
        }

        public override void OnPostUpdate()
        {
            PostSimulationPhysics(FrameTime.Instance().TimeDelta);
        }

#region INativeReference
		/// <summary>
		/// Gets the A handle to the native object.
		/// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { get { return self; } }

		/// <summary>
		/// Initializes the handle to the native object.
		/// </summary>
		/// <param name="_self">Self - Handle to native object.</param>
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
#if UNITY || GLWP || ANDROID || UNITY_ANDROID || UNITY_IPHONE
            this.self = _self;
#else
            this.self = _self;
#endif

            this.autoDestroy = autoDestroy;
		}

		/// <summary>
		/// Closes the handle to the native object.
		/// </summary>
		private void CloseHandle()
		{
		}

		/// <summary>
		/// Deconstructs the object.  Free managed and unmanaged resources.
		/// </summary>
		void IDisposable.Dispose( )
		{
			Dispose( );
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Deconstructs the object.  Free managed and unmanaged resources.
		/// </summary>
		public void Dispose( )
		{
			Dispose2( !disposed );
			disposed = true;
		}

        /// <summary>
        /// Deconstructs the object.  Free managed and unmanaged resources.
        /// </summary>
		/// <param name="disposing">Disposing.</param>
        protected virtual void Dispose2(bool disposing)
        {
            this.CloseHandle();
            if (disposing && autoDestroy)
            {
                MorphemeSystemComponent_Destruct(self);
            }
        }

        /// <summary>
        /// Constructs the native object.
        /// </summary>
        protected virtual void ConstructNative()
        {
            self = MorphemeSystemComponent_Construct();
        }

        public static void SetNativeCallbacks(BeginProfilingFunc beginProfilingFunc, EndProfilingFunc endProfilingFunc, LogWarningFunc logWarningFunc)
        {
            MorphemeSystemComponent_SetNativeCallbacks( beginProfilingFunc, endProfilingFunc, logWarningFunc);
        }

        public static void SystemInit()
        {
            MorphemeSystemComponent_SystemInit();
        }

        public static void SystemQuit()
        {
            MorphemeSystemComponent_SystemQuit();
        }

        public static void ThreadInit()
        {
            MorphemeSystemComponent_ThreadInit();
        }

        public static void ThreadQuit()
        {
            MorphemeSystemComponent_ThreadQuit();
        }

        protected void Initialize_private(IntPtr havokWorld, IntPtr heapAllocator)
        {
            MorphemeSystemComponent_Initialize_private(self, havokWorld, heapAllocator);
        }

        protected void DeInitialize_private()
        {
            MorphemeSystemComponent_DeInitialize_private(self);
        }

        public void ResetMem()
        {
            MorphemeSystemComponent_ResetMem(self);
        }

        public static int MorphemeThreadCount { set { MorphemeSystemComponent_SetMorphemeThreadCount(value); } }

        public void PreSimulationPhysics(float timestep)
        {
            MorphemeSystemComponent_PreSimulationPhysics(self, timestep);
        }

        public void PostSimulationPhysics(float timestep)
        {
            MorphemeSystemComponent_PostSimulationPhysics(self, timestep);
        }

#endregion
    }
}
