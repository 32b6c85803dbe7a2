/*
 * Routes outgoing FedRequestMessages through one RequestHandler and keeps each in a pending set
 * from before preparation until it finishes, so requests can be cancelled together. The
 * constructor registers the response inspectors and wires two handlers: an InstanceClosed
 * configuration cancels every pending request, and a datacenter change empties the service URL
 * cache. It then builds the handler and publishes it, with this federation, on the current
 * session. Service URLs are cached by service name as completed shared tasks, which can be
 * replaced or dropped one at a time.
 */
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using static System.Net.Http.HttpCompletionOption;
using static System.String;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Sends requests through one RequestHandler, tracks every in-flight FedRequestMessage so it
    /// can be cancelled, and caches service URLs keyed by the service's name.
    /// </summary>
    public partial class Federation : IDisposable, IResponseInspector
    {
        private string datacenterName;
        private int requestRetryCount;
        /// <summary>
        /// Starts null. CancelAllRequests cancels the current source, if any, and replaces it with
        /// a fresh one.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Built once by CreateRequestHandler, and the same instance is also set on the current
        /// session.
        /// </summary>
        RequestHandler requestHandler;
        private SharedTask<Configuration> loadConfig;
        private ConcurrentDictionary<Type, Service> services;

        public enum Protocol
        {
            Unspecified,
            HTTP,
            HTTPS,
        }

        /// <summary>
        /// The caches are created before the handlers that use them. The inspectors are registered
        /// before CreateRequestHandler hands ResponseInspector.Registered to the RequestHandler.
        /// </summary>
        public Federation(string clientId,
                          string environmentSwitcher,
                          string datacenter = null,
                          int defaultTimeoutMS = 300000,
                          int defaultRequestRetryCount = 3,
                          Protocol defaultProtocol = Protocol.Unspecified)
        {
            ServicesCache = new ConcurrentDictionary<string, SharedTask<string>>();
            PendingRequest = new ConcurrentDictionary<FedRequestMessage, bool>();

            new Credential.TokenInspector().Register();
            new Credential.SignatureInspector().Register();
            new Configuration.StatusInspector().Register();
            new FedRetryInspector(this);

            // Each pending request is cancelled through its own source, and requests without one
            // are skipped. The federation-level source is not touched here.
            ConfigurationReceived += (obj, configuration) =>
            {
                if (configuration.Status == Configuration.ConfigStatus.InstanceClosed)
                {
                    foreach (var pendingRequest in PendingRequest.Keys)
                    {
                        pendingRequest.CancellationTokenSource?.Cancel();
                    }
                }
            };

            // Every cached URL is dropped, so later lookups cannot reuse entries resolved before
            // the switch.
            DatacenterChanged += (obj, newDatacenterName) => { ServicesCache.Clear(); };

            DatacenterName = datacenter;
            ClientId = clientId;
            DefaultTimeoutMS = defaultTimeoutMS;
            EnvironmentSwitcher = environmentSwitcher;
            DefaultProtocol = defaultProtocol;
            RequestRetryCount = defaultRequestRetryCount;

            // Created last, so the handler gets the retry count set above.
            CreateRequestHandler();
        }

        /// <summary>
        /// The umbrella federation over a client's federations (fheds: a client id and the
        /// environment switcher that serves it): it serves the first of them, with this datacenter
        /// (null: none chosen yet), and joins the federations given.
        /// </summary>
        public Federation(System.Collections.Generic.List<Federation> federations, System.Collections.Generic.IDictionary<string, string> fheds, string datacenter)
            : this(System.Linq.Enumerable.First(fheds).Key, System.Linq.Enumerable.First(fheds).Value, datacenter)
        {
            // Runs after the chained constructor has finished, so the list receives a fully set-up
            // instance. Enumerable.First throws InvalidOperationException if fheds is empty, and
            // in that case nothing is added.
            federations.Add(this);
        }

        #region events

        public event Action<object, Configuration> ConfigurationReceived;

        protected virtual void OnConfigurationReceived(Configuration configuration)
        {
            ConfigurationReceived?.Invoke(this, configuration);
        }

        public event Action<object, Datacenters> DatacentersReceived;

        protected virtual void OnDatacentersReceived(Datacenters datacenters)
        {
            DatacentersReceived?.Invoke(this, datacenters);
        }

        public event Action<object, string> DatacenterChanged;

        protected virtual void OnDatacenterChanged(string newDatacenterName)
        {
            DatacenterChanged?.Invoke(this, newDatacenterName);
        }

        #endregion

        #region properties

        public string ClientId { get; set; }

        private string DatacenterName
        {
            get { return datacenterName; }
            set { datacenterName = value; }
        }

        public int DefaultTimeoutMS { private get; set; }

        public string EnvironmentSwitcher { private get; set; }

        public Protocol DefaultProtocol { private get; set; }

        /// <summary>
        /// Negative values are clamped to 0. The handler gets this value plus one as its attempt
        /// count, so the default of 3 gives 4 attempts. The int is passed by value, so a later
        /// change does not reach the handler built in the constructor.
        /// </summary>
        public int RequestRetryCount
        {
            private get { return requestRetryCount; }
            set { requestRetryCount = value < 0 ? 0 : value; }
        }

        private ConcurrentDictionary<string, SharedTask<string>> ServicesCache { set; get; }

        public bool UseDefaultDatacenter { set; private get; }

        /// <summary>
        /// Used as a concurrent set. The bool value is always true, and only the keys are read.
        /// </summary>
        private ConcurrentDictionary<FedRequestMessage, bool> PendingRequest
        {
            set;
            get;
        }
        
        #endregion

        #region event handler

        public event EventHandler<FedRequestMessage> RequestStarted;

        public event EventHandler<FedRequestMessage> RequestEnded;

        #endregion

        #region methods


        /// <summary>
        /// A point-in-time count that can change as soon as it is read.
        /// </summary>
        public int PendingRequestCount
        {
            get { return PendingRequest.Count; }
        }

        static FederationJsonSerializerSettings federationJsonSerializerSettings = 
            new FederationJsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            NullValueHandling = NullValueHandling.Ignore
        };

        /// <summary>
        /// The request is registered before sending so CancelAllRequests and InstanceClosed can
        /// reach it while it is in flight. The caller-info parameters are filled in by the compiler
        /// and are used only for logging. RequestStarted fires once the URI is set,
        /// just before the RequestHandler sends.
        /// </summary>
        public async Task<HttpResponseMessage> SendRequestAsync(FedRequestMessage requestMessage,
                                                                CancellationToken ct,
                                                                [CallerFilePath] string file = null,
                                                                [CallerMemberName] string member = null,
                                                                [CallerLineNumber] int line = 0)
        {
            // Left unassigned if anything in the try throws; the exception then propagates after
            // the finally block.
            HttpResponseMessage httpResponse;
            try
            {
                // Registered before PrepareAsync, so cancellation can also reach a request that is
                // still being prepared.
                PendingRequest?.TryAdd(requestMessage, true);

                await PrepareAsync(requestMessage, ct);
                OnRequestStarted(requestMessage);
                httpResponse = await requestHandler.SendAsync(requestMessage, ct);

                // Both log lines run only after a response arrives. A failed send skips them.
                Logger.LogDebug(
                    $"Request: HttpRequestMessage \n{new Request(requestMessage, file, member)}");
                Logger.LogInfo("Original response: HttpResponseMessage \n" + httpResponse.ToString());
            }
            finally
            {
                // Fires even when PrepareAsync threw and RequestStarted never fired, so
                // subscribers must not assume the two are paired.
                OnRequestEnded(requestMessage);

                PendingRequest
                    .TryRemove(requestMessage, out _);
            }

            return httpResponse;
        }

        public void CancelAllRequests()
        {
            cancellationTokenSource?.Cancel();
            cancellationTokenSource = new CancellationTokenSource();

            // The cancelled requests remove themselves in SendRequestAsync's finally block as
            // their sends unwind, so PendingRequestCount falls afterwards, not at once.
            foreach (var pendingRequest in PendingRequest.Keys)
            {
                pendingRequest.CancellationTokenSource?.Cancel();
            }
        }

        public void Dispose()
        {
            // Disposing cancels the federation's source and every pending request, through
            // CancelAllRequests.
            CancelAllRequests();
        }

        #endregion

        public class FedRetryInspectorState : ResponseInspectorState
        {
            internal bool ServiceRefreshed;
            internal bool TokenRefreshed;
        }

        protected void OnRequestStarted(FedRequestMessage request)
        {
            RequestStarted?.Invoke(this, request);
        }

        protected void OnRequestEnded(FedRequestMessage request)
        {
            RequestEnded?.Invoke(this, request);
        }

        // ---------------- Service cache -------------------

        internal void DropCachedService(OnlineService service)
        {
            // The key must match the one CacheService uses, the service's name. A missing key is a
            // no-op.
            ServicesCache?.TryRemove(service.Name, out _);
        }

        public void CacheService(OnlineService service, string url)
        {
            // The URL is set on OnlineService by name before it is cached. For example, caching
            // "a" twice first adds a completed task and then sets the result on the existing task.
            OnlineService.SetUrl(service.Name, url);
            ServicesCache.AddOrUpdate(service.Name, s =>
            {
                var task = new SharedTask<string>();
                task.SetResult(url);
                return task;
            }, (s, task) => task.SetTaskResult(url));
        }
        
        private void CreateRequestHandler()
        {
            // Requests pass through FedRequestHandler, which gets this federation, before reaching
            // the HttpClientHandler.
            var handler = new FedRequestHandler(this) { InnerHandler = new HttpClientHandler() };
            requestHandler = new RequestHandler(new HttpClient(handler), ResponseInspector.Registered, RequestRetryCount + 1);
            // This runs for every constructed Federation, so the most recently created one
            // replaces the session's handler and federation.
            IxtarexOnline.CurrentSession.RequestHandler = requestHandler;
            IxtarexOnline.CurrentSession.Federation = this;
        }
    }
}
