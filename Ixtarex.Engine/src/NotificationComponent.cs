/*
 * Connects a native notification object to managed code. OnStart registers the instance under a
 * new integer id in a static table, builds the native peer with three static callback delegates,
 * and then creates the badge manager and scheduler over the device notification system. Native
 * callbacks arrive at static dispatchers that look up the id and forward to the instance's virtual
 * On* methods, which raise the public events. Dispose releases the native handle once and removes
 * the id from the table, so later callbacks carrying that id are ignored. Schedule rules live in
 * one RuleSet shared with the scheduler and can be reloaded from a JSON table.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.Collections;
using Ixtarex.Engine.Notifications;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using MonoTouch;


namespace Ixtarex.Engine
{
	[Component("Notification", false)]
	public class NotificationComponent : Component, IDisposable, INativeReference, IFastAccess
	{
		#region Validator

		/// <summary>
		/// These are the signatures the native side calls back with. The instance_ID argument is
		/// the key AssignId registered, and the dispatchers use it to find the managed component.
		/// </summary>
		public delegate void DeviceTokenReceivedFunc (int instance_ID, string deviceToken);
		public delegate void NotificationReceivedFunc (int instance_ID, IntPtr notification);
		public delegate void AlertWasDismissedFunc (int instance_ID, int tag);

		public interface IValidator
		{
			bool ShouldRegister (NotificationComponent nc);
		}

		/// <summary>
		/// When this is null, OnStart treats it the same as DefaultValidator and lets registration
		/// proceed.
		/// </summary>
		IValidator validate;

		public class DefaultValidator : IValidator
		{
			public bool ShouldRegister (NotificationComponent nc)
			{
				return true;
			}
		}

		public IValidator Validator {
			[MethodImpl (MethodImplOptions.NoInlining)]
			set {
				validate = value;
			}
		}
		#endregion

		#region instance
		/// <summary>
		/// These static fields keep the delegates reachable for as long as the type is loaded,
		/// because native code holds function pointers to them after ConstructNative.
		/// </summary>
		static DeviceTokenReceivedFunc DeviceTokenReceivedDelegate = DispatchDeviceTokenReceived;
		static NotificationReceivedFunc NotificationReceivedDelegate = DispatchNotificationReceived;
		static AlertWasDismissedFunc AlertWasDismissedDelegate = DispatchAlertWasDismissed;

		public delegate void OnStopListeningDelegate (NotificationComponent notificationComponent);

		OnStopListeningDelegate onStopListeningDelegate;
		OnStartListeningDelegate onStartListeningDelegate;



		public delegate void OnStartListeningDelegate (NotificationComponent notificationComponent);

		EventHandler<string> deviceTokenReceivedHandler;
		EventHandler<string> deviceTokenRevokedHandler;
		EventHandler<Notification> notificationReceivedHandler;
		EventHandler<int> alertWasDismissedHandler;

		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		static extern void
		NotificationComponent_Destruct (IntPtr self);


		[DllImport ("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl (MethodImplOptions.NoInlining)]
		static extern IntPtr NotificationComponent_Construct (int instance_ID, DeviceTokenReceivedFunc deviceTokenReceived, NotificationReceivedFunc notificationReceived, AlertWasDismissedFunc alertWasDismissedFunc);

		/// <summary>
		/// Ids start at 1 and only increase. The first component gets 1 (currentId goes from 0 to
		/// 1) and the second gets 2. An id is not handed out again after UnassignId removes it.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		void AssignId ()
		{
			if (instances == null)
				instances = new Dictionary<int, NotificationComponent> ();
			selfId = ++currentId;
			instances [selfId] = this;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void UnassignId ()
		{
			instances?.Remove (selfId);
		}

		/// <summary>
		/// This table is shared by every instance and maps the ids passed to native code back to
		/// components. AssignId creates it on first use.
		/// </summary>
		static Dictionary<int, NotificationComponent> instances;

		static int currentId;
		int selfId;



		[MethodImpl (MethodImplOptions.NoInlining)]
		public NotificationComponent ()
		{
		}

		/// <summary>
		/// The id is assigned before ConstructNative so native callbacks carry an id that is
		/// already registered. If the native constructor returns a zero handle, InitSelf throws and
		/// the rest of the start-up is skipped.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void OnStart ()
		{
			base.OnStart ();
			AssignId ();
			ConstructNative (selfId, DeviceTokenReceivedDelegate, NotificationReceivedDelegate, AlertWasDismissedDelegate);
			// If the notification system is unavailable, the error is logged and system stays
			// null. The badge manager and scheduler are still built, but with a null system, and
			// ReadyToSchedule is false.
			try {
				system = NativeNotificationSystem.Instance;
			} catch (Exception e) {
				Ixtarex.Log.Error ("The device's notification system is not there: " + e.Message);
			}
			Badges = new Ixtarex.Engine.Notifications.BadgeManager (system);
			// The scheduler receives this same rules instance, so later LoadSchedule calls refresh
			// the rules it uses without rebuilding it.
			Scheduler = new Scheduler<ScheduleConfig> (system) { RuleSet = rules, ReadyToSchedule = system != null };
			ReadyToSchedule = system != null;
			// OnStartListening handlers run only when no validator is set or the validator
			// approves.
			if (validate == null || validate.ShouldRegister (this))
				onStartListeningDelegate?.Invoke (this);
		}

		RuleSet<ScheduleConfig> rules = new RuleSet<ScheduleConfig> ();
		INotificationSystem system;

		/// <summary>
		/// The rules the scheduler schedules by (a notification key, its delay and message).
		/// </summary>
		public RuleSet<ScheduleConfig> Rules {
			get { return rules; }
		}

		/// <summary>
		/// Reads the rules from a schedule table (JSON: one element a notification key with its
		/// Delay, LocalizedMessageId, MenuRedirection, Enabled…).
		/// </summary>
		public void LoadSchedule (string tableJson)
		{
			// The table is parsed and applied to the existing rules object in place, and the
			// controller is disposed once the refresh is done.
			using (var controller = new ScheduleDataTableController ()) {
				controller.LoadTable (tableJson);
				controller.RefreshRuleSet (rules);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected override void OnDestroy ()
		{
			// The native handle is released and the id unregistered before the base teardown runs.
			Dispose ();
			base.OnDestroy ();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void OnStop ()
		{
			// Stop handlers run before the base class stops the component.
			onStopListeningDelegate?.Invoke (this);
			base.OnStop ();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void OnUpdate ()
		{
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void Client_LinkReady (object sender, ClientLink e)
		{
		}

		/// <summary>
		/// This logs only after Verbose has been set to true, and it prefixes each message so
		/// notification logs can be told apart.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		void LogVerbose (string msg)
		{
			if (verbose)
				Ixtarex.Log.Info ("[Notification] " + msg);
		}

		#endregion

		#region ScheduleLocalNotifications

		[MethodImpl (MethodImplOptions.NoInlining)]
		[Obsolete ("Use Scheduler instead.")]
		public virtual void ScheduleLocalNotification (NotificationArgs settings, bool cancelPrevious = true)
		{
			// Because of the null-conditional call, this does nothing when OnStart found no
			// notification system.
			system?.ScheduleLocalNotification (settings, cancelPrevious);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public virtual void CancelLocalNotification (string key)
		{
			system?.CancelLocalNotification (key);
		}

		#endregion ScheduleLocalNotifications

		#region Methods

		/// <summary>
		/// Each dispatcher is entered from native code. It ignores ids that are unknown (never
		/// registered or already disposed), and it logs any exception instead of letting it
		/// propagate back across the native boundary.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback (typeof(NotificationComponent.DeviceTokenReceivedFunc))]
		static void DispatchDeviceTokenReceived (int id, string deviceToken)
		{
			try {
				if (instances.ContainsKey (id)) {
					NotificationComponent not = instances [id];
					not.OnDeviceTokenReceived (deviceToken);
				}
			} catch (Exception e) {
				Ixtarex.Log.Error (e.Message, exception: e);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback (typeof(NotificationComponent.NotificationReceivedFunc))]
		static void DispatchNotificationReceived (int id, IntPtr notif)
		{
			try {
				if (instances.ContainsKey (id)) {
					NotificationComponent not = instances [id];
					// The raw native pointer is wrapped in a managed Notification before it is
					// passed on.
					var notification = new Notification (notif);
					not.OnNotificationReceived (notification); 
				}
			} catch (Exception e) {
				Ixtarex.Log.Error (e.Message, exception: e);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		[MonoPInvokeCallback (typeof(NotificationComponent.AlertWasDismissedFunc))]
		static void DispatchAlertWasDismissed (int id, int tag)
		{
			try {
				if (instances.ContainsKey (id)) {
					var not = instances [id];
					not.OnAlertWasDismissed (tag); 
				}
			} catch (Exception e) {
				Ixtarex.Log.Error (e.Message, exception: e);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void OnDeviceTokenReceived (string deviceToken)
		{
			if (deviceTokenReceivedHandler != null) {
				deviceTokenReceivedHandler (this, deviceToken);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void OnDeviceTokenRevoked (string deviceToken)
		{
			if (deviceTokenRevokedHandler != null) {
				deviceTokenRevokedHandler (this, deviceToken);
			}
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void OnNotificationReceived (Notification notification)
		{
			// The notification is forwarded to the default link under a fixed message name first,
			// and then the managed handlers are raised.
			if (DefaultLink != null) {
				DefaultLink.SendMessage ("cdpd_send_notification_opened", notification);
			}
			if (notificationReceivedHandler != null) {
				notificationReceivedHandler (this, notification);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void OnAlertWasDismissed (int tag)
		{
			if (alertWasDismissedHandler != null) {
				alertWasDismissedHandler (this, tag);
			}
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void InvokeActions ()
		{
			
		}
		#endregion

		#region Events 


		public event OnStopListeningDelegate OnStopListening {
			[MethodImpl (MethodImplOptions.NoInlining)]
			add {
				onStopListeningDelegate += value;
			}
			[MethodImpl (MethodImplOptions.NoInlining)]
			remove {
				onStopListeningDelegate -= value;
			}
		}

		public event OnStartListeningDelegate OnStartListening {
			[MethodImpl (MethodImplOptions.NoInlining)]
			add {
				onStartListeningDelegate += value;
			}
			[MethodImpl (MethodImplOptions.NoInlining)]
			remove {
				onStartListeningDelegate -= value;
			}
		}

		public event EventHandler<string> DeviceTokenReceived {
			[MethodImpl (MethodImplOptions.NoInlining)]
			add {
				deviceTokenReceivedHandler += value;
			}
			[MethodImpl (MethodImplOptions.NoInlining)]
			remove {
				deviceTokenReceivedHandler -= value;
			}
		}

		public event EventHandler<string> DeviceTokenRevoked {
			[MethodImpl (MethodImplOptions.NoInlining)]
			add {
				deviceTokenRevokedHandler += value;
			}
			[MethodImpl (MethodImplOptions.NoInlining)]
			remove {
				deviceTokenRevokedHandler -= value;
			}
		}

		public event EventHandler<Notification> NotificationReceived {
			[MethodImpl (MethodImplOptions.NoInlining)]
			add {
				notificationReceivedHandler += value;
			}
			[MethodImpl (MethodImplOptions.NoInlining)]
			remove {
				notificationReceivedHandler -= value;
			}
		}

		public event EventHandler<int> AlertWasDismissed {
			[MethodImpl (MethodImplOptions.NoInlining)]
			add {
				alertWasDismissedHandler += value;
			}
			[MethodImpl (MethodImplOptions.NoInlining)]
			remove {
				alertWasDismissedHandler -= value;
			}
		}

		/// <summary>
		/// Subclasses can call this to push a notification through the same path a native callback
		/// takes, including forwarding to the link.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void NotifyNotificationReceived (Notification notif)
		{
			OnNotificationReceived (notif);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Launch notifications are available only when the system is a NativeNotificationSystem.
		/// Otherwise, or when the system is null, an empty list is returned.
		/// </summary>
		public IEnumerable<Notification> LaunchedNotifications { [MethodImpl (MethodImplOptions.NoInlining)] get { return (system as NativeNotificationSystem)?.LaunchNotifications ?? new List<Notification> (); } }

		string cachedEndpoint;
		bool fedIdAutochanged;


		public virtual INotificationSystem System { [MethodImpl (MethodImplOptions.NoInlining)] get { return system; } }

		public string DeviceToken { [MethodImpl (MethodImplOptions.NoInlining)] private set; get; }

		public bool IsEndPointRegistered { [MethodImpl (MethodImplOptions.NoInlining)] private set; get; }

		public ClientLink DefaultLink { [MethodImpl (MethodImplOptions.NoInlining)] get; }

		public MessagingTransportType TransportType { [MethodImpl (MethodImplOptions.NoInlining)] get; }

		Ixtarex.Engine.Notifications.BadgeManager badges;
		IScheduler scheduler;

		public Ixtarex.Engine.Notifications.BadgeManager Badges { [MethodImpl (MethodImplOptions.NoInlining)] protected set { badges = value; } get { return badges; } }

		public virtual IScheduler Scheduler { [MethodImpl (MethodImplOptions.NoInlining)] protected set { scheduler = value; } get { return scheduler; } }

		public virtual  bool ReadyToSchedule { [MethodImpl (MethodImplOptions.NoInlining)] protected set; get; }

		protected ExecutionGate ConnectionGate;
		bool connectionOpen;


		/// <summary>
		/// This returns 0 until OnStart has created the badge manager.
		/// </summary>
		public int BadgeCount { [MethodImpl (MethodImplOptions.NoInlining)] get { return badges == null ? 0 : badges.Total; } }

		public string SoundName { [MethodImpl (MethodImplOptions.NoInlining)] set { } }

		protected MainThreadInvoker Invoker;

		bool verbose;
		public virtual bool Verbose { [MethodImpl (MethodImplOptions.NoInlining)] set { verbose = value; } }
		#endregion

		#region INativeReference

		[TemplateIgnore (true)]
		IntPtr self;

		[TemplateIgnore (true)]
		IntPtr INativeReference.Self {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get { return self; }
		}

		#endregion

		#region Dispose

		protected event Action Disposing;

		/// <summary>
		/// A zero handle means native construction failed, so this throws with the runtime type's
		/// name. The autoDestroy flag decides whether CloseHandle later calls the native
		/// destructor.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected void InitSelf (IntPtr _self, bool autoDestroy = true)
		{
			if (_self == IntPtr.Zero) {
				var t = this.GetType ();
				throw new Exception (string.Format ("Ctor for {0} failed (native).", t.Name));
			}
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		Action destroyAction;
		bool autoDestroy;

		/// <summary>
		/// The handle is reset to zero in every case, so a second call makes no native call.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		void CloseHandle ()
		{
			if (self != IntPtr.Zero && autoDestroy)
				NotificationComponent_Destruct (self);
			self = IntPtr.Zero;
		}

		bool disposed = false;
		[MethodImpl (MethodImplOptions.NoInlining)]
		void IDisposable.Dispose ()
		{
			Dispose ();
		}

		/// <summary>
		/// Dispose(bool) runs at most once because of the disposed flag. Repeating UnassignId only
		/// removes an id that is already gone.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Dispose ()
		{
			Dispose (true);
			UnassignId ();
			GC.SuppressFinalize (this);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void Dispose (bool disposing)
		{
			// The Disposing event is raised only on the explicit path, while the native handle is
			// closed in either case.
			if (!disposed) {
				if (disposing) {
					if (Disposing != null)
						Disposing ();
				}
				CloseHandle ();
				disposed = true;
			}
		}

		#endregion

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative (int instance_ID, DeviceTokenReceivedFunc deviceTokenReceived, NotificationReceivedFunc notificationReceived, AlertWasDismissedFunc alertWasDismissedFunc)
		{
			InitSelf (NotificationComponent_Construct (instance_ID, deviceTokenReceived, notificationReceived, alertWasDismissedFunc));
		}

		#region Fast Access Support
		/// <summary>
		/// This maps one token key to level 0, which SetFastValue interprets as the Scheduler slot.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>{{new FastTokenKey(4165, (new global::System.Type[]{typeof(IScheduler)})), 0}};

		[MethodImpl (MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// Levels other than 0 are ignored.
			switch (level) {
			case 0: // IScheduler
				Scheduler = (IScheduler)value;
				return;
			}
		}

		#endregion
	}
}
