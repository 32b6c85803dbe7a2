/*
 * Collects tracking events in an in-memory queue and sends them to the tracking server as packages
 * over the player's federation session. Events come in through TrackServerEvent, TrackEvent or
 * TrackServerEventImmediately and pass AddEventToQueue, which sets a send deadline on the first
 * event and flushes early at MaxEventsPerPackage. OnConstantUpdate flushes once that deadline
 * passes. A flush copies the queue, clears it with DestroyQueuedEvents and hands the copy to
 * SendPackageAsync, which puts the events back if there is no session, or if the send throws while
 * RetryOnServerFailure is set. queuedEvents, queuedEventCount and nextSendDate are the shared
 * state, and every path that changes the list also refreshes queuedEventCount.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using Ixtarex.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Subclasses must supply InitIAPGameParameter, TrackConnectToFedServices, TrackBanEvent,
    /// TrackInventoryStatus and TrackFriendListChange. Server events are queued and sent in
    /// packages; every other member shown here leaves its work to overrides or does nothing.
    /// </summary>
    [KeepInHeadlessMode(true)]
    public abstract class TrackingComponent : Component, IFastAccess
    {       
        /// <summary>
        /// Typed codes for the network argument of TrackConnectToSocialNetwork. The trailing
        /// comment on each member pairs its numeric value with a text name, so both must change
        /// together.
        /// </summary>
        protected enum BaseSocialNetwork
        {
            SINA_WEIBO = 0xCB2B, // "weibo"
            FACEBOOK = 0xCB29, // "facebook"
            TWITTER = 0xCB2D, // "twitter"
            GOOGLE_PLAY_GAMES = 0x4361F, // "google_play_games"
            IXTAREX_LIVE = 0xCB28, // "gllive"
            GAME_CENTER = 0xCB2A, // "gamecenter"
            GOOGLE = 0x1C325, // "google"
            MSN = 0x2D67C, // "msn"
            XBOX_LIVE = 0xCC41, // "xboxlive"
            STEAM = 0x4481B, // "steam"
        }

        /*
         * WARNING!!!
         * Some tracking logic depends on BaseCredentialType. Before changing existing credentials or adding new credentials, 
         * be sure to notice all programmers comprehending on the issues you may exposed.        
         */
        protected enum BaseCredentialType
        {
            DEV = 0x1ED64,
            FACEBOOK = 0x1ED65,
            ANDROID = 0x1ED62,
            ANONYMOUS = 0x1ED63,
            LDAP = 0x1ED6F,
            KAKAO = 0x1ED6E,
            GAMECENTER = 0x1ED67,
            GAME = 0x1ED66,
            IPHONE = 0x1ED69,
            GLLIVE = 0x1ED68,
            GOOGLE = 0x1ED6B,
            MSNLIVE = 0x1ED6A,
            JANUS = 0x1ED6D,
            GREE = 0x1ED6C,
            WEIBO = 0x1ED74,
            XBOXLIVE = 0x1ED75,
            TYPE_91 = 0x1ED76,
            IDREAMSKY = 0x1ED77,
            RENREN = 0x1ED70,
            SYSTEM = 0x1ED71,
            TWITTER = 0x1ED72,
            VKONTAKTE = 0x1ED73,
            DANGLE = 0x1ED78,
            TANGO = 0x1ED79,
        }

        /// <summary>
        /// Outcome argument for TrackConnectToSocialNetwork, with the same value-and-name pairing
        /// as the other enums here.
        /// </summary>
        protected enum BaseConnectionState
        {
            DISCONNECTED = 0x4DA10, // "disconnected";
            FAILED = 0xCB2F, // "failed";
            SUCCESSFUL = 0xCB2E, // "successful";
        }

        /// <summary>
        /// Says what caused an inventory snapshot and is passed to TrackInventoryStatus.
        /// nextInventoryStatus starts at GAME_LAUNCH.
        /// </summary>
        protected enum BaseInventoryTrigger
        {
            CONNECT_TO_SNS = 0x369FB, // "connect_to_sns";
            CC_SAVE_RESTORE = 0x3DD3A, // "cc_save_restore";
            CC_MESSAGE = 0x2F5CD, // "cc_message";
            FRESH_INSTALL = 0x2F5CC, // "fresh_install";
            PROFILE_CHANGE = 0x2F5CB, // "profile_change";
            GAME_LAUNCH = 0x2F5CA // "game_launch";
        }

        /// <summary>
        /// Argument for TrackBanEvent: whether a ban was placed or lifted.
        /// </summary>
        protected enum BaseBanAction
        {
            BAN_LIFTED = 0x1E3B8, // "ban_lifted";
            BAN_PLACED = 0x1E3B7 // "ban_placed";
        }

        /// <summary>
        /// Result argument for TrackConnectToFedServices.
        /// </summary>
        protected enum BaseInteractionResult
        {
            FAILURE = 0x1D8C2, // "failure";
            BLOCKED = 0x1D8C3, // "blocked";
            SUCCESS = 0x1D8C1 // "success";
        }

        /// <summary>
        /// Names of pointcut actions, one numeric value per name given in the trailing comment.
        /// </summary>
        protected enum BasePointCutName
        {
            ABORT_MISSION = 0x2F728, // "abort_mission";
            ACQUIRE = 0x2F724, // "acquire";
            CLOSE_POPUP = 0x2F72D, // close_popup
            ENTER_SECTION = 0x2F71E, // "enter_section";
            EXIT_SECTION = 0x2F71F, // "exit_section";
            FINISH_MISSION = 0x2F727, // "finish_mission";
            LAUNCH = 0x2F720, // "launch";
            LEVEL_UP = 0x2F722, // "level_up";
            NOT_ENOUGH_RESOURCES = 0x2F725, // "not_enough_resources";
            PAUSE = 0x2F71D, // "pause";
            PURCHASE = 0x2F721, // "purchase";
            RESOURCE_EMPTY = 0x2F726, // "resource_empty";
            SKIP_MISSION = 0x2F72A, // "skip_mission";
            START_MISSION = 0x2F729, // "start_mission";
            UNLOCK_ACHIVEMENT = 0x2F72C, // "unlock_achivement";
            UNLOCK_MISSION = 0x2F72B, // "unlock_mission";
            USE = 0x2F723, // "use";
        }

        /// <summary>
        /// Public, unlike most enums here, so code outside the class hierarchy can name peripheral
        /// connection states.
        /// </summary>
        public enum BasePeriphConnSt
        {
            PERIPHERAL_CONNECTED = 0x1D66A,
            PERIPHERAL_DISCONNECTED = 0x1D66B,
        }

        /// <summary>
        /// Public peripheral kinds, paired with BasePeriphConnSt.
        /// </summary>
        public enum BasePeriphType
        {
            CONTROLLER = 0x1D669,
            SCREEN_EXTENSION = 0x1D668
        }

        /// <summary>
        /// Status codes in the 990–999 band, outside the standard HTTP range of 100–599, so they
        /// can't clash with a real HTTP status.
        /// </summary>
        protected enum TrackingHttpStatusCode
        {
            RejectedHeaders = 998,
            RejectedPackage = 997,
            RejectedEvents = 996,
            BatchStorageRefused = 995,
            ServerIsShuttingDown = 994,
            GGIbanned_BlockedDisableTracking = 993, // only ETS events, EDSS-* allowed
            GGIbanned_BlockedDelete = 992,
            GGIbanned_BlockedStopSending = 991,
            GGIbanned_RejectedByAdmin = 990,
            TimerExpired = 999,
        }

        #region PROPERTIES

        /// <summary>
        /// How the queue goes out: a package once MaxEventsPerPackage events are queued or
        /// MinSecondsIntervalPerPackage passed, nothing queued while DisableServerTracking, a failed
        /// package queued again while RetryOnServerFailure. ServerEntityType and
        /// IsQueuedTrackingEnabled drop their value.
        /// </summary>
        public bool DisableServerTracking { get { return disableServerTracking; } set { disableServerTracking = value; } }
        /// <summary>
        /// Compared with &gt;= in AddEventToQueue. With the default of 50, the 50th queued event
        /// flushes at once. A value of 1 or less sends every event in its own package.
        /// </summary>
        public int MaxEventsPerPackage { get { return maxEventsPerPackage; } set { maxEventsPerPackage = value; } }
        /// <summary>
        /// Read each time a deadline is set, as now plus this many seconds, so a change only
        /// affects later schedules. With 0 or a negative value, the deadline is already past and
        /// the next OnConstantUpdate sends.
        /// </summary>
        public int MinSecondsIntervalPerPackage { get { return sendIntervalSeconds; } set { sendIntervalSeconds = value; } }
        public string ServerEntityType { set { /* disabled */ } }
        public bool RetryOnServerFailure { get { return retryOnServerFailure; } set { retryOnServerFailure = value; } }
        protected bool IsQueuedTrackingEnabled { set { /* disabled */ } }
        #endregion


        #region COMPONENT LIFECYCLE
        private static readonly string GS_TRACKING_LOG = "GSTrackingLog";
        private bool isCreated = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        { }

        /// <summary>
        /// Polls the deadline, so a queue that never reaches MaxEventsPerPackage still goes out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnConstantUpdate()
        {
            // The base update runs first, before this class looks at its own queue.
            base.OnConstantUpdate();
            // The queue goes out as a package once its interval passed.
            if (queuedEventCount > 0 && nextSendDate != default(System.DateTime) && System.DateTime.UtcNow >= nextSendDate)
                SendQueuedPackageImmediately();
        }

        #endregion


        #region SERVER EVENT SENDING

        /// <summary>
        /// Queues the event for the next package.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TrackServerEvent(uint eventId, object data)
        {
            // Goes through AddEventToQueue, so the event is dropped while DisableServerTracking is
            // set and may trigger a flush when the queue reaches MaxEventsPerPackage.
            AddEventToQueue(new EtsRequestMessage.TrackingEvent { Id = eventId, Data = data });
        }

        /// <summary>
        /// With skipQueue false, the event is queued and then the whole queue goes out with it,
        /// earlier events included. With true, a one-event package is sent on its own, leaving the
        /// queue and its deadline as they were.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TrackServerEventImmediately(uint eventId, object data, bool skipQueue = false)
        {
            var evt = new EtsRequestMessage.TrackingEvent { Id = eventId, Data = data };
            if (skipQueue)
            {
                // This path skips AddEventToQueue and so the DisableServerTracking check. The task
                // is discarded, so the caller does not wait, and failures are handled inside
                // SendPackageAsync.
                _ = SendPackageAsync(new List<EtsRequestMessage.TrackingEvent> { evt });
                return;
            }
            AddEventToQueue(evt);
            SendQueuedPackageImmediately();
        }

        #endregion

        /// <summary>
        /// Resets the list, the count and the deadline together. The sentinel date stops
        /// OnConstantUpdate from firing and lets the next added event start a fresh interval.
        /// Pending events are discarded without being sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DestroyQueuedEvents()
        {
            queuedEvents.Clear();
            queuedEventCount = 0;
            nextSendDate = default(System.DateTime);
        }

        /// <summary>
        /// The single entry point for queued events. It keeps queuedEventCount equal to the list
        /// size and owns the arming of the deadline.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddEventToQueue(EtsRequestMessage.TrackingEvent eventToAdd)
        {
            // While tracking is disabled, the event is discarded outright rather than held back
            // for later.
            if (disableServerTracking)
                return;
            queuedEvents.Add(eventToAdd);
            queuedEventCount = queuedEvents.Count;
            // Only the first event of a batch sets the deadline, so later events don't push it
            // back. Events at t=0, 10 and 20 s all go out at t=30 with the default interval.
            if (nextSendDate == default(System.DateTime))
                RescheduleQueueSendDateIn(TimeSpan.FromSeconds(sendIntervalSeconds));
            // Uses >= rather than ==, because a failed package put back at the front can leave the
            // queue already at or over the limit. After a 50-event package is requeued, the next
            // Add makes 51 and flushes all 51.
            if (queuedEventCount >= maxEventsPerPackage)
                SendQueuedPackageImmediately();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SendQueuedPackageImmediately()
        {
            // An empty queue sends nothing, so no empty package reaches the server.
            if (queuedEvents.Count == 0)
                return;
            // Copies the list first, because the clear below empties the list that the package
            // would otherwise share.
            var package = new List<EtsRequestMessage.TrackingEvent>(queuedEvents);
            // The clear has to come before the send. SendPackageAsync runs synchronously up to its
            // first await, so with no session it re-adds the events at once. Clearing afterwards
            // would wipe them.
            DestroyQueuedEvents();
            _ = SendPackageAsync(package);
        }

        /// <summary>
        /// Sends the events as one package for the player's session; a failed one is queued
        /// again (when RetryOnServerFailure).
        /// </summary>
        private async System.Threading.Tasks.Task SendPackageAsync(List<EtsRequestMessage.TrackingEvent> events)
        {
            // A null World, Authentication or Session all count as "no session yet" and take the
            // requeue path.
            var session = World?.Authentication?.Session;
            if (session == null)
            {
                // Appends regardless of RetryOnServerFailure or DisableServerTracking, so nothing
                // is lost before login. The events go behind anything already queued.
                foreach (var e in events)
                    queuedEvents.Add(e);
                queuedEventCount = queuedEvents.Count;
                // Pushes the deadline a full interval ahead, so without a session the same events
                // are tried again once per interval rather than on every update.
                RescheduleQueueSendDateIn(TimeSpan.FromSeconds(sendIntervalSeconds));
                return;
            }
            // The package is tied to this session, with the device id as GDID and the credential's
            // formatted form as AnonId.
            var package = new EtsRequestMessage(session) { GDID = session.DeviceId, AnonId = session.Credential.FormattedCredential };
            package.AddTrackingEvents(events);
            try
            {
                // No cancellation token, so the send runs to completion or failure. The lines
                // after it run only once it has finished.
                await session.Federation.SendAsync(session, package, System.Threading.CancellationToken.None);
                // Raised only after SendAsync finished without throwing.
                PackageSent?.Invoke(this, package);
            }
            catch (Exception e)
            {
                // Catches every exception from the send or from a PackageSent handler. It logs
                // only the message.
                Ixtarex.Log.Info("Tracking package failed: " + e.Message);
                // Handlers see the package before its events are put back in the queue.
                PackageFailed?.Invoke(this, package);
                QueueFailedPackage(package);
            }
        }

        /// <summary>
        /// Puts the package's events back ahead of any newer ones, keeping send order. Does nothing
        /// unless RetryOnServerFailure is set. A package that keeps failing returns to the queue on
        /// each attempt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void QueueFailedPackage(EtsRequestMessage package)
        {
            if (!retryOnServerFailure)
                return;
            queuedEvents.InsertRange(0, package.Events);
            queuedEventCount = queuedEvents.Count;
            // The full interval acts as the retry delay: a failure at t=100 s is tried again at
            // t=130 s with the default of 30.
            RescheduleQueueSendDateIn(TimeSpan.FromSeconds(sendIntervalSeconds));
        }

        /// <summary>
        /// Overwrites any earlier deadline, so it can move a pending send later as well as earlier.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RescheduleQueueSendDateIn(TimeSpan ts)
        {
            nextSendDate = System.DateTime.UtcNow + ts;
        }

        /// <summary>
        /// A mirror of queuedEvents.Count, updated at each change to the list and exposed through
        /// QueuedEventCount.
        /// </summary>
        private int queuedEventCount = 0;
        private int maxEventsPerPackage = 50;
        private bool disableServerTracking;
        /// <summary>
        /// On by default, so failed packages are retried unless a caller turns this off.
        /// </summary>
        private bool retryOnServerFailure = true;
        /// <summary>
        /// The one queue shared by every path. It is cleared in place and never replaced.
        /// </summary>
        private readonly List<EtsRequestMessage.TrackingEvent> queuedEvents = new List<EtsRequestMessage.TrackingEvent>();

        /// <summary>
        /// Raised when a package of events reached the tracking server (or failed to).
        /// </summary>
        public event EventHandler<EtsRequestMessage> PackageSent;
        /// <summary>
        /// Raised from the catch in SendPackageAsync when the send throws. The no-session path does
        /// not raise it.
        /// </summary>
        public event EventHandler<EtsRequestMessage> PackageFailed;

        /// <summary>
        /// The events waiting for the next package.
        /// </summary>
        public int QueuedEventCount
        {
            get { return queuedEventCount; }
        }
        /// <summary>
        /// default(DateTime) is the sentinel for "no send scheduled". AddEventToQueue and
        /// OnConstantUpdate both test for it.
        /// </summary>
        protected System.DateTime nextSendDate = default(System.DateTime);
        /// <summary>
        /// Default send interval in seconds, used for both the first deadline and the retry delay.
        /// </summary>
        private int sendIntervalSeconds = 30;
        public bool IsTrackingPeripheralUsage { [MethodImpl(MethodImplOptions.NoInlining)] set { /* disabled */ } }

        private string lastAccountId = null;
        private bool socialTrackingEnabled = false;
        public bool IsConnectToSocialNetworkTracked { [MethodImpl(MethodImplOptions.NoInlining)] set { /* disabled */ } }

        public bool IsTrackingTimeLimitedEvents { [MethodImpl(MethodImplOptions.NoInlining)] set { /* disabled */ } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        { }

        /// <summary>
        /// A protected shortcut for subclasses, with exactly the queuing rules of TrackServerEvent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void TrackEvent(uint id, object data)
        {
            TrackServerEvent(id, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileComponent_LoadedOnServer(object sender, ProfileComponent.ProfileEventArgs e)
        { /* disabled functions*/}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileComponent_UnLoadedOnServer(object sender, ProfileComponent.ProfileEventArgs e)
        { /* disabled functions*/}

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void RegisterProfileOnServer(ProfileComponent clientProfile)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void UnregisterProfileOnServer(ProfileComponent clientProfile)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void InitIAPGameParameter();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterProfileEvents(ProfileComponent profile)
        { /* disabled functions*/ }

        private static readonly string IS_BANNED_KEY = "ban_status";
        private static readonly string GAMECENTER_LAST_ACCOUNT_KEY = "GAMECENTER_LAST_ACCOUNT_KEY";
        private static readonly string SNS_PENDING_TRACKING_KEY = "SNS_PENDING_TRACKING";
        private static readonly string TLE_TRACKING_KEY;

        /// <summary>
        /// Tracks what FSs the player has connected.
        /// Should run at profile change and webservice revalidation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void TrackConnectToFedServices(BaseInteractionResult result);

        private bool isCrmRegistered = false;
        private bool isTimeLimitedEventsRegistered = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Crm_LoadedOnServer(object sender, UserComponentBase e)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Crm_UnloadedOnServer(object sender, UserComponentBase e)
        { /* disabled functions*/ }

        /* disabled function */
        protected virtual void RegisterCrm(CRMComponent crm)
        {}

        /* disabled function */
        protected virtual void UnregisterCrm(CRMComponent crm)
        {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterCrmEvents(CRMComponent crm)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Crm_OnPointCutActionTriggeredOnServer(object sender, CRMComponent.PointcutActionTriggeredArgs args)
        { /* disabled functions*/ }

        #region RPCs
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Client, true, false)]
        private void Crm_GiftAwarded(string actionId, string pointcutId, string args, string reward, int qty, string description = null, string bundle_items = null)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Client, true, false)]
        private void Crm_PointcutLogName(string pointcutId)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Client, true, false)]
        private void Crm_PointcutLogFull(string pointcutId, Dictionary<string, string> conditions)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Client, true, false)]
        private void Crm_PointcutLogStats(string pointcutStats)
        { /* disabled functions*/ }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Crm_CrmDataSet(object sender, CRMComponent.CrmDataSetArgs args)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TimeLimitedEvents_OnEventsReceived(object sender, System.EventArgs e)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void InputManager_OnDeviceConnect(IInputDevice obj)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void InputManager_OnDeviceDisconnect(IInputDevice obj)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void MenuManager_ScreenConnected()
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void MenuManager_ScreenDisconnected()
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Auth_TransferCodeAction(object sender, AuthenticationComponent.TransferCodeActionData e)
        { /* disabled functions*/ }

        private bool isSessionOpened = false;
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Authentication_OpenSessionSucceeded(AuthenticationComponent sender, Session session)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Authentication_OpenSessionFailed(object sender, System.Exception e)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnUserBanned(object sender, BannedFrom e)
        { /* disabled functions*/ }

        #region SOCIAL

        /// <summary>
        /// Virtual, so subclasses that override it receive the state, the network and the user id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void TrackConnectToSocialNetwork(BaseConnectionState state, BaseSocialNetwork network, string userid)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Social_ConflictResolved(object sender, SocialComponent.ConflictResolution resolved)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Social_LogoutEvent(object sender, SocialComponent.LoginEventData e)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Social_LoginEvent(object sender, SocialComponent.LoginEventData e)
        { /* disabled functions*/ }
        #endregion //SOCIAL

        #region LOADING TIME
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TrackLoadingTimeStarted(uint actionId, bool pauseInBackground = true)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TrackLoadingTimeFinished(uint actionId)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ResetLoadingTime(uint actionId)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void PauseLoadingTime(uint actionId)
        { /* disabled functions*/ }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ResumeLoadingTime(uint actionId)
        { /* disabled functions*/ }
        #endregion //LOADING_TIME


        /// <summary>
        /// Subclasses report ban placement or lifting. banWasTracked is protected state they can
        /// use alongside it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void TrackBanEvent(BaseBanAction action);

        /// <summary>
        /// nextInventoryStatus holds a trigger value for subclasses. Nothing shown here changes it
        /// from GAME_LAUNCH.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void TrackInventoryStatus(BaseInventoryTrigger trigger);
        
        /// <summary>
        /// Takes a BaseCredentialType, which is why that enum carries its warning about changing
        /// members.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void TrackFriendListChange(string credential, BaseCredentialType credential_type, int friend_amount);

        /// <summary>
        /// Protected lists that subclasses can fill. The capacity of 2 given to profiles is only a
        /// starting size, not a limit.
        /// </summary>
        protected System.Collections.Generic.List<CRMComponent> crms = new List<CRMComponent>();
        protected System.Collections.Generic.List<ProfileComponent> profiles = new List<ProfileComponent>(2);

        protected LocalStorageComponent storage = null;

        /// <summary>
        /// Holds CRM data as a JSON string. It starts as null, meaning none received.
        /// </summary>
        protected string /* JSON */ lastCrmData = null;
        protected bool friendListChangeTracked = false;

        protected bool banWasTracked = false;
        protected BaseInventoryTrigger nextInventoryStatus = BaseInventoryTrigger.GAME_LAUNCH;

        private static readonly uint PERIPHERAL_USAGE = 0xD4101;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected TrackingComponent()
        { /* disabled functions*/ }


        #region FAST ACCESS
        private static Dictionary<FastTokenKey, int> __FastAccessMap = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TrackingComponent()
        { /* disabled functions*/ }

        /// <summary>
        /// An explicit interface implementation, so it can be called only through an IFastAccess
        /// reference, not through a TrackingComponent one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        { /* disabled functions*/ }
        #endregion
    }
}
