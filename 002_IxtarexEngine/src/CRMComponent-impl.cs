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
		/// Used as the default of Pointcut's delay parameter. A const default is copied into each
		/// call site at compile time, so changing it only affects callers that are recompiled.
		/// </summary>
		const int defaultDelay = 1;

		/// <summary>
		/// Gets the CRM data expiration date
		/// </summary>
		public DateTime ExpiryDate { get; private set; }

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
		private void NotifyCrmRefreshAttempted()
		{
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
		}

		/// <summary>
		/// Triggers the pending pointcuts if the CRM has been successfully loaded and raises a refresh if necessary
		/// </summary>
		protected void TryTriggerPendingPointcuts()
		{
		}

		/// <summary>
		/// Raises the event when CRM expires
		/// </summary>
		protected virtual void OnCrmExpired()
		{
		}

		protected override void OnCreate()
		{
		}

		void CRMComponent_OnCRMDataSet(object sender, CrmDataSetArgs e)
		{

			Iap.PurchaseFailed += Iap_PurchaseFailed;
		}

		protected override void OnDestroy()
		{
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
		}
	}
}
