using System;

namespace Ixtarex.Engine {
	using Ixtarex.OnlinePlatform;
	using Ixtarex;
	using Newtonsoft.Json;
	using Ixtarex.Logs;
	using System.Linq;
	using Newtonsoft.Json.Linq;
	using Ixtarex.Engine;

	/// <summary>
	/// Implements the logic for the CRM component that does not depend on native code
	/// </summary>
	public partial class CRMComponent
	{
		StandardCrm.Data crmConfig;

		/// <summary>
		/// The CRM component of the running game; the last one created.
		/// </summary>
		public static CRMComponent Instance { get; private set; }

		/// <summary>
		/// The store of the same user, beside this component.
		/// </summary>
		IapStoreComponent Iap
		{
			get { return GameObject.AllComponents.OfType<IapStoreComponent>().FirstOrDefault(); }
		}
		/// <summary>
		/// What the CRM data gives each template it feeds; null until the data is set.
		/// </summary>
		public System.Collections.Generic.List<CrmTemplateData> templateDatas;

		/// <summary>
		/// The name under which the CRM gives that component its data (its template's).
		/// </summary>
		public static string GetTemplateID(Component component)
		{
			return (component as CrmBaseComponent)?.CrmTemplateID ?? component.GetType().Name;
		}

		/// <summary>
		/// Used as the default of Pointcut's delay parameter. A const default is copied into each
		/// call site at compile time, so changing it only affects callers that are recompiled.
		/// </summary>
		const int defaultDelay = 1;

		/// <summary>
		/// Gets the CRM data expiration date
		/// </summary>
		public DateTime ExpiryDate { get; private set; }

		/// <summary>
		/// The CRM's data about the player, one object of each kind (its UserProfile...), kept with
		/// this component.
		/// </summary>
		readonly System.Collections.Generic.Dictionary<Type, object> crmDataByType = new System.Collections.Generic.Dictionary<Type, object>();

		/// <summary>
		/// The CRM's data of the kind T about the player: made on the first ask in its default state
		/// (a UserProfile starts unable to purchase), then the same object.
		/// </summary>
		public T GetCRMData<T>() where T : class, new()
		{
			lock (crmDataByType)
			{
				object data;
				if (!crmDataByType.TryGetValue(typeof(T), out data))
				{
					data = new T();
					crmDataByType[typeof(T)] = data;
				}
				return (T)data;
			}
		}

		/// <summary>
		/// Gets the CRM data expiration date accessed from the template
		/// </summary>
		private DateTime InternalExpiryDate {
			// Returns the same value as ExpiryDate; it exists only for reads from the template.
			get {
				return ExpiryDate;
			}
		}

		/// <summary>
		/// Exposes a flag that indicates whether CRM data has expired
		/// </summary>
		public bool ConfigExpired { get; private set; }

		/// <summary>
		/// Notifies that a CRM refresh was attempted
		/// </summary>
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true)]
		private void NotifyCrmRefreshAttempted(StandardCrm.Data data = null)
		{
			crmRefreshAttempted?.Invoke(this, data);
		}

		/// <summary>
		/// Handles property changes
		/// </summary>
		/// <param name="propertyName">
		/// Name of the property that changed
		/// </param>
		protected override void OnPropertyChanged(string propertyName)
		{
		}

		/// <summary>
		/// Initializes the CRMComponent
		/// </summary>
		protected override void Init()
		{
			base.Init();
			CrmDataSet += CRMComponent_OnCRMDataSet;
			if (!doNotLoadConfig)
				LoadCrmConfig();
		}

		/// <summary>
		/// Loads the player's standard CRM section again (in the background); CrmDataSet tells when it
		/// is there.
		/// </summary>
		public void LoadCrmConfig()
		{
			_ = this.RefreshAsync();
		}

		/// <summary>
		/// Reads the player's standard CRM section from the service: it becomes CrmConfig, until its
		/// expiry date. CrmRefreshAttempted is raised in any case (null data when it failed).
		/// </summary>
		public async System.Threading.Tasks.Task<StandardCrm.Data> RefreshAsync(System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
		{
			if (Session == null)
				return null;
			if (refreshTcs != null)
				return await refreshTcs.Task;
			refreshTcs = new System.Threading.Tasks.TaskCompletionSource<StandardCrm.Data>();
			StandardCrm.Data data = null;
			try
			{
				if (timeoutMS > 0)
				{
					var timeout = new System.Threading.CancellationTokenSource(timeoutMS);
					ct = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(ct, timeout.Token).Token;
				}
				var standard = await Session.Crm.Standard(true, ct);
				data = standard.Content;
			}
			catch (Exception e)
			{
				Ixtarex.Log.Error("The CRM could not be loaded: " + e.Message);
			}
			// The refresh is no longer in flight when it is told: a handler may start the next one.
			var tcs = refreshTcs;
			refreshTcs = null;
			NotifyCrmRefreshAttempted(data);
			if (data != null)
				SetCrmData(data);
			tcs.TrySetResult(data);
			return data;
		}

		/// <summary>
		/// The player's standard CRM data, received with each CRM data set: the store's configuration it gives.
		/// </summary>
		CrmStandardData standardData;

		/// <summary>
		/// Raised when the player's standard CRM data is received (the player's profile keeps it); a
		/// handler added after it was received gets the data at once.
		/// </summary>
		public event EventHandler<CrmStandardData> CrmStandardDataReceived
		{
			add
			{
				crmStandardDataReceived += value;
				if (crmData != null)
					value(this, crmData);
			}
			remove
			{
				crmStandardDataReceived -= value;
			}
		}

		EventHandler<CrmStandardData> crmStandardDataReceived;

		/// <summary>
		/// The player's age in years (0 while the standard data gives no birth date) and gender (0: male,
		/// 1: otherwise), as the player's standard CRM data gives them, for the ads.
		/// </summary>
		public System.Threading.Tasks.Task<int> GetUserAgeAsync()
		{
			return System.Threading.Tasks.Task.FromResult(crmData == null ? 0 : CrmStandardData.AgeOf(crmData.Birthdate) ?? 0);
		}

		public System.Threading.Tasks.Task<int> GetUserGenderAsync()
		{
			return System.Threading.Tasks.Task.FromResult(crmData != null && crmData.Gender == "male" ? 0 : 1);
		}

		/// <summary>
		/// Makes that CRM data the current one (CrmDataSet) and hands on the player's standard data
		/// it gives (CrmStandardDataReceived), then checks the pointcuts that waited.
		/// </summary>
		protected void SetCrmData(StandardCrm.Data data)
		{
			var old = crmConfig;
			CrmConfig = data;
			CrmJsonString = data.JsonConfigStr;
			ExpiryDate = data.Expiry;
			ConfigExpired = false;
			ConfigTimestamp = DateTime.UtcNow;
			templateDatas = CrmTemplateData.Read(data.JsonConfigStr);
			crmDataSet?.Invoke(this, new CrmDataSetArgs(old, data));
			standardData = new CrmStandardData { IapConfig = JObject.Parse(data.JsonConfigStr)["crm"]?["iap"] };
			crmStandardDataReceived?.Invoke(this, crmData);
			TryTriggerPendingPointcuts();
		}

		/// <summary>
		/// Triggers the pending pointcuts if the CRM has been successfully loaded and raises a refresh if necessary
		/// </summary>
		protected void TryTriggerPendingPointcuts()
		{
			if (crmConfig == null)
				return;
			var delayed = delayedPointcuts.ToList();
			delayedPointcuts.Clear();
			foreach (var trigger in delayed)
				CheckPointcut(trigger);
		}

		/// <summary>
		/// Raises the event when CRM expires
		/// </summary>
		protected virtual void OnCrmExpired()
		{
			crmExpired?.Invoke(this, EventArgs.Empty);
			if (!doNotLoadConfig)
				LoadCrmConfig();
		}

		protected override void OnCreate()
		{
			Instance = this;
			base.OnCreate();
		}

		void CRMComponent_OnCRMDataSet(object sender, CrmDataSetArgs e)
		{
			// A CRM with no store beside it has no purchase to follow.
			if (Iap == null)
				return;
			Iap.PurchaseFailed -= Iap_PurchaseFailed;
			Iap.PurchaseFailed += Iap_PurchaseFailed;
		}

		protected override void OnDestroy()
		{
			CrmDataSet -= CRMComponent_OnCRMDataSet;
			if (Instance == this)
				Instance = null;
			UnassignInstanceId(instanceId);
			base.OnDestroy();
		}

		void World_EnterForeground()
		{
		}

		public override void OnStart()
		{
		}
		
		public override void OnStop()
		{
		}

		void Iap_PurchaseFailed(object sender, IapStoreComponent.PurchaseFailedArgs e)
		{
		}
		
		public override void OnConstantUpdate()
		{
			base.OnConstantUpdate();
			if (crmConfig != null && !ConfigExpired && ExpiryDate != default(DateTime) && DateTime.UtcNow > ExpiryDate)
			{
				ConfigExpired = true;
				OnCrmExpired();
			}
		}

		/// <summary>
		/// True once the configuration expired: its readers (the store) refresh then.
		/// </summary>
		public bool ShouldUpdate { get { return ConfigExpired; } }

		/// <summary>
		/// The time the configuration's readers date their data with: the server's time.
		/// </summary>
		public static DateTime Time { get { return GameApplication.Instance.ServerTime; } }

		/// <summary>
		/// Reads the standard CRM section of the running game's CRM (Instance) again; null when
		/// no CRM runs.
		/// </summary>
		public static System.Threading.Tasks.Task<StandardCrm.Data> RefreshAsync()
		{
			return Instance?.RefreshAsync(default(System.Threading.CancellationToken));
		}
	}
}
