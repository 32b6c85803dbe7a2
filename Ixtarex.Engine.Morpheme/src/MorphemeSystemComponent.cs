using System;
using System.Collections.Generic;
using Ixtarex.Templates;
using static Ixtarex.Engine.Math;
using System.Timers;
using System.Runtime.InteropServices;
// The entity a component is part of is its game object (Component.Entity).
using Entity = Ixtarex.Engine.GameObject;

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
            Profiler.PushEvent( ScopeName );
		}

        [MonoTouch.MonoPInvokeCallback( typeof( EndProfilingFunc ) )]
        static void OnEndProfilingFunc()
        {
            Profiler.PopEvent();
        }

        [MonoTouch.MonoPInvokeCallback( typeof( LogWarningFunc ) )]
        static void OnLogWarningFunc(string warningMsg)
        {
        }

        public MorphemeSystemComponent()
        {
        }

        /// <summary>
        /// The native system is made with the component.
        /// </summary>
        protected override void OnCreate()
        {
            ConstructNative();
        }

        /// <summary>
        /// The system initialises with the world's physics and loads the character networks; the
        /// world's physics and post updates step it.
        /// </summary>
        public override void OnStart()
        {
            Initialize();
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
                    StartMorphemeUpdateEvent(this, EventArgs.Empty);
            }
        }

        protected override void OnDestroy()
        {
            if (IsInitialized())
            {
                DeInitialize();
            }

            SystemQuit();
        }

        private void Initialize()
        {
            // The characters' physics live in the world's physics, when it has one.
            var physics = World.Physics;
            Initialize_private(physics != null ? physics.GetWorld() : IntPtr.Zero, physics != null ? physics.GetHeapAllocator() : IntPtr.Zero);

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

        /// <summary>
        /// The definition of every character network, once the system is initialised.
        /// </summary>
        public CharacterDef CharacterDef
        {
            get
            {
                CharacterDef characterDef;
                networks.TryGetValue("AllNetworks", out characterDef);
                return characterDef;
            }
        }

        public bool IsInitialized()
        {
            return MorphemeSystemComponent_IsInitialized(self);
        }

        /// <summary>
        /// The system updates the registered characters, in groups.
        /// </summary>
        public void RegisterMorpheme(MorphemeComponent morphemeComponent)
        {
            if (morphemeComponents.Count == 0)
                morphemeComponents.Add(new List<MorphemeComponent>());
            morphemeComponents[0].Add(morphemeComponent);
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
            PreSimulationPhysics(World.PhysicsDeltaTime.Seconds);
        }

        public override void OnPostUpdate()
        {
            PostSimulationPhysics(World.DeltaTime.Seconds);
            EnsureInitialization();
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
