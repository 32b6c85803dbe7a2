/*
 * Logs the game's player in to the online platform and keeps the resulting Session, with flags
 * recording why a login failed. Device facts come once from native code as JSON into
 * DeviceInfosImpl, and its GDID, or a device id given on the command line, feeds the login.
 * OnStart and OnUpdate call _Connect, which runs ConnectAsync through the shared openSession task.
 * That path runs _InitiateSessionWithFederation: it federates the device, awaits the device id,
 * opens the session in _InitiateSession, stores a token credential and fetches the session's
 * configuration. Refusals and bans go through OnOpenSessionFailed and OnUserBanned, which set
 * IsUpgradeRequired, IsMaintenanceBlock, IsFullyBanned and OpenSessionState and then raise
 * OpenSessionFailed. The transfer-code methods send federation requests that save, generate, use
 * or check a code, and the save reports each stage through TransferCodeAction.
 */
namespace Ixtarex.Engine
{
    using System.Threading;

    using System.Net;
    using System.Net.Http;

    using Ixtarex.Sequences;
    using Ixtarex.OnlinePlatform;
    using static Ixtarex.OnlinePlatform.Configuration;

    using Ixtarex.Util;

    using Ixtarex.Aspects;
    using Ixtarex.Collections;
    using Ixtarex.Templates;
    using Ixtarex.Logs;

    using System;
    using System.ComponentModel;

    using System.IO;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using Ixtarex.Engine.IO;
    using System.IO.Compression;


    [KeepInHeadlessMode(true)]
    [Component("Online Platform/Authentication", false)]
    public partial class AuthenticationComponent : Component, IDisposable, INativeReference, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Device facts read from the native side. GDID is a task so callers await it;
        /// DeviceInfosImpl completes that task while it is being built, so any instance that is
        /// handed out already holds the value.
        /// </summary>
        public interface IDeviceInfos
        {
            string Model { get; }
            string Carrier { get; }
            string Country { get; }
            string Language { get; }
            string Firmware { get; }
            string GLDID { get; }
            Task<string> GDID { get; }
            uint Width { get; }
            uint Height { get; }
            string ResolutionStr { get; }
        }

        /// <summary>
        /// How far reading the device infos got.
        /// </summary>
        enum StartSequence
        {
            /// <summary>
            /// Each value names the last group of fields read without error. First means Model or
            /// Carrier failed, and GD means only Width or Height remained.
            /// </summary>
            First,
            ModelOK,
            FW,
            GLD,
            GD,
        }

        class DeviceInfosImpl : IDeviceInfos
        {
            /// <summary>
            /// Completed once in the constructor. GDID hands out its Task, so awaiting
            /// DeviceInfos.GDID never waits on later input.
            /// </summary>
            public TaskCompletionSource<string> gdidTcs { get; } = new TaskCompletionSource<string>();

            public string Model { get; }
            public string Carrier { get; }
            /// <summary>
            /// Country and Language have private setters because Update can rewrite them after
            /// construction.
            /// </summary>
            public string Country { get; private set; }
            public string Language { get; private set; }
            public string Firmware { get; }
            public string GLDID { get; }
            public uint Width { get; }
            public uint Height { get; }
            public Task<string> GDID { get { return gdidTcs.Task; } }
            public string ResolutionStr { get { return $"{Width}x{Height}"; } }

            /// <summary>
            /// Reads the fields in a fixed order and advances s after each group, so the wrapped
            /// exception says where reading stopped. A missing string key only leaves its property
            /// null, while a missing or non-numeric Width or Height throws.
            /// </summary>
            public DeviceInfosImpl(JObject obj)
            {
                StartSequence s = StartSequence.First;

                try
                {
                    Model = (string)obj["Model"];
                    Carrier = (string)obj["Carrier"];
                    s = StartSequence.ModelOK;

                    Firmware = (string)obj["Firmware"];
                    s = StartSequence.FW;

                    GLDID = (string)obj["GLDID"];
                    s = StartSequence.GLD;

                    gdidTcs.SetResult((string)obj["GDID"]);
                    s = StartSequence.GD;

                    // Casting a missing key to uint throws. Example: {"Model":"X","Carrier":"Y"}
                    // gets through every string read, so s is GD, and it fails here with "(X) GD
                    // Failed, properties=Model,Carrier".
                    Width = (uint)obj["Width"];
                    Height = (uint)obj["Height"];
                }
                catch (Exception e)
                {
                    // Lists every key that was present, so the message shows which fields the
                    // native JSON actually carried.
                    List<string> keys = obj.Properties().Select(x => x.Name).ToList();
                    throw new Exception($"({obj["Model"]}) {s} Failed, properties={string.Join(",", keys.ToArray())}", e);
                }

                // Runs only after every required field was read, so Country and Language are set
                // even for a freshly built object.
                Update(obj);
            }

            /// <summary>
            /// Can be called again with newer JSON. A key missing from that JSON sets its property
            /// to null rather than keeping the old value.
            /// </summary>
            public void Update(JObject obj)
            {
                Country = (string)obj["Country"];
                Language = (string)obj["Language"];
            }
        }

        /// <summary>
        /// Payload of TransferCodeAction. Action is a stage name such as "save_state", "save_ok",
        /// "save_bad" or "save_error", and Code is the transfer code involved. Every raise in this
        /// class passes null for Result.
        /// </summary>
        public class TransferCodeActionData
        {
            public string Action { get; }
            public string Code { get; }
            public HttpStatusCode? Result { get; }

            public TransferCodeActionData(string action, string code, HttpStatusCode? result)
            {
                Action = action;
                Code = code;
                Result = result;
            }
        }

        //=======================
        // STATIC METHODS
        //=======================

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void AuthenticationComponent_Destruct(IntPtr self);

        /// <summary>
        /// Each getter below passes the native handle self and reads the returned pointer as an
        /// ANSI C string. A zero pointer comes back from PtrToStringAnsi as null.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr AuthenticationComponent_GetAnonymousUsername(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr AuthenticationComponent_GetAnonymousPassword(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr AuthenticationComponent_GetAnonymousCredentialType(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr AuthenticationComponent_GetDeviceInfo_private(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr AuthenticationComponent_GetGDID_private(IntPtr self);

        //=======================
        // INSTANCE PROPERTIES
        //=======================

        private DeviceInfosImpl infos;
        /// <summary>
        /// The open session. Only _InitiateSession assigns it, on a successful login, and Mode,
        /// OnStart and OnUpdate test it.
        /// </summary>
        private Session session;
        private string superPassword;
        private bool isUpgradeRequired;
        private bool isMandatoryUpdate;
        private bool isMaintenanceBlock;
        /// <summary>
        /// Scope lists chosen by ConnectAsync. initialScopes, when set, wins over both per-side
        /// lists.
        /// </summary>
        private List<string> initialScopesClient;
        private List<string> initialScopesServer;
        private List<string> initialScopes;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Read from native code on every access. _InitiateSession uses it only when no credential
        /// is given on the command line.
        /// </summary>
        public string AnonymousPassword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Marshal.PtrToStringAnsi(AuthenticationComponent_GetAnonymousPassword(self));
            }
        }

        public string AnonymousUsername
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Marshal.PtrToStringAnsi(AuthenticationComponent_GetAnonymousUsername(self));
            }
        }

        protected string DeviceInfo_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Marshal.PtrToStringAnsi(AuthenticationComponent_GetDeviceInfo_private(self));
            }
        }

        protected string GDID_private
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Marshal.PtrToStringAnsi(AuthenticationComponent_GetGDID_private(self));
            }
        }

        /// <summary>
        /// Read from the device once, on first use.
        /// </summary>
        [TemplateIgnore(true)]
        public IDeviceInfos DeviceInfos
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // If parsing or the constructor throws, the assignment never happens and infos
                // stays null, so the next access reads the device again.
                return infos ?? (infos = new DeviceInfosImpl(JObject.Parse(DeviceInfo_private)));
            }
        }

        [TemplateIgnore(true)]
        public LogContext DeviceLogContext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(LogContext);
            }
        }

        public LogContext LogContext
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(LogContext);
            }
        }

        [Browsable(true)]
        [TemplateIgnore(true)]
        public Session Session
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return session;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                // Private setter: only _InitiateSession stores a session, after ban checks pass.
                session = value;
            }
        }

        /// <summary>
        /// The offline login kept for the client (token and its pass); emptied when the server
        /// reports it expired, so the next authentication logs in anew.
        /// </summary>
        [TemplateIgnore(true)]
        public string ClientOfflineToken { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// ONLINE while a session is open, else OFFLINE when an offline token is kept, else NONE.
        /// </summary>
        [TemplateIgnore(true)]
        public AuthenticationMode Mode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only null is tested, so a session that has closed still counts as ONLINE until
                // another replaces it.
                return Session != null ? AuthenticationMode.ONLINE : !string.IsNullOrEmpty(ClientOfflineToken) ? AuthenticationMode.OFFLINE : AuthenticationMode.NONE;
            }
        }

        [TemplateIgnore(true)]
        public string ClientOfflineTokenPass { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [Browsable(true)]
        [TemplateIgnore(true)]
        public string Password
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
        }

        [TemplateIgnore(true)]
        public Task<string> DeviceId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A device id given on the command line stands for the device's own.
                var deviceId = GameApplication.Instance.Args.DeviceId;
                // Example: launched with a device id "abc", this returns a completed task of "abc"
                // and never reads the device. Otherwise the first call parses the device JSON, and
                // a bad JSON throws right here.
                return deviceId != null ? Task.FromResult(deviceId) : DeviceInfos.GDID;
            }
        }

        [Browsable(true)]
        [TemplateIgnore(true)]
        public string SuperPassword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
            }
        }

        [Browsable(true)]
        [TemplateIgnore(true)]
        public Credential SuperCredential
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Set by _InitiateSessionWithFederation to the opened session's access token with
                // the type "token".
                return superCredential;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
                superCredential = value;
            }
        }

        private Credential superCredential;

        [Browsable(true)]
        [TemplateIgnore(true)]
        public bool IsUpgradeRequired
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // OnOpenSessionFailed recomputes this on every failure, so a later failure of
                // another kind clears it.
                return isUpgradeRequired;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                isUpgradeRequired = value;
            }
        }

        [Browsable(true)]
        [TemplateIgnore(true)]
        public bool IsMandatoryUpdate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(bool);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
            }
        }

        [Browsable(true)]
        [TemplateIgnore(true)]
        public bool IsMaintenanceBlock
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Like IsUpgradeRequired, this is recomputed on each failure and is not cleared by
                // a successful login.
                return isMaintenanceBlock;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                isMaintenanceBlock = value;
            }
        }

        [Browsable(true)]
        [TemplateIgnore(true)]
        public bool CanMakeRequests
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return default(bool);
            }
        }

        /// <summary>
        /// Write-only inputs for ConnectAsync. They are read each time a connection starts, so a
        /// change applies to the next attempt.
        /// </summary>
        public List<string> InitialScopesClient { [MethodImpl(MethodImplOptions.NoInlining)]set { initialScopesClient = value; } }
        public List<string> InitialScopesServer { [MethodImpl(MethodImplOptions.NoInlining)]set { initialScopesServer = value; } }
        public List<string> InitialScopes { [MethodImpl(MethodImplOptions.NoInlining)]set { initialScopes = value; } }

        /// <summary>
        /// Set from the ban passed to OnUserBanned. While true, OnUpdate does not reconnect.
        /// </summary>
        public bool IsFullyBanned { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
        /// <summary>
        /// Forms the prefix of the anonymous credential string "type:username" built in
        /// _InitiateSession.
        /// </summary>
        public string AnonymousCredentialType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Marshal.PtrToStringAnsi(AuthenticationComponent_GetAnonymousCredentialType(self));
            }
        }


        //=======================
        // INSTANCE METHODS
        //=======================

        public delegate void OpenSessionHandler(AuthenticationComponent sender, Session session);

        /// <summary>
        /// Raised after Session is stored and OpenSessionState is CheckIBSCreated, so handlers can
        /// read Session.
        /// </summary>
        public event OpenSessionHandler OpenSessionSucceeded;
        /// <summary>
        /// Raised from OnOpenSessionFailed for refused logins, failed platform initialization,
        /// bans, and exceptions escaping ConnectAsync.
        /// </summary>
        public event EventHandler<Exception> OpenSessionFailed;

        public event EventHandler<TaskCompletionSource<bool>> WillLinkAccount;

        /// <summary>
        /// Raised by _saveCodeAndTokenAsync at each stage of saving a code.
        /// </summary>
        public event EventHandler<TransferCodeActionData> TransferCodeAction;

        public int DeviceIdTimeOut { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        /// <summary>
        /// Counts the reconnects OnUpdate starts after a session closes.
        /// </summary>
        private int retryCounter;
        /// <summary>
        /// Shared by ConnectAsync and ScheduleOpenSession, so a transfer-code check and a login
        /// never run at the same time.
        /// </summary>
        private NonConcurrentTask<ResultWithException> openSession;

        /// <summary>
        /// Native handle passed to every extern getter and exposed as INativeReference.Self.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self;

        private Action disposingHandlers;

        private bool autoDestroy;
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AuthenticationComponent()
        {
            // One login at a time: a second waits for the first.
            openSession = new NonConcurrentTask<ResultWithException>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NativeQuerySelfAlias()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitNativeOverrides()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeinitNativeOverrides()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Session_UserBanned(object sender, UserBannedException ex)
        {
            // Attached to each stored session in _InitiateSession, so a ban that arrives
            // mid-session takes the same path as a ban found at login.
            OnUserBanned(ex.BanInfo);
        }

        /// <summary>
        /// The player logs in as the game starts; a world played again keeps the session it has open
        /// (its components hold it).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            // _Connect returns at once and the login goes on as a task; OnUpdate's connecting flag
            // keeps it from starting twice.
            if (session == null)
                _Connect();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
        }

        /// <summary>
        /// A session that was open and got closed is opened again; one that never opened (a
        /// refused login, a ban) is not retried.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            // Runs every update. connecting stops a new attempt while one is still awaiting, so a
            // session that stays closed gets one try after each attempt ends. A null session means
            // the first login never succeeded, and it is not retried here.
            if (session != null && !session.IsOpen && !IsFullyBanned && !connecting)
            {
                retryCounter++;
                _Connect();
            }
        }

        /// <summary>
        /// True from the start of ConnectAsync until its finally block.
        /// </summary>
        private bool connecting;

        [Verb("Connect")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void _Connect()
        {
            // The task is discarded: ConnectAsync logs its outcome and raises OpenSessionFailed
            // itself, so callers do not wait.
            _ = ConnectAsync();
        }

        /// <summary>
        /// Opens the session with the scopes of this side (server or client); a failure is
        /// reported, and the next update tries again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task ConnectAsync()
        {
            // Set before the first await, so it is already true when _Connect returns and the next
            // OnUpdate sees it.
            connecting = true;
            // Example: initialScopes null, a server process and initialScopesServer ["server"]
            // give ["server"]. For a server whose initialScopesServer is null, the result is an
            // empty list, not the client list.
            var scopes = initialScopes ?? (GameApplication.Instance.Args.Server ? initialScopesServer : initialScopesClient) ?? new List<string>();
            try
            {
                // A false result (federation error, null device id, refused login, configuration
                // error) is only logged here. Refused logins and bans have already raised
                // OpenSessionFailed inside _InitiateSession.
                var result = await openSession.TaskFunc(() => _InitiateSessionWithFederation(scopes, CancellationToken.None));
                if (result.Result)
                    Log.Info("Logged in as " + Session.FedId);
                else
                    Log.Error("The login failed: " + result.Exception?.Message);
            }
            catch (Exception e)
            {
                // Exceptions thrown rather than returned, such as a bad device JSON from DeviceId,
                // reach the handlers this way.
                OnOpenSessionFailed(e);
            }
            finally
            {
                // In finally so the flag clears on every outcome and OnUpdate may try again.
                connecting = false;
            }
        }

        /// <summary>
        /// Overload that asks for the single scope "server".
        /// </summary>
        async Task<ResultWithException> _InitiateSessionWithFederation(CancellationToken ct)
        {
            List<string> initialScope = new List<string>();
            initialScope.Add("server");
            return await _InitiateSessionWithFederation(initialScope, ct);
        }

        /// <summary>
        /// Runs the full login in order: federate, get the device id, open the session, store the
        /// token credential, fetch configuration. Most failures come back as a ResultWithException
        /// holding an exception instead of being thrown.
        /// </summary>
        async Task<ResultWithException> _InitiateSessionWithFederation(List<string> initialScope, CancellationToken ct)
        {
            // The linked source cancels federation when either ct or shortCTS is cancelled. Both
            // sources are disposed once federation returns, so later steps watch ct alone.
            using (CancellationTokenSource shortCTS = new CancellationTokenSource())
            using (CancellationTokenSource linkedCTS = CancellationTokenSource.CreateLinkedTokenSource(ct, shortCTS.Token))
            {
                CancellationToken combineCT = linkedCTS.Token;

                var federation = await Federation.FederateDevice(initialScope, combineCT, Log);
                // Only a null result counts here; the federation's token is not used by this path.
                if (federation == null)
                {
                    return ResultWithException.SetException(new System.Exception("Federation errored"));
                }
            }

            string deviceId = await DeviceId;
            // Awaiting the device id takes no token, so cancellation is checked only after it
            // completes.
            if (ct.IsCancellationRequested == true)
            {
                return ResultWithException.SetException(new System.Exception("Client token canceled"));
            }

            if (deviceId == null)
            {
                return ResultWithException.SetException(new System.Exception("Device id is null"));
            }

            // Null covers both a refused login and a fully banned player; OpenSessionFailed has
            // already been raised for each.
            Session super_session = await _InitiateSession(deviceId, initialScope);
            if (super_session == null)
            {
                return ResultWithException.SetException(new Exception("The session did not open"));
            }

            SuperCredential = new Credential(super_session.AccessToken, "token");

            Log.Write("SuperToken received");

            // By this point Session is stored and OpenSessionSucceeded has been raised, so a
            // configuration error leaves the session in place while the result reports failure.
            var res = await super_session.Config.Fetch(ct);
            if (res == ConfigStatus.Success)
            {
                return ResultWithException.SetResult();
            }
            else
            {
                return ResultWithException.SetException(new Exception("configuration error"));
            }
        }

        /// <summary>
        /// Logs in through the world's federation: the credential given on the command line, else
        /// the device's anonymous one. A refused login (OpenSessionFailed raised) or a banned
        /// player's session gives null; otherwise the session is kept and OpenSessionSucceeded raised.
        /// </summary>
        async Task<Session> _InitiateSession(string deviceId, List<string> initialScope)
        {
            // Example: with no command-line credential, type "device" and username "u1" give the
            // credential "device:u1" and the native anonymous password. With a command-line
            // credential, args.Password is used as it is, even when null.
            var args = GameApplication.Instance.Args;
            var credential = new Credential(args.Credential ?? AnonymousCredentialType + ":" + AnonymousUsername);
            var password = args.Credential != null ? args.Password : AnonymousPassword;
            Session opened;
            // Opening is set before any await. Success moves the state to CheckIBSCreated, and a
            // refusal or ban moves it to Failed through OnOpenSessionFailed.
            OpenSessionState = OpenSessionStates.Opening;
            // Both awaits sit inside the try, so a failing platform initialization is handled like
            // a refused login.
            try
            {
                // The session talks through the world's federation once it is set up.
                opened = await Session.OpenAsync(credential, password, await World.OnlinePlatform.Initialization, deviceId, initialScope);
            }
            catch (Exception e)
            {
                OnOpenSessionFailed(e);
                return null;
            }
            // A fully banned player's session is neither stored nor subscribed; the first full ban
            // in its list drives OnUserBanned.
            if (opened.IsFullyBanned)
            {
                OnUserBanned(opened.BannedFroms.First(ban => ban.IsFullyBanned));
                return null;
            }
            // Subscribed before the session is stored and announced, so no later ban on it goes
            // unhandled.
            opened.UserBanned += Session_UserBanned;
            // Stored before OnOpenSessionSucceeded is raised, so handlers reading Session see the
            // new one.
            Session = opened;
            OpenSessionState = OpenSessionStates.CheckIBSCreated;
            OnOpenSessionSucceeded(opened);
            return opened;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Disconnect()
        {
            NativeQuerySelfAlias();
        }

        /// <summary>
        /// Builds a separate session from accessToken and PUTs the code to the save endpoint. It
        /// returns true only when the response reports success. Stage events go out in order:
        /// save_state, then save_ok, save_bad or save_error.
        /// </summary>
        private async Task<bool> _saveCodeAndTokenAsync(string accessToken, string transferCode, CancellationToken ct)
        {
            TransferCodeAction?.Invoke(this, new TransferCodeActionData("save_state", transferCode, null));

            try
            {
                // This local hides the component's Session field; the request uses the session
                // built from the given token.
                Session session = await Session.Create(accessToken, ct, Log);

                FedRequestMessage request = new FedRequestMessage(SecureRequestInfo<FederationTransferMessage>.New<FederationTransferMessage>().
                    SetAction(Ixtarex.OnlinePlatform.HttpMethod.PUT).
                    SetAPI("/fed/transfer/save").
                    SetBody(new FederationTransferMessage(){ transfer_code = transferCode }).
                    SetSession(session),
                    Log);

                var handler = new FederationHandler(request);
                // Cancelling ct disposes the handler. The registration ends with the block, so a
                // later cancel does not touch it.
                using(CancellationTokenRegistration ctr = ct.Register(() => handler.Dispose()))
                {
                    ResponseMessage resp = await handler.WaitForResponseAsync();
                    if (resp != null && resp.response != null && resp.response.success)
                    {
                        TransferCodeAction?.Invoke(this, new TransferCodeActionData("save_ok", transferCode, null));
                        return true;
                    }
                    TransferCodeAction?.Invoke(this, new TransferCodeActionData("save_bad", transferCode, null));
                }
            }
            catch (Exception ex)
            {
                TransferCodeAction?.Invoke(this, new TransferCodeActionData("save_error", transferCode, null));
                // Exceptions for which ShouldFlow is true are rethrown after save_error is raised;
                // the others end in false.
                if(ex.ShouldFlow())
                {
                    throw;
                }
            }
            return false;
        }

        /// <summary>
        /// A code a player takes to another device to carry the account over.
        /// </summary>
        public class TransferCode
        {
            public string Code { get; }

            public TransferCode(string code)
            {
                Code = code;
            }
        }

        /// <summary>
        /// Sends no session and no body. It returns a code only when the status is SUCCESS and the
        /// response holds a code, and null otherwise.
        /// </summary>
        public async Task<TransferCode> GenCode(CancellationToken ct)
        {
            // session-less request
            FedRequestMessage request = new FedRequestMessage(SecureRequestInfo<FederationTransferMessage>.New<FederationTransferMessage>().SetAction(Ixtarex.OnlinePlatform.HttpMethod.PUT).
                SetAPI("/fed/transfer/gen"), Log);

            var handler = new FederationHandler(request);
            using(CancellationTokenRegistration ctr = ct.Register(() => handler.Dispose()))
            {
                ResponseMessage resp = await handler.WaitForResponseAsync();
                if (resp != null && resp.status == OnlinePlatform.Request.Status.SUCCESS && resp.response != null && resp.response.code != null)
                {
                    return new TransferCode(resp.response.code);
                }
            }
            return null;
        }

        /// <summary>
        /// Sends the code under a session built from accessToken and hands back the response's
        /// status code for the caller to judge.
        /// </summary>
        private async Task<HttpStatusCode> _useTransferCodeAsync(string accessToken, string transferCode, CancellationToken ct)
        {
            Ixtarex.OnlinePlatform.Session session = await Session.Create(accessToken, ct, Log);

            FedRequestMessage request = new FedRequestMessage(SecureRequestInfo<FederationTransferMessage>.New<FederationTransferMessage>().
                SetAction(Ixtarex.OnlinePlatform.HttpMethod.PUT).
                SetAPI("/fed/transfer/use").
                SetBody(new FederationTransferMessage(){ transfer_code =  transferCode }).
                SetSession(session),
                Log);

            var handler = new FederationHandler(request);
            using(CancellationTokenRegistration ctr = ct.Register(() => handler.Dispose()))
            {
                ResponseMessage resp = await handler.WaitForResponseAsync();
                return resp.code;
            }
        }

        /// <summary>
        /// Runs inside ScheduleOpenSession so it never overlaps a login. It first logs in the
        /// anonymous player with no scope, which on success replaces Session and raises
        /// OpenSessionSucceeded. It then GETs the code's details and returns the response's user
        /// map, or null.
        /// </summary>
        public async Task<Dictionary<string, string>> GetTransferCodeDetails(string transferCode, CancellationToken ct)
        {
            return await ScheduleOpenSession(async () =>
            {
                // Calls the login directly rather than through openSession, since this work
                // already runs inside openSession.
                ResultWithException session = await LoginFullyAnonymous();
                if (session.Exception != null)
                {
                    return null;
                }

                // The anonymous login just stored its session here, so the check request goes out
                // under that player.
                var session1 = Session;

                FedRequestMessage request = new FedRequestMessage(SecureRequestInfo<FederationTransferMessage>.New<FederationTransferMessage>().
                    SetAction(Ixtarex.OnlinePlatform.HttpMethod.GET).
                    SetAPI("/fed/transfer/check").
                    SetQueryParams(new string[] { "key", "transfer_code" }, new string[] { transferCode }).
                    SetSession(session1),
                    Log);


                var handler = new FederationHandler(request);
                using(CancellationTokenRegistration ctr = ct.Register(() => handler.Dispose()))
                {
                    ResponseMessage resp = await handler.WaitForResponseAsync();
                    if (resp.response != null)
                    {
                        return resp.response.user;
                    }
                }
                return null;
            });
        }

        async Task<ResultWithException> InitiateUserFromCode(CancellationToken ct)
        {
            List<string> initialScope = new List<string>();
            initialScope.Add("user");
            return await InitiateUserFromCode(initialScope, ct);
        }
        /// <summary>
        /// Federates with the given scopes and needs a token back, then creates a user session from
        /// that token. The created session is not kept on the component; only success is returned.
        /// </summary>
        async Task<ResultWithException> InitiateUserFromCode(List<string> initialScope, CancellationToken ct)
        {
            var federation = await Federation.FederateDevice(initialScope, ct, Log);
            if (federation == null || federation.token == null)
            {
                return ResultWithException.SetException(new System.Exception("Federation failed with null token"));
            }

            Session user_session = await SessionForUser.Create(
                "https://onlineplatform.example/core/session/user",
                SessionForUser.Type.User, federation.token, ct, Log);

            return ResultWithException.SetResult();
        }

        /// <summary>
        /// Runs the work after any login under way, one at a time.
        /// </summary>
        async Task<T> ScheduleOpenSession<T>(Func<Task<T>> work)
        {
            // work's value leaves through the captured result, because openSession's tasks produce
            // ResultWithException. The wrapper reports success to openSession whenever work
            // completes.
            var result = default(T);
            await openSession.TaskFunc(async () =>
            {
                result = await work();
                return new ResultWithException(true);
            });
            return result;
        }

        /// <summary>
        /// Logs the device's anonymous player in, with no scope.
        /// </summary>
        Task<ResultWithException> LoginFullyAnonymous()
        {
            // An empty scope list and no cancellation; otherwise this is the same path
            // ConnectAsync takes.
            return _InitiateSessionWithFederation(new List<string>(), CancellationToken.None);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnOpenSessionSucceeded(Session session)
        {
            OpenSessionSucceeded?.Invoke(this, session);
        }

        /// <summary>
        /// A refused login: the reason is kept (an upgrade asked for, a maintenance) and
        /// OpenSessionFailed raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnOpenSessionFailed(Exception e)
        {
            // Both flags are recomputed on every failure. Example: a RequestException with status
            // 426 (UpgradeRequired) sets IsUpgradeRequired, and a later MaintenanceBlockException
            // sets IsMaintenanceBlock and clears it again.
            IsUpgradeRequired = (e as RequestException)?.StatusCode == HttpStatusCode.UpgradeRequired;
            IsMaintenanceBlock = e is MaintenanceBlockException;
            OpenSessionState = OpenSessionStates.Failed;
            OpenSessionFailed?.Invoke(this, e);
        }

        /// <summary>
        /// A ban from everything: the ban's assets are loaded for the screen that tells of it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnUserBanned(BannedFrom bannedFrom)
        {
            // Takes the ban's own flag, so a partial ban arriving mid-session clears IsFullyBanned
            // and lets OnUpdate reconnect. The assets are loaded before OpenSessionFailed is
            // raised, so its handlers can use them.
            IsFullyBanned = bannedFrom.IsFullyBanned;
            bannedFrom.LoadBanAssetsFromFile(World);
            OnOpenSessionFailed(new UserBannedException(bannedFrom));
        }

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The same handle the native getters receive.
                return self;
            }
        }

        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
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
        private void ApplyFastValue(object x)
        {
        }

        //=======================
        // SHADOW METHODS
        //=======================
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // token and level are ignored; only the value is passed on.
            this.ApplyFastValue(value);
        }

        /// <summary>
        /// The steps of opening a session: the login asked for, then the opened session's player
        /// checked as created (where OpenSessionSucceeded is raised), or the login refused.
        /// </summary>
        public enum OpenSessionStates
        {
            /// <summary>
            /// None holds until the first login starts. Failed is also reached through bans,
            /// because OnUserBanned calls OnOpenSessionFailed.
            /// </summary>
            None,
            Opening,
            CheckIBSCreated,
            Failed,
        }

        /// <summary>
        /// How far opening the session got.
        /// </summary>
        [TemplateIgnore(true)]
        public OpenSessionStates OpenSessionState { get; private set; }
    }
}
