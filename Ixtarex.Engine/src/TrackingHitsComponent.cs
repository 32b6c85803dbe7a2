/*
 * Sends loading hits to the online platform's tracking service and reacts to push notifications.
 * OnStart subscribes to the world's focus event and fires a check with reason "OnStart", and each
 * later focus gain fires another; both are fire-and-forget tasks whose errors are caught inside
 * CheckForRedirectFile and passed to OnRedirectFailed. A notification whose JSON user data has an
 * "igpcode" field sets off a second path: build the code's loading address from the tracking root,
 * resolve it with a HEAD request, then GET the resolved address. Native hit entry points are bound
 * to symbols in the running process.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Ixtarex.Util;
using System.Xml.Serialization;
using System.Xml;
using Component = Ixtarex.Engine.Component;
using Ixtarex.Engine.Notifications;
using global::System.Threading;
using System.Net.Http;
using global::System.IO;
using global::System.Net;
using global::System.IO.Compression;
using global::System.Xml.Linq;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(true)]
    [Component("Online Platform/Business/Tracking Hits", false)]
    public partial class TrackingHitsComponent : Component, IDisposable, INativeReference, IFastAccess
    {
        /// <summary>
        /// Category under which OnRedirectFailed writes its info line.
        /// </summary>
        public const string TrackingHitsLogCategory = "TrackingHits";

        /// <summary>
        /// Relative path of the loading hit: CheckForRedirectFile sends it as the request
        /// directory, and IGPCODELoadingUrl appends it to the tracking root.
        /// </summary>
        public const string LoadingHitBaseUrlDirectory = "redir/iphoneloading.php";

        private bool isFirstTime = true;
        private NotificationComponent notificationComponent;
        [TemplateIgnore(true)]
        private nint self;
        private bool autoDestroy;
        private bool disposed;
        /// <summary>
        /// The field keeps the value so OnDestroy can detach the handler from the same component it
        /// was attached to.
        /// </summary>
        private NotificationComponent NotificationComponent
        {
            set
            {
                notificationComponent = value;
                if (value != null)
                {
                    value.NotificationReceived += NotificationReceiver_NotificationReceived;
                }
            }
        }

        /// <summary>
        /// The world's authentication, whose open-session state tells when a session's opening
        /// asks for a check.
        /// </summary>
        private AuthenticationComponent Authentication
        {
            get { return World?.Authentication; }
        }
        #region Methods

        /// <summary>
        /// The discard starts the check without awaiting it; the check catches its own exceptions.
        /// </summary>
        public override void OnStart()
        {
            World.OnFocusGained += World_AppFocusGained;
            _ = CheckForRedirectFile("OnStart");
        }


        /// <summary>
        /// Pairs with OnStart, so a focus gain after stopping sends no hit.
        /// </summary>
        public override void OnStop()
        {
            World.OnFocusGained -= World_AppFocusGained;
        }

        /// <summary>
        /// The notification handler is detached before Dispose2 runs, so no later notification
        /// reaches a destroyed component.
        /// </summary>
        protected override void OnDestroy()
        {
            if (notificationComponent != null)
            {
                notificationComponent.NotificationReceived -= NotificationReceiver_NotificationReceived;
            }

            Dispose2(false);
        }
        /// <summary>
        /// Because this is async void, a caller cannot observe its exceptions, so all of them are
        /// caught below and logged; a malformed JSON payload lands there too. For example, user
        /// data {"igpcode":"ABC"} yields the code "ABC".
        /// </summary>
        async void NotificationReceiver_NotificationReceived(object sender, Notification e)
        {
            try
            {
                var igpcode = null as string;
                // The notification's user data is its JSON payload.
                var payload = string.IsNullOrEmpty(e.UserData) ? null : JObject.Parse(e.UserData);

                if (payload != null && payload.TryGetValue("igpcode", out var jIgpCode))
                {
                    igpcode = jIgpCode?.ToString();
                }

                var igpCodeUrl = null as string;
                // Only a present code leads to the redirect and fetch, and the return skips the
                // default log line.
                if (igpcode != null)
                {
                    // The address task is passed unawaited; GetFinalRedirectUrlWithTimeout awaits
                    // it before building its request.
                    igpCodeUrl = await GetFinalRedirectUrlWithTimeout(IGPCODELoadingUrl($"{igpcode}", CancellationToken.None));
                    await Log.All("RedirectFile", $"_igpCodeUrl: {igpCodeUrl}");

                    await Log.All("RedirectFile", $"_igpCodeUrl: {igpCodeUrl}");
                    // A non-success status throws here and reaches the catch below.
                    await Get(igpCodeUrl);

                    return;
                }

                // Reached when the user data is empty or has no igpcode field.
                await Log.All("RedirectFile", $"Notification => Json: default, IGPCode: {igpcode}");
            }
            catch (Exception ex)
            {
                await Log.Exception($"NotificationReceiver_NotificationReceived: {ex.Message}");
            }
        }
        void World_AppFocusGained()
        {
            _ = CheckForRedirectFile("App FocusGained");
        }

        /// <summary>
        /// A session opening sends a hit only while authentication is in the CheckIBSCreated state;
        /// any other state returns at once.
        /// </summary>
        void Authentication_OpenSessionSucceeded(AuthenticationComponent sender, Session session)
        {
            if (Authentication.OpenSessionState != AuthenticationComponent.OpenSessionStates.CheckIBSCreated)
                return;
            _ = CheckForRedirectFile("OpenSession");
        }

        #endregion

        void SaveOfflineLaunchResume(bool wasRequestSuccess, bool wasLaunch)
        {
        }

        /// <summary>
        /// Sends the loading hit to the tracking service, telling why it is sent; a failure is
        /// reported through OnRedirectFailed.
        /// </summary>
        async Task CheckForRedirectFile(string reason)
        {
            // The request waits for platform initialization, goes to the Tracking service with no
            // session, and carries the reason as a query parameter. A non-success status throws in
            // EnsureSuccessStatusCode, so the outcome is recorded as failed and OnRedirectFailed
            // receives it; the second flag tells whether this was the start check.
            try
            {
                var federation = await World.OnlinePlatform.Initialization;
                var request = new FedRequestMessage(OnlineService.Tracking, LoadingHitBaseUrlDirectory, (Session)null);
                request.AddQueryParameterString("reason", reason);
                var response = await federation.SendRequestAsync(request, CancellationToken.None);
                response.EnsureSuccessStatusCode();
                SaveOfflineLaunchResume(true, reason == "OnStart");
            }
            catch (Exception e)
            {
                SaveOfflineLaunchResume(false, reason == "OnStart");
                OnRedirectFailed(new ResultWithException(false, e));
            }
        }

        /// <summary>
        /// The address of the tracking service's loading hit for the promotion code.
        /// </summary>
        async Task<string> IGPCODELoadingUrl(string igpcode, CancellationToken ct)
        {
            // The trailing slash of the root is trimmed so exactly one slash joins it to the path,
            // and the code is escaped. For example, root "R/" and code "a b" give
            // "R/redir/iphoneloading.php?igpcode=a%20b".
            var federation = await World.OnlinePlatform.Initialization;
            string root = await federation.GetServiceUrlAsync(OnlineService.Tracking, ct);
            return root.TrimEnd('/') + "/" + LoadingHitBaseUrlDirectory + "?igpcode=" + Uri.EscapeDataString(igpcode);
        }

        /// <summary>
        /// The address the given one leads to once its redirections are followed, asked through
        /// the federation, within its request time limit.
        /// </summary>
        async Task<string> GetFinalRedirectUrlWithTimeout(Task<string> url)
        {
            // HEAD fetches only headers; the result is the URI of the request message attached to
            // the response, and the response is disposed after reading it.
            var federation = await World.OnlinePlatform.Initialization;
            using (var response = await federation.SendRequestAsync(new FedRequestMessage(System.Net.Http.HttpMethod.Head, await url), CancellationToken.None))
                return response.RequestMessage.RequestUri.ToString();
        }

        /// <summary>
        /// The hit: the address is fetched through the federation.
        /// </summary>
        async Task Get(string url)
        {
            // The response is only checked for success and then disposed; its body is not read.
            var federation = await World.OnlinePlatform.Initialization;
            using (var response = await federation.SendRequestAsync(new FedRequestMessage(System.Net.Http.HttpMethod.Get, url), CancellationToken.None))
                response.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Overridable; the message is "OnRedirectFailed: " plus the result's message, or just
        /// "OnRedirectFailed" when that message is null.
        /// </summary>
        protected virtual void OnRedirectFailed(ResultWithException result)
        {
            var msg = "OnRedirectFailed" + (result.Message != null ? ": " + result.Message : "");
            Log.Info(msg, TrackingHitsLogCategory);
        }
        #region IDisposable
        /// <summary>
        /// Hands out the stored native handle held in self.
        /// </summary>
        [TemplateIgnore(true)]
        nint INativeReference.Self
        {
            get { return self; }
        }

        protected event Action Disposing;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(nint _self, bool autoDestroy = true)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CloseHandle()
        {
        }

        void IDisposable.Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        protected virtual void Dispose2(bool disposing)
        {
        }
        #endregion

        /// <summary>
        /// "__Internal" binds to symbols linked into the running executable rather than a separate
        /// library, using the C calling convention.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingHitsComponent_Destruct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingHitsComponent_Destruct(nint self);

        /// <summary>
        /// The strings are marshalled by the default interop rules; the base address is the last
        /// argument.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingHitsComponent_HitLaunched")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingHitsComponent_HitLaunched(string gameCode, string gameVersion, string gameLanguage, int languageIndex, string ggi, string baseUrl);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HitLaunched(string gameCode, string gameVersion, string gameLanguage, int languageIndex, string ggi, string baseUrl)
        {
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrackingHitsComponent_HitResumed")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void TrackingHitsComponent_HitResumed(string gameCode, string gameVersion, string gameLanguage, int languageIndex, string ggi, string baseUrl);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HitResumed(string gameCode, string gameVersion, string gameLanguage, int languageIndex, string ggi, string baseUrl)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    }

}
