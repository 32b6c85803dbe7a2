namespace Ixtarex.Engine {
	using Ixtarex.OnlinePlatform;
	using System;
	using System.Collections.Generic;
	using Ixtarex.Engine;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using Newtonsoft.Json;
	using Ixtarex.Logs;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using Newtonsoft.Json.Linq;
	using System.IO.Compression;
	using Ixtarex.Sequences;

    /// <summary>
    /// Cross-platrom CRM component, launcher 
    /// </summary> 
    [Component("Online Platform/Business/CRM", false)]
    [KeepInHeadlessMode(true)]
    public partial class CRMComponent : CrmBaseComponent, IPointCut, IDisposable, INativeReference
    {
        /// <summary>
        /// Stays 0 until TimeoutMS is set; the property is write-only.
        /// </summary>
        int timeoutMS = 0;

        /// <summary>
        /// Both flags default to false until their write-only setters are used.
        /// </summary>
        bool doNotLoadConfig = false;
        bool shouldQueueActions = false;

        CancellationTokenSource queuedCts;

        TaskCompletionSource<StandardCrm.Data> refreshTcs;

        DateTime configTimestamp;

        ICrmStandardDataProvider provider;

        /// <summary>
        /// What gives the player's standard CRM data (the player's profile), beside this component.
        /// </summary>
        public ICrmStandardDataProvider Provider
        {
            get { return provider ?? GameObject?.AllComponents.OfType<ICrmStandardDataProvider>().FirstOrDefault(); }
            set { provider = value; }
        }
		#region Public Event
		/// <summary>
		/// Dispatched when crm data expires and a refresh attempt has failed.
		/// </summary> 
		public event EventHandler CrmExpired
        {
            add
            {
                crmExpired += value;
            }

            remove
            {
                crmExpired -= value;
            }
        }

        EventHandler crmExpired;

        /// <summary>
        /// Dispatched when the CRM tries to refresh its data, either because it expired or because the game (or some other component) requested it.
        /// </summary>
        public event EventHandler<StandardCrm.Data> CrmRefreshAttempted
        {
            add
            {
                crmRefreshAttempted += value;
            }

            remove
            {
                crmRefreshAttempted -= value;
            }
        }

        EventHandler<StandardCrm.Data> crmRefreshAttempted;

        /// <summary>
        /// Dispatched when the CRM data was set
        /// </summary>
        public event EventHandler<CrmDataSetArgs> CrmDataSet
        {
            add
            {
                crmDataSet += value;
            }

            remove
            {
                crmDataSet -= value;
            }
        }

        EventHandler<CrmDataSetArgs> crmDataSet;

        /// <summary>
        /// Dispatched when the CRM data was set, which brings the offline store (NewData.OfflineStore).
        /// </summary>
        public event EventHandler<CrmDataSetArgs> OnNewOfflineStore
        {
            add
            {
                crmDataSet += value;
            }

            remove
            {
                crmDataSet -= value;
            }
        }

        /// <summary>
        /// Dispatched before a pointcut is checked.
        /// The parameter gives extra info on the pointcut like name, parameters, delay.
        /// Useful for modifying a pointcut before it's executed.
        /// </summary>
        public event EventHandler<PointCutTrigger> PointcutBeforeItIsChecked
        {
            add
            {
                pointcutBeforeItIsChecked += value;
            }

            remove
            {
                pointcutBeforeItIsChecked -= value;
            }
        }

        EventHandler<PointCutTrigger> pointcutBeforeItIsChecked;

        /// <summary>
        /// After a pointcut is triggered,
        /// </summary>
        public event EventHandler<PointcutActionTriggeredArgs> PointcutActionTriggered
        {
            add
            {
                pointcutActionTriggered += value;
            }

            remove
            {
                pointcutActionTriggered -= value;
            }
        }

        EventHandler<PointcutActionTriggeredArgs> pointcutActionTriggered;
		#endregion

		#region Fields

		/// <summary>
		/// A timeout ms for the CRM
		/// </summary> 
		public int TimeoutMS
        {
            get { return timeoutMS; }
            set
            {
                timeoutMS = value;
            }
        }

        /// <summary>
        /// A boolean that states to avoid the load of the config
        /// </summary> 
        public bool DoNotLoadConfig
        {
            get { return doNotLoadConfig; }
            set
            {
                doNotLoadConfig = value;
            }
        }

        /// <summary>
        /// If set to true will queue the pointcuts until the first successful CRM load
        /// </summary> 
        public bool ShouldQueueActions
        {
            get { return shouldQueueActions; }
            set
            {
                shouldQueueActions = value;
            }

        }

        /// <summary>
        /// The crm profile configuration, keeping track of the last CRM refresh operation
        /// </summary> 
        [SyncReliableAttribute(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        public DateTime ConfigTimestamp
        {
            get
            {
                return configTimestamp;
            }
            protected set
            {
                configTimestamp = value;
            }
        }

        /// <summary>
        /// A json string with the crm config
        /// </summary> 
        [SyncReliableAttribute(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
		protected string CrmJsonString { get; set; }

        /// <summary>
        /// This is the structure of the data that we receive from the server.
        /// </summary> 
        public StandardCrm.Data CrmConfig
        {
            get
            {
                return crmConfig;
            }
            protected set
            {
                crmConfig = value;
            }
        }

        CrmStandardData crmData
        {
            get
            {
                return standardData;
            }
        }
		#endregion

		/// <summary>
		/// Static, so both fields are shared by every CRMComponent. An instance's entry is removed
		/// when its native handle is released in CloseHandle.
		/// </summary>
		static int nextInstanceId = 0;
		static Dictionary<int, CRMComponent> instancesIdMap = new Dictionary<int, CRMComponent>();

		[Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true)]
		protected void Launch()
		{
		}

	
		private void StartDatabase()
		{
		}
		
		private void StopDatabase()
		{
		}
		
		private void RefreshDatabases()
		{
		}
		
		private void PerUserDatabase_DatabaseLoaded(PerUserDatabase.DatabaseLoadedArgs obj)
		{
		}

		/// <summary>
		/// The base class always returns true; derived types may override this.
		/// </summary>
		protected virtual bool AllowPointcuts
		{
			get
			{
				return true;
			}
		}

#region Used to Touch CRMComponent classes
		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Client, true)]
		private void RaiseCouldNotTriggerPointcut(PointCutData pointCut, bool result)
		{
			pointCutResult?.Invoke(this, new PointCutResultData(pointCut, result));
		}

		/// <summary>
		/// A Dynamic component constructor
		/// </summary> 
		public CRMComponent() {
			instanceId = ++nextInstanceId;
			instancesIdMap[instanceId] = this;
		}

		void CRMComponent_Disposing()
		{
		}

		/// <summary>
		/// It's used to raise pointcut result event
		/// </summary> 
		public event EventHandler<PointCutResultData> PointCutResult
        {
            add
            {
                pointCutResult += value;
            }

            remove
            {
                pointCutResult -= value;
            }
        }

        EventHandler<PointCutResultData> pointCutResult;
#endregion
#region private functions
        void VerifyPointCutAction(PointCutData pointCut)
        {
        }

        void TriggerPendingActions(PendingActions pendingActions)
        {
            TriggerPendingActions(pendingActions.TriggeredActions, pendingActions.PointCutData);
        }

        void TriggerPendingActions(List<TriggeredAction> actions, PointCutData pointCut)
        {
            RaisePointcutActionTriggered(new PointcutActionTriggeredArgs(actions, pointCut));
        }

        /// <summary>
        /// Triggers all callbacks for executable actions and clears the queued pointcut list.
        /// This function is useful only for tests in which the response to the CRM_DataSet is confusing and we want to clear the queue for certain pointcuts.
        /// </summary> 
        public void ClearPendingActions()
        {
            pendingActions.Clear();
        }

        /// <summary>
        /// Triggers the actions queued while ShouldQueueActions was set.
        /// </summary>
        public void TriggerQueuedActions()
        {
            var queued = pendingActions.ToList();
            pendingActions.Clear();
            foreach (var pending in queued)
                TriggerPendingActions(pending);
        }

        void RaisePointcutActionTriggered(PointcutActionTriggeredArgs args)
        {
            pointcutActionTriggered?.Invoke(this, args);
        }

        internal void RaisePointcutBeforeItIsChecked(PointCutTrigger args)
        {
            pointcutBeforeItIsChecked?.Invoke(this, args);
        }

        /// <summary>
        /// Removes all expired pointcut limits
        /// </summary> 
        void DeleteExpiredLimits()
        {
        }

        void AddTimeLimit(string limitId, IEnumerable<PointCutLimit> limits)
        {
        }

        void AddTimeLimit(PointCutAction pointCutAction)
        {
        }
#endregion
        /// <summary>
        /// The CRM's actions on that pointcut (those the client may run) are triggered, or queued
        /// while ShouldQueueActions is set; PointCutResult tells whether any was.
        /// </summary>
        void CheckPointcut(PointCutTrigger pointcutTrigger)
        {
            var pointCut = pointcutTrigger.PointCut;
            var actions = (crmConfig?.PointCutActions ?? new List<PointCutAction>())
                .Where(action => action.Event == pointCut.Location && !action.BanClient)
                .Select(action => new TriggeredAction(action, 0))
                .ToList();
            bool result = actions.Count > 0 && AllowPointcuts;
            if (result)
            {
                if (shouldQueueActions)
                    pendingActions.Add(new PendingActions(actions, pointCut));
                else
                    TriggerPendingActions(actions, pointCut);
            }
            RaiseCouldNotTriggerPointcut(pointCut, result);
        }

        static void UnassignInstanceId(int instanceId)
        {
            instancesIdMap.Remove(instanceId);
        }

#region needed for CS_PointCut
        /// A pointcut function
        ///
        /// <param name="pointcut">
        /// Pointcut name file
        /// </param>
        /// <param name="data">
        /// A list of key value parameters, the key is a string and the value is an object
        /// </param>
        /// <param name="delay">
        /// The pointcut delay that, by default, is defined like default parameter
        /// </param>
        public void Pointcut(string pointcut, Dictionary<string, object> data, uint delay = defaultDelay)
        {
            TriggerPointCut(new PointCutTrigger(pointcut, data, delay) { session = Session });
        }

        /// <summary>
        /// Checks each of these pointcuts (ad locations) against the CRM's actions, as Pointcut does with
        /// no data; the actions they trigger come as PointcutActionTriggered.
        /// </summary>
        public void AddPointcuts(string[] pointcuts)
        {
            foreach (string pointcut in pointcuts)
                Pointcut(pointcut, new Dictionary<string, object>());
        }
#endregion
#region Updated pointcut functions

        /// <summary>
        /// It's used to queue/trigger the pointcuts.
        /// Checks a pointcut against the CRM's actions; one triggered before the CRM is loaded
        /// waits for it.
        /// </summary>
        public void TriggerPointCut(PointCutTrigger pointCutTrigger)
        {
            RaisePointcutBeforeItIsChecked(pointCutTrigger);
            if (crmConfig == null)
            {
                delayedPointcuts.Add(pointCutTrigger);
                return;
            }
            CheckPointcut(pointCutTrigger);
		}
#endregion
#region Pointcut Functions
		/// <summary>
		/// Pointcut when the game begins.
		/// </summary>
		private void Launch(bool firstLaunch, bool resumed = false)
        {
            Pointcut(resumed ? "resume" : "launch", new Dictionary<string, object> { { "first_launch", firstLaunch } });
        }

        /// <summary>
        /// Pointcut on level up
        /// </summary>
        /// <param name="level">Level number</param>
        public void LevelUp(int level)
        {
            Pointcut("level_up", new Dictionary<string, object> { { "level", level } });
        }

        /// <summary>
        /// Pointcut on item usage
        /// </summary>
        /// <param name="item">Item used</param>
        public void ItemUsed(string item)
        {
            ResourceInventoryPointCut(item, "item_used");
        }

        /// <summary>
        /// Pointcut when item is acquired
        /// </summary>
        /// <param name="item">Item acquired</param>
        public void ItemAcquired(string item)
        {
            ResourceInventoryPointCut(item, "item_acquired");
        }

        /// <summary>
        /// Pointcut when not enough of an item is acquired
        /// </summary>
        /// <param name="item">Item acquired</param>
        public void ItemNotEnough(string item)
        {
            ResourceInventoryPointCut(item, "item_not_enough");
        }

        /// <summary>
        /// Pointcut when item available is 0
        /// </summary>
        /// <param name="item">The item</param>
        public void ItemEmpty(string item)
        {
            ResourceInventoryPointCut(item, "item_empty");
        }

        /// <summary>
        /// Helper for item and resource empty/not enough
        /// </summary> 
        void ResourceInventoryPointCut(string item, string pointCutName)
        {
            Pointcut(pointCutName, new Dictionary<string, object> { { "item", item } });
        }

        /// <summary>
        /// Pointcut when the game is paused
        /// </summary>
        public void Pause()
        {
            Pointcut("pause", new Dictionary<string, object>());
        }

        /// <summary>
        /// Pointcut when an item has been unlocked
        /// </summary>
        /// <param name="item">The item</param>
        public void ItemUnlocked(string item)
        {
            ResourceInventoryPointCut(item, "item_unlocked");
        }

        /// <summary>
        /// Pointcut when the mission is finished
        /// </summary>
        /// <param name="success">Wether the mission is finished with success or not</param>
        /// <param name="missionid">The id of the finished mission</param>
        public void MissionFinish(bool success, string missionid)
        {
            Pointcut(success ? "mission_success" : "mission_failed", new Dictionary<string, object> { { "mission", missionid } });
        }

        /// <summary>
        /// Pointcut when the mission has started
        /// </summary>
        /// <param name="missionid">The id of the mission</param>
        public void MissionStart(string missionid)
        {
            Pointcut("mission_start", new Dictionary<string, object> { { "mission", missionid } });
        }

        /// <summary>
        /// Pointcut when the mission was aborted
        /// </summary>
        /// <param name="missionid">The id of the aborted mission</param>
        public void MissionAborted(string missionid)
        {
            Pointcut("mission_aborted", new Dictionary<string, object> { { "mission", missionid } });
        }

        /// <summary>
        /// Pointcut when the mission is unlocked
        /// </summary>
        /// <param name="missionid">The id of the mission</param>
        public void MissionUnlocked(string missionid)
        {
            Pointcut("mission_unlocked", new Dictionary<string, object> { { "mission", missionid } });
        }

        /// <summary>
        /// Pointcut when there is no enough resources
        /// </summary>
        /// <param name="resource">The requested resource</param>
        /// <param name="item">The item that the player tried to use</param>
        public void NotEnoughResource(string resource, string item)
        {
            Pointcut("not_enough_resource", new Dictionary<string, object> { { "resource", resource }, { "item", item } });
        }

        /// <summary>
        /// Pointcut when an achievement is unlocked
        /// </summary>
        /// <param name="id">The id of the achievement</param>
        /// <param name="firstTime">Wether it is the first time the player achieves it or not</param>
        public void UnlockAchievement(string id, bool firstTime)
        {
            Pointcut("achievement_unlocked", new Dictionary<string, object> { { "achievement", id }, { "first_time", firstTime } });
        }

        /// <summary>
        /// Pointcut when resource is empty
        /// </summary>
        /// <param name="resourceType">The resource</param>
        public void ResourceEmpty(string resourceType)
        {
            Pointcut("resource_empty", new Dictionary<string, object> { { "resource", resourceType } });
        }

        /// <summary>
        /// Pointcut when a item is purchased from store
        /// </summary>
        /// <param name="item">The resource</param>
        /// <param name="quantity">Quantity purchased</param>
		public void IapPurchase(string item, int quantity)
		{
			Pointcut("iap_purchase", new Dictionary<string, object> { { "item", item }, { "quantity", quantity } });
		}

		/// <summary>
		/// Pointcut when a popup has closed.
		/// </summary>
		/// <param name="popupId">The id of the popup</param>
		public void PopupClosed(string popupId)
        {
            Pointcut("popup_closed", new Dictionary<string, object> { { "popup", popupId } });
        }

        /// <summary>
        /// Pointcut when a item is purchased offfline from store
        /// </summary>
        /// <param name="item">The resource</param>
        /// <param name="quantity">Quantity purchased</param>
        public void OfflinePurchase(string item, int quantity)
        {
            Pointcut("offline_purchase", new Dictionary<string, object> { { "item", item }, { "quantity", quantity } });
        }

        /// <summary>
        /// The offline store's offers the CRM data holds (its "iap" group) are released: the current
        /// data keeps no offline store until new data brings one.
        /// </summary>
        public void ReleaseOfflineStoreInGroup()
        {
            crmConfig?.ReleaseOfflineStore();
        }

        /// <summary>
        /// Pointcut when an ad has been shown.
        /// </summary>
        /// <param name="location">The location of the ad</param>
        public void AdShown(string location)
        {
            Pointcut("ad_shown", new Dictionary<string, object> { { "location", location } });
        }

        /// <summary>
        /// Pointcut when enter game section.
        /// </summary>
        /// <param name="section">The section</param>
        public void EnterSection(string section)
        {
            Pointcut("enter_section", new Dictionary<string, object> { { "section", section } });
        }

        /// <summary>
        /// Pointcut when exit game section.
        /// </summary>
        /// <param name="section">The section</param>
        public void ExitSection(string section)
        {
            Pointcut("exit_section", new Dictionary<string, object> { { "section", section } });
        }
#endregion
        #region GeneratedGlue
        /// <summary>
        /// Native handle. IntPtr.Zero means no native object is attached, or that it has already
        /// been released.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        IntPtr Self;

        [Ixtarex.Templates.TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            // Reads through the interface. After CloseHandle has run this returns IntPtr.Zero.
            get
            {
                if (!disposed && (this.Self == IntPtr.Zero))
                    this.CloseHandle();

                return this.Self;
            }
        }

        /// <summary>
        /// This function is used to initialize the object on which we are operating.
        /// A custom object should be intantiated first (a base object is also supported),
        /// and then with this function the associated native object is initialized.
        /// The autoDestroy variable is set to indicate whether the native object should
        /// be destroyed when the wrapper object is destroyed.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            // The wrapper takes over the given handle. With autoDestroy true, CloseHandle destroys
            // the native object; with false, the native object is left to its other owner.
            this.Self = _self;

            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// Order matters. The map entry is removed and Disposing handlers run while Self is still
        /// valid. Then the native object is destroyed, and Self is zeroed last so that any further
        /// call returns at the first check.
        /// </summary>
        private void CloseHandle()
        {
            if (this.Self == IntPtr.Zero)
                return;

            // Dictionary.Remove returns false rather than throwing when the id is absent.
            instancesIdMap.Remove(this.instanceId);

            // Copying to a local keeps the null check and the invocation on the same delegate,
            // even if a handler is removed in between.
            var temp = disposing;
            if (temp != null)
                temp();

            // Only destroys native objects this wrapper owns, as set by InitSelf or
            // ConstructNative.
            if (autoDestroy)
                CRMComponent_Destruct(this.Self);

            // Zeroing the handle is what makes repeated CloseHandle calls no-ops.
            this.Self = IntPtr.Zero;

            Logger.printdbg("**********Destroyed native resource for {0}, instanceId {1}", this, instanceId);
        }

        /// <summary>
        /// Raised once per handle release, before the native object is destroyed.
        /// </summary>
        protected event Action Disposing
        {
            add
            {
                disposing += value;
            }

            remove
            {
                disposing -= value;
            }
        }

        /// <summary>
        /// Null while there are no subscribers; CloseHandle checks for that before invoking.
        /// </summary>
        Action disposing;

        /// <summary>
        /// False until InitSelf or ConstructNative sets it, so a handle assigned any other way is
        /// never destroyed.
        /// </summary>
        bool autoDestroy;

        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        /// <summary>
        /// This function is used to dispose of this object explicitly,
        /// if no other references are present at the time of garbage collection, the
        /// native allocated memory is also cleaned; however if the user wishes to do
        /// so there is a manual method to it using this function.
        /// </summary>
        public void Dispose()
        {

            // The native handle is released before Dispose2 runs, and disposed is only set
            // afterwards. Dispose2 therefore still sees disposed as false. A second Dispose call
            // skips the native release because Self is already zero, but it still calls Dispose2.
            CloseHandle();

            this.Dispose2(true);

            disposed = true;
        }

        /// <summary>
        /// "__Internal" binds to functions linked into the running executable instead of a
        /// separately loaded library.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRMComponent_Destruct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void CRMComponent_Destruct(IntPtr self);

        /// <summary>
        /// Set only at the end of Dispose.
        /// </summary>
        bool disposed;

        /// <summary>
        /// This function can be used to override the disposal mechanism, so the disposed
        /// state is set by the derived class in order to replicate item on the server instance
        /// correctly.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
        }

        /// <summary>
        /// Construct the underlying C++ object, and create the link between the two objects.
        /// </summary>
        protected virtual void ConstructNative(int instance)
        {
            // Debug.Assert is compiled only into DEBUG builds. It fires whenever the runtime type
            // is not exactly CRMComponent, so derived types must override this method.
            System.Diagnostics.Debug.Assert(this.GetType() == typeof(CRMComponent), "Should be overridden");

            // The instance number is passed through to the native constructor.
            this.Self = CRMComponent_Construct(instance);

            // An object constructed here is owned by this wrapper, so CloseHandle will destroy it.
            this.autoDestroy = true;

        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRMComponent_GetJson")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr CRMComponent_GetJson();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRMComponent_Construct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr CRMComponent_Construct(int instance);

        /// <summary>
        /// Passes the CRM configuration to the native object
        /// </summary>
        protected void SetCRMConfig_private(string newCRMConfig, [MarshalAs(UnmanagedType.U1)] bool hasAds, [MarshalAs(UnmanagedType.U1)] bool hasBanners)
        {
            // Uses the field directly, not the interface getter, so after Dispose this passes
            // IntPtr.Zero.
            CRMComponent_SetCRMConfig_private(this.Self, newCRMConfig, hasAds, hasBanners);
        }

        /// <summary>
        /// U1 marshals each bool as a single byte instead of the default 4-byte Win32 BOOL, so the
        /// native side must declare one-byte booleans.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRMComponent_SetCRMConfig_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void CRMComponent_SetCRMConfig_private(IntPtr self, string newCRMConfig, [MarshalAs(UnmanagedType.U1)] bool hasAds, [MarshalAs(UnmanagedType.U1)] bool hasBanners);

        /// <summary>
        /// Mark the data center used by this specific client
        /// </summary>
        public void SetDataCenter(string dataCenterName, string dataCenterCountry)
        {
            // Passes the raw handle as it stands; after Dispose that is IntPtr.Zero.
            CRMComponent_SetDataCenter(this.Self, dataCenterName, dataCenterCountry);
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRMComponent_SetDataCenter")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void CRMComponent_SetDataCenter(IntPtr self, string dataCenterName, string dataCenterCountry);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRMComponent_GetDataCenter")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr CRMComponent_GetDataCenter(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CRMComponent_GetClientId")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr CRMComponent_GetClientId(IntPtr self);
        #endregion
    }
}
