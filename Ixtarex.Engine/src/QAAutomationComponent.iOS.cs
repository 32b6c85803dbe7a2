/*
 * Links the game to a native QA automation bridge on iOS and answers its information requests.
 * Each instance takes a fresh id from a static counter and stays in a static id map until its
 * Disposing handlers run. On iOS, OnStart builds the native object with that id and three static
 * callbacks. When native code calls back, the static methods find the instance by id, and
 * AskForInformation dispatches by method name to a Get or Populate method. That method builds a
 * ScriptResult and sends its text back through SetMethodInfoData. OnUpdate drives the native side,
 * and the other public methods forward download, shop, timing and log events to it.
 */
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using MonoTouch;
using Application = Ixtarex.Engine.GameApplication;
namespace Ixtarex.Engine
{
    [Component("QA Automation", destroyOnReset: true)]
    public partial class QAAutomationComponent : Component, IDisposable, INativeReference, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Every native entry point takes self, the pointer returned by
        /// QAAutomationComponent_Construct, as its first argument.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
	    private static extern void QAAutomationComponent_UpdateQAAutomation_private(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void QAAutomationComponent_StartManager_private(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void QAAutomationComponent_SetMethodInfoData(IntPtr self, string jsonData);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void QAAutomationComponent_OnShopUpdated(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void QAAutomationComponent_SetFirstLoadTime(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void QAAutomationComponent_DownloadStarted(IntPtr self, string dlcName, Int32 sizeType ,Int32 dlcType);
		/// <summary>
		/// U1 sends the success flag as one byte, which matches a one-byte native bool rather than
		/// the default four-byte BOOL.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void QAAutomationComponent_DownloadEnded(IntPtr self, string dlcName, [MarshalAs(UnmanagedType.U1)] bool success);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void QAAutomationComponent_DownloadsPaused(IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void QAAutomationComponent_DownloadsResumed(IntPtr self);
        
        
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void QAAutomationComponent_EnterSection(IntPtr self, string location);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void QAAutomationComponent_ExitSection(IntPtr self, string location);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void QAAutomationComponent_AddLogMsg(IntPtr self, string msg);
		/// <summary>
		/// The path goes out as a narrow-character string buffer. The one-byte native bool result
		/// is read back through the U1 return marshaling.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool QAAutomationComponent_addObjectAtPath_Marshal(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder path, IntPtr item);
        

        //info
        public delegate void OnAskForInformation(int instance, string methodName);
        /// <summary>
        /// Native code invokes callbacks with these signatures. Each carries the instance id handed
        /// to QAAutomationComponent_Construct, so the static handler can find the component.
        /// </summary>
        public delegate bool OnGetHierarchy(int instance, string sceneName, string path, string extraPropertiesJson, int maxDepth, string filtersJson);
        public delegate bool OnRenderForScreenshot(int instance);

        /// <summary>
        /// This is reached from native code, so it is static and marked with MonoPInvokeCallback,
        /// as ahead-of-time iOS builds require for calls from native into managed code.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnAskForInformation))]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AskForInformationStatic(int instance, string methodName)
        {
            // The indexer throws KeyNotFoundException for an id that is not in the map, such as
            // one already removed on disposal.
            instancesIdMap[instance].AskForInformation(methodName);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AskForInformation(string methodName)
        {
            // Names not listed here are ignored, and no reply is sent for them.
            switch (methodName)
            {
                case "GetGeneralInfo": GetGeneralInfo(); break;
                case "GetIsInitialized": GetIsInitialized(); break;
                case "GetOnlineData": GetOnlineData(); break;
                case "GetDeviceIDs": GetDeviceIDs(); break;
                case "GetSNSInfo": GetSNSInfo(); break;
                case "GetSceneNames": GetSceneNames(); break;
                case "PopulateNotificationList": PopulateNotificationList(); break;
                case "PopulateActiveEventsList": PopulateActiveEventsList(); break;
            }
        }
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr QAAutomationComponent_Construct(Int32 instance, OnAskForInformation askForInfoCallBack, OnGetHierarchy getHierarchyCallback, OnRenderForScreenshot renderForScreenshotCallback);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void QAAutomationComponent_Destruct(IntPtr self);


        /// <summary>
        /// This is the component's key in instancesIdMap, and the id the native side passes back in
        /// its callbacks.
        /// </summary>
        private int instanceId;

        /// <summary>
        /// The counter starts at 1 and grows by one per construction, so the first component gets
        /// id 1 and the second id 2. Ids are not reused while the process runs.
        /// </summary>
        private static int nextInstanceId = 1;

        /// <summary>
        /// All instances share this map, which lets static callbacks reach a component when they
        /// receive only its id.
        /// </summary>
        private static Dictionary<int, QAAutomationComponent> instancesIdMap =
            new Dictionary<int, QAAutomationComponent>();

        /// <summary>
        /// Keeping the delegates in static fields keeps them referenced, so they are not collected
        /// while native code may still call them.
        /// </summary>
        private static OnAskForInformation OnAskForInformationDelegate = AskForInformationStatic;
        private static OnGetHierarchy OnGetHierarchyDelegate = GetHierarchyStatic;
        private static OnRenderForScreenshot OnRenderForScreenshotDelegate = RenderForScreenshotStatic;

        /// <summary>
        /// The hierarchy asked for is sent back as a result, through SetMethodInfoData. An
        /// unregistered id answers false.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnGetHierarchy))]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool GetHierarchyStatic(int instance, string sceneName, string path, string extraPropertiesJson, int maxDepth, string filtersJson)
        {
            QAAutomationComponent qa;
            if (!instancesIdMap.TryGetValue(instance, out qa))
                return false;
            // The reply is named GetHierarchy and carries the requested scene and path. It is sent
            // before true is returned to the native caller.
            ScriptResult result = new ScriptResult("GetHierarchy", true);
            result.Set("scene", sceneName);
            result.Set("path", path);
            qa.RegisterCallback(result);
            return true;
        }

        /// <summary>
        /// Without a screen (the null driver) there is nothing to draw for a screenshot: the
        /// request fails, as it does for an unregistered id.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnRenderForScreenshot))]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool RenderForScreenshotStatic(int instance)
        {
            // The null-driver check runs first, so without a screen the id map is not consulted.
            return !GameApplication.Instance.IsNullDriver && instancesIdMap.ContainsKey(instance);
        }

        /// <summary>
        /// Sends a result back to the native QA bridge.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterCallback(ScriptResult result)
        {
            // All Get and Populate replies funnel through here, with the result's ToString text
            // passed on as jsonData.
            SetMethodInfoData(result.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateQAAutomation_private()
        {
            // This runs on every OnUpdate, including off iOS or before OnStart, when self is still
            // IntPtr.Zero.
            QAAutomationComponent_UpdateQAAutomation_private(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		protected void StartManager_private()
        {
            QAAutomationComponent_StartManager_private(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMethodInfoData(string jsonData)
        {
            QAAutomationComponent_SetMethodInfoData(self, jsonData);
        }

        // custom menu
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnShopUpdated()
        {
            QAAutomationComponent_OnShopUpdated(self);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFirstLoadTime()
        {
            QAAutomationComponent_SetFirstLoadTime(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownloadStarted(string dlcName, Int32 sizeType ,Int32 dlcType)
        {
            QAAutomationComponent_DownloadStarted(self, dlcName, sizeType, dlcType);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownloadEnded(string dlcName, [MarshalAs(UnmanagedType.U1)] bool success)
        {
            QAAutomationComponent_DownloadEnded(self, dlcName, success);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownloadsPaused()
        {
            QAAutomationComponent_DownloadsPaused(self);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownloadsResumed()
        {
            QAAutomationComponent_DownloadsResumed(self);
        }
        
        //benchmark
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterSection(string location)
        {
            QAAutomationComponent_EnterSection(self, location);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExitSection(string location)
        {
            QAAutomationComponent_ExitSection(self, location);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddLogMsg(string msg)
        {
            QAAutomationComponent_AddLogMsg(self, msg);
        }
    
        /// <summary>
        /// This is an unmanaged mirror of a GUI item. Strings become pointers to unmanaged copies,
        /// geometry and visibility are copied as they are, and the property object travels as a
        /// pointer to a JSON string.
        /// </summary>
        public struct GUIItemPhantom_c 
		{ 
			public IntPtr name;
			public IntPtr text;
			public System.Single x;
			public System.Single y;
			public System.Single w;
			public System.Single h;
			public System.Boolean visible;
			public IntPtr propertiesJsonStr;
		}

		/// <summary>
		/// This is a managed GUI item. AllocMarshal turns it into an unmanaged GUIItemPhantom_c
		/// block and leaves the block's address in ptr.
		/// </summary>
		public class GUIItemWrapper
		{
            [MethodImpl(MethodImplOptions.NoInlining)]
            public GUIItemWrapper()
            {
                // Every pointer in the copy starts at IntPtr.Zero before the first AllocMarshal.
                item = new GUIItemPhantom_c();  
            }
			public System.String name;
			public System.String text;
			public System.Single x;
			public System.Single y;
			public System.Single w;
			public System.Single h;
			public System.Boolean visible;
			public Newtonsoft.Json.Linq.JObject properties;

            /// <summary>
            /// This is the address of the unmanaged block made by the last AllocMarshal. It is
            /// IntPtr.Zero before the first call.
            /// </summary>
            public IntPtr ptr;

            /// <summary>
            /// This holds the string pointers of the last marshaling, so the next AllocMarshal can
            /// hand them to FreeStruct.
            /// </summary>
            private GUIItemPhantom_c item;  

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AllocMarshal()
            {
                // Before new copies are made, the earlier copy goes to FreeStruct and the earlier
                // block is released with Marshal.FreeHGlobal. Repeated calls therefore replace
                // their allocations, and ptr must hold a global-heap block.
                AccessTools.FreeStruct(item);
                if (ptr != IntPtr.Zero) Marshal.FreeHGlobal(ptr);
                
                item.name = AccessTools.AllocString(name);
                item.text = AccessTools.AllocString(text);
                item.x = x;
                item.y = y;
                item.w = w;
                item.h = h;
                item.visible = visible;
                
                // properties must not be null. It is written as compact JSON with Formatting.None.
                item.propertiesJsonStr = AccessTools.AllocString(properties.ToString(Newtonsoft.Json.Formatting.None));
                
                // The struct is copied out only after every field is set, so ptr reflects this
                // call's values.
                ptr = AccessTools.AllocStruct(item);
            }
        }
		
        public struct PropertyFilter
        {
            public string propName;
            public string operatorType;
            public string propValue;
        }
        public event Action PopulateNotificationListEvent;
        public event Action PopulateActiveEventsListEvent;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public QAAutomationComponent()
        {
            // The handler is attached before the id is registered, so disposing later removes the
            // entry through QAAutomationComponent_Disposing.
            Disposing += QAAutomationComponent_Disposing;
            instanceId = nextInstanceId++;
            instancesIdMap.Add(instanceId, this);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void QAAutomationComponent_Disposing()
        {
            // This runs from Dispose2's handler loop, after the native object is destroyed. From
            // then on, a callback carrying this id no longer finds the component in the map.
            UnassignInstanceId(instanceId);
        }
        
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UnassignInstanceId(int instanceId)
        {
            // The check makes a repeated unassignment harmless.
            if (instancesIdMap.ContainsKey(instanceId))
            {
                instancesIdMap.Remove(instanceId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // Off iOS no native object is built, and self stays IntPtr.Zero.
            if (Application.iOS
            )
            {
                
                    ConstructNative(
                    instanceId, 
                    OnAskForInformationDelegate, 
                    OnGetHierarchyDelegate, 
                    OnRenderForScreenshotDelegate);
                
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            Scene.LoadedScene -= Scene_loadedScene;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            base.OnUpdate();

            // The native update runs first on every OnUpdate. On iOS, StartManager_private follows
            // it in the same call.
            UpdateQAAutomation_private();

            if (Application.iOS) StartManager_private();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetGeneralInfo()
        {
            // The reply is a ScriptResult that carries only its name and the true flag.
            ScriptResult result = new ScriptResult("GetGeneralInfo", true);

            this.RegisterCallback(result);
        }

        private const String automationDefaultId = "automationMadeUpId_";

        private Int32 automationIdCounter = 0;

        private const System.String propFilterDisplayed = "<composite displayed>";

        private System.Collections.Generic.HashSet<System.String> blacklistedProperties;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetIsInitialized()
        {
            ScriptResult result = new ScriptResult("GetIsInitialized", true);
            // The flag is sent as the string "true", and nothing else is checked before replying.
            result.Set("isInitialized", "true");
            RegisterCallback(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetOnlineData()
        {
            ScriptResult result = new ScriptResult("GetOnlineData", true);

            RegisterCallback(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetDeviceIDs()
        {
            ScriptResult result = new ScriptResult("GetDeviceIds", true);

            RegisterCallback(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetSNSInfo()
        {
            ScriptResult result = new ScriptResult("GetSNSInfo", true);

            RegisterCallback(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetSceneNames()
        {
            ScriptResult result = new ScriptResult("GetSceneNames", true);

            RegisterCallback(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetLocalizerTexts()
        {
            ScriptResult result = new ScriptResult("GetLocalizerTexts", true);

            RegisterCallback(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BrowseHierarchy(Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer item, System.String path, System.Collections.Generic.HashSet<System.String> extraProperties, System.Collections.Generic.List<PropertyFilter> filters)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Scene_loadedScene(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PopulateNotificationList()
        {
            ScriptResult result = new ScriptResult("PopulateNotificationList", true);
            RegisterCallback(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PopulateActiveEventsList()
        {
            ScriptResult result = new ScriptResult("PopulateActiveEventsList", true);
            RegisterCallback(result);
        }

        /// <summary>
        /// This is the native bridge pointer. It is IntPtr.Zero until OnStart builds the native
        /// object on iOS, and again after Dispose2.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self;

        [TemplateIgnore(true)]
        IntPtr Ixtarex.Engine.INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return self;
            }
        }

        protected event System.Action Disposing;

        private Boolean autoDestroy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, System.Boolean autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
        }

        private bool disposed = false;

        /// <summary>
        /// This frees the temporary vector buffers and marks the object disposed without calling
        /// the native destructor or running the Disposing handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (disposed) return;
            VectorComponent.FreeTempVec3();
            VectorComponent.FreeTempVec4();
            VectorComponent.FreeTempColor();
            
            disposed = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            // Unlike the public Dispose, this skips both the debug assertion and SuppressFinalize.
            Dispose2(true);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
       		// Debug builds fail here once CloseHandle has run. The message is the native pointer
       		// as text.
       		Debug.Assert(!disposed, ""+(this as Ixtarex.Engine.INativeReference).Self);
			Dispose2(true);

			GC.SuppressFinalize(this);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(System.Boolean disposing)
        {
            // self is zeroed after destruction, so a second Dispose2 skips the native destructor,
            // though its handler loop and buffer frees still run.
            if (self != IntPtr.Zero) { QAAutomationComponent_Destruct(self); self = IntPtr.Zero; }
            // Each pass removes and then invokes the first handler in the invocation list until none remain.
            while (Disposing != null)
            {
                Delegate d = Disposing.GetInvocationList()[0];
                Disposing -= (System.Action)d;
                ((System.Action)d)();
            }
            // The shared temporary vector buffers are freed on each Dispose2 call.
            VectorComponent.FreeTempVec3();
            VectorComponent.FreeTempVec4();
            VectorComponent.FreeTempColor();

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(Int32 instance, OnAskForInformation askForInfoCallBack, OnGetHierarchy getHierarchyCallback, OnRenderForScreenshot renderForScreenshotCallback)
        {
            // The native constructor gets this component's id and the three callbacks. Native code
            // later passes the same id back, so the static handlers can find the component in
            // instancesIdMap.
            IntPtr nativePtr = QAAutomationComponent_Construct(instance, askForInfoCallBack, getHierarchyCallback, renderForScreenshotCallback);
            InitSelf(nativePtr);
        }
          
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, System.Int32> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(Int32 token, System.Int32 level, System.Object value)
        {
        }
    }
}
