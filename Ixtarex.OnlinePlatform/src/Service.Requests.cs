using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Where a service's requests go and how they are sent. A service is named by the key of the
    /// configuration's services map ("storage") or by a URL, with a base path under it; a service
    /// may also set its url outright. Requests go out through the session's Federation with the
    /// service's header and credential.
    /// </summary>
    public abstract partial class Service
    {
        public const string STORAGE_SERVICE = "storage";

        private readonly string service;
        private readonly string baseUrl;
        private readonly Credential? credential;
        private readonly string password;
        private readonly string headerKey;
        private readonly string headerValue;
        private string explicitUrl;

        /// <summary>
        /// Replies of GET requests sent through JsonCachedSendAsync, by URL.
        /// </summary>
        private readonly ConcurrentDictionary<string, JsonResponse> httpGetCache = new ConcurrentDictionary<string, JsonResponse>();

        protected Service(string service = null, string baseUrl = null, Credential? credential = null, string password = null,
            string headerKey = null, string headerValue = null)
        {
            this.service = service;
            this.baseUrl = baseUrl;
            this.credential = credential;
            this.password = password;
            this.headerKey = headerKey;
            this.headerValue = headerValue;
        }

        /// <summary>
        /// The base URL of the service's requests. Unless set, it is the service's URL (a URL as
        /// given, or the one the configuration names) with the base path appended, read anew each
        /// time so a changed configuration is followed.
        /// </summary>
        protected internal string url
        {
            get
            {
                if (explicitUrl != null)
                {
                    return explicitUrl;
                }
                string root = service;
                if (service != null && !service.Contains("://"))
                {
                    foreach (var known in OnlineService.FedServices)
                    {
                        if (string.Equals(known.Name, service, StringComparison.OrdinalIgnoreCase))
                        {
                            root = known.GetPath(null, Session, null, null, null, Federation.Protocol.Unspecified).ToString();
                        }
                    }
                }
                return (root ?? string.Empty).TrimEnd('/') + "/" + (baseUrl ?? string.Empty).Trim('/');
            }
            set
            {
                explicitUrl = value;
            }
        }

        /// <summary>
        /// How the social services read whole objects: nulls and unknown members are ignored.
        /// </summary>
        protected Newtonsoft.Json.JsonSerializerSettings DefaultSimpleJsonSettings
        {
            get
            {
                return new Newtonsoft.Json.JsonSerializerSettings
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                    MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore,
                };
            }
        }

        protected string BaseUrl
        {
            get { return baseUrl; }
        }

        /// <summary>
        /// Sends the request with the service's header and credential and reads the reply as JSON.
        /// The status is not checked here.
        /// </summary>
        protected internal async Task<JsonResponse> SendAsync(FedRequestMessage request, CancellationToken ct)
        {
            if (headerKey != null)
            {
                request.Headers.TryAddWithoutValidation(headerKey, headerValue);
            }
            if (credential.HasValue && credential.Value.IsValid && request.Headers.Authorization == null)
            {
                var basic = Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.Value.FormattedCredential + ":" + password));
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", basic);
            }
            var federation = Federation;
            if (federation == null)
            {
                throw new InvalidOperationException(GetType().Name + " is not attached to a session; get it through Session.GetService.");
            }
            var response = await federation.SendRequestAsync(request, ct);
            return await JsonResponse.ReadFromHttpResponse(response, ct);
        }

        /// <summary>
        /// Sends a request that must succeed (the social services', the BanTool's); a status outside
        /// 200–299 throws a RequestException.
        /// </summary>
        protected async Task<JsonResponse> SocialSendAsync(FedRequestMessage request, CancellationToken ct)
        {
            var response = await SendAsync(request, ct);
            if (!response.IsSuccessful)
            {
                throw new RequestException(response.statusCode, response.statusText, response.Message);
            }
            return response;
        }

        /// <summary>
        /// Sends the request and reads the reply's body as a T; a failed request throws a
        /// RequestException.
        /// </summary>
        protected async Task<ObjectResponse<T>> SendAsObjectAsync<T>(FedRequestMessage request, CancellationToken ct)
        {
            return new ObjectResponse<T>(await SocialSendAsync(request, ct));
        }

        /// <summary>
        /// A GET already answered successfully is answered again from the cache; other requests
        /// are sent.
        /// </summary>
        protected async Task<JsonResponse> JsonCachedSendAsync(FedRequestMessage request, CancellationToken ct)
        {
            JsonResponse cached;
            var key = request.Method == System.Net.Http.HttpMethod.Get ? await request.GetRequestString() : null;
            if (key != null && httpGetCache.TryGetValue(key, out cached))
            {
                return cached;
            }
            var response = await SendAsync(request, ct);
            if (key != null && response.IsSuccessful)
            {
                httpGetCache[key] = response;
            }
            return response;
        }

        protected Task InvalidateHttpGetCacheAsync(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            httpGetCache.Clear();
            return Task.CompletedTask;
        }
    }
}
