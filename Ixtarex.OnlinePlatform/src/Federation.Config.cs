using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The configuration side of Federation: the eve_config and the datacenters list fetched from
    /// the environment switcher, the service URLs taken from it, and the last steps before a request
    /// goes out (its URI and the session's token).
    /// </summary>
    public partial class Federation
    {
        private Configuration configuration;

        /// <summary>
        /// The encoding replies are decoded with.
        /// </summary>
        public static readonly Encoding Encoding = new UTF8Encoding(false);

        public static readonly string ProductVersion = typeof(Federation).Assembly.GetName().Version.ToString();

        /// <summary>
        /// The project the game is registered under, from the configuration's "project_id".
        /// </summary>
        /// <summary>
        /// A client's platform configuration: the environment switcher it starts with, the country
        /// of the datacenter it prefers, its federations (fheds: a client id and the environment
        /// switcher that serves it) and the base URL of the umbrella federation's configuration.
        /// </summary>
        public class PlatformConfig
        {
            public string EnvironmentSwitcher { get; internal set; }
            public string Country { get; internal set; }
            public System.Collections.Generic.Dictionary<string, string> Fheds { get; internal set; }
            public string FhedBaseUrl { get; internal set; }
        }

        /// <summary>
        /// The environment switcher the program is set to (its command line, else its online
        /// platform's template); LoadConfig takes it.
        /// </summary>
        public static string EnvironmentSwitcherSetting { get; set; }

        /// <summary>
        /// The platform configuration of a client: the environment switcher of the setting serves
        /// its one federation and the umbrella federation's configuration; the country is the one
        /// of the datacenter it prefers (GET {environment switcher}/datacenters/{client id}). With
        /// no switcher set, it lists no federation.
        /// </summary>
        public static async Task<PlatformConfig> LoadConfig(string clientId, CancellationToken ct)
        {
            var switcher = EnvironmentSwitcherSetting;
            var conf = new PlatformConfig { EnvironmentSwitcher = switcher, Fheds = new System.Collections.Generic.Dictionary<string, string>(), FhedBaseUrl = switcher };
            if (string.IsNullOrEmpty(switcher))
            {
                return conf;
            }
            conf.Fheds[clientId] = switcher;
            using (var client = new HttpClient())
            {
                var reply = await client.GetStringAsync(new Uri(switcher.TrimEnd('/') + "/datacenters/" + Uri.EscapeDataString(clientId)), ct);
                conf.Country = new Datacenters(reply).Preferred.Country;
            }
            return conf;
        }

        /// <summary>
        /// The datacenter the requests go to; null until one is chosen.
        /// </summary>
        public string DataCenter
        {
            get { return datacenterName; }
        }

        public long ProjectId
        {
            get { return configuration == null ? 0 : configuration.Config.Value<long?>("project_id") ?? 0; }
        }

        /// <summary>
        /// GET {environment switcher}/config/{client id}: the eve_config. Its services become the
        /// URLs of the OnlineServices, and ConfigurationReceived fires. Loaded once unless reload
        /// is asked for.
        /// </summary>
        public async Task<Configuration> LoadConfigurationAsync(CancellationToken ct, bool reload = false)
        {
            if (loadConfig == null || reload)
            {
                loadConfig = new SharedTask<Configuration>(true);
            }
            return await loadConfig.TaskFunc(async () =>
            {
                var uri = new Uri(EnvironmentSwitcher.TrimEnd('/') + "/config/" + Uri.EscapeDataString(ClientId));
                using (var request = new FedRequestMessage(uri, datacenterName, ClientId))
                {
                    if (datacenterName != null)
                    {
                        request.AddQueryParameterString("datacenter", datacenterName);
                    }
                    var response = await SendRequestAsync(request, ct);
                    response.EnsureSuccessStatusCode();
                    var received = new Configuration(await response.Content.AsString());
                    foreach (var service in OnlineService.FedServices)
                    {
                        string url;
                        if (received.Services.TryGetValue(service.Name, out url))
                        {
                            CacheService(service, url);
                        }
                    }
                    configuration = received;
                    OnConfigurationReceived(received);
                    return received;
                }
            });
        }

        /// <summary>
        /// GET {environment switcher}/datacenters/{client id}. Without a datacenter of its own, or
        /// with UseDefaultDatacenter, the Federation takes the preferred one and DatacenterChanged
        /// fires.
        /// </summary>
        public async Task<Datacenters> LoadDatacentersAsync(CancellationToken ct)
        {
            var uri = new Uri(EnvironmentSwitcher.TrimEnd('/') + "/datacenters/" + Uri.EscapeDataString(ClientId));
            using (var request = new FedRequestMessage(uri, datacenterName, ClientId))
            {
                var response = await SendRequestAsync(request, ct);
                response.EnsureSuccessStatusCode();
                var datacenters = new Datacenters(await response.Content.AsString());
                OnDatacentersReceived(datacenters);
                if (datacenterName == null || UseDefaultDatacenter)
                {
                    ChangeDatacenter(datacenters.Preferred.Name);
                }
                return datacenters;
            }
        }

        /// <summary>
        /// Switching datacenter drops every service URL; the next LoadConfigurationAsync asks for
        /// the new datacenter's.
        /// </summary>
        public void ChangeDatacenter(string name)
        {
            if (name == datacenterName)
            {
                return;
            }
            DatacenterName = name;
            loadConfig = null;
            OnDatacenterChanged(name);
        }

        /// <summary>
        /// The service's URL, loading the configuration first when it is not known yet.
        /// </summary>
        public async Task<string> GetServiceUrlAsync(OnlineService service, CancellationToken ct)
        {
            string url;
            if (!OnlineService.TryGetUrl(service.Name, out url))
            {
                await LoadConfigurationAsync(ct);
                OnlineService.TryGetUrl(service.Name, out url);
            }
            return url;
        }

        /// <summary>
        /// The base of the session services (holos-sessions, wall): the configuration's "lps"
        /// service.
        /// </summary>
        public string GetLPSBase()
        {
            string url = null;
            if (configuration == null || !configuration.Services.TryGetValue("lps", out url))
            {
                throw new InvalidOperationException("The configuration names no 'lps' service; load it first.");
            }
            return url;
        }

        /// <summary>
        /// Sends a request for the session and reads its JSON reply; a status outside 200–299
        /// throws a RequestException.
        /// </summary>
        public async Task<JsonResponse> SendAsync(Session session, FedRequestMessage request, CancellationToken ct)
        {
            request.Bind(session);
            var response = await JsonResponse.ReadFromHttpResponse(await SendRequestAsync(request, ct), ct);
            if (!response.IsSuccessful)
            {
                throw new RequestException(response.statusCode, response.statusText, response.Message);
            }
            return response;
        }

        /// <summary>
        /// Sends a request whose reply is read as it arrives (the alert stream): only the headers
        /// are awaited. The request stays pending until they come.
        /// </summary>
        internal async Task<HttpResponseMessage> SendStreamingAsync(FedRequestMessage request, CancellationToken ct)
        {
            PendingRequest.TryAdd(request, true);
            try
            {
                await PrepareAsync(request, ct);
                OnRequestStarted(request);
                return await requestHandler.SendAsync(request, ct, HttpCompletionOption.ResponseHeadersRead);
            }
            finally
            {
                OnRequestEnded(request);
                PendingRequest.TryRemove(request, out _);
            }
        }

        /// <summary>
        /// A relative path ("/matchmaker/rooms/list") goes to the service its first segment names
        /// in the configuration, else under the environment switcher. The session's token is added
        /// by FedRequestHandler, on each attempt.
        /// </summary>
        private async Task PrepareAsync(FedRequestMessage request, CancellationToken ct)
        {
            if (request.ResolvedUri == null)
            {
                var path = request.Path.TrimStart('/');
                var first = path.Split('/')[0];
                string root = null;
                if (configuration == null || !configuration.Services.TryGetValue(first, out root))
                {
                    root = EnvironmentSwitcher;
                }
                else
                {
                    path = path.Substring(first.Length).TrimStart('/');
                }
                request.ResolvedUri = new Uri(root.TrimEnd('/') + "/" + path);
            }
            if (request.RequestUri == null)
            {
                request.RequestUri = new Uri(await request.GetRequestString());
            }
            if (ClientId != null && !request.Headers.Contains("X-Client-Id"))
            {
                request.Headers.TryAddWithoutValidation("X-Client-Id", ClientId);
            }
        }

        /// <summary>
        /// A connection that failed outright may mean the service moved: its cached URL is dropped,
        /// the configuration is fetched again on the next load, and the request is tried once more.
        /// </summary>
        public InspectionResult Inspect(ResponseInspectorState state, HttpRequestMessage request, HttpResponseMessage response, Exception exception)
        {
            var fedState = (FedRetryInspectorState)state;
            if (exception is HttpRequestException && !fedState.ServiceRefreshed)
            {
                fedState.ServiceRefreshed = true;
                var fedRequest = request as FedRequestMessage;
                if (fedRequest != null && fedRequest.OnlineService.Name != null)
                {
                    DropCachedService(fedRequest.OnlineService);
                }
                loadConfig = null;
                return InspectionResult.Retry;
            }
            return InspectionResult.Ok;
        }

        public ResponseInspectorState GetInitialState()
        {
            return new FedRetryInspectorState();
        }
    }
}
