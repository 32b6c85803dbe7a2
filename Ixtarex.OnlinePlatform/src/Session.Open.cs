using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Logging in: POST {auth}/authorize with the credential, password, device and scopes gives
    /// an access token for those scopes, the federation id and the bans. Tokens are kept per set of
    /// scopes; a request for scopes no token covers logs in again for them.
    /// </summary>
    public partial class Session
    {
        /// <summary>
        /// Opens a session: the configuration is loaded when needed, then the credential logs in.
        /// A credential banned from everything raises UserBanned and the session stays closed.
        /// </summary>
        public static async Task<Session> OpenAsync(Credential credential, string password, Federation fed, string deviceId,
            List<string> initialScopes = null, CancellationToken ct = default(CancellationToken))
        {
            var session = new Session(fed, credential, password, deviceId);
            await session.OpenCoreAsync(initialScopes ?? new List<string>(), ct);
            return session;
        }

        /// <summary>
        /// A session that acts with an access token received already, with no login of its own:
        /// the requests sent with it carry that token. It talks through the Federation created
        /// last; log is what its lines are logged about.
        /// </summary>
        public static async Task<Session> Create(string accessToken, CancellationToken ct, object log)
        {
            var session = new Session(IxtarexOnline.CurrentSession.Federation, new Credential(), null, null);
            await session.Federation.GetServiceUrlAsync(OnlineService.Authentication, ct);
            session.accesstokens.Add(new AccessTokenRecord(new List<string>(), Task.FromResult(accessToken)));
            session.IsOpen = true;
            Log.Debug("A session acts with a given access token", "Online", log);
            return session;
        }

        /// <summary>
        /// Opens the session from a token received already: url is asked, with the token, for a
        /// session of the type, and its reply (access token, federation id, bans) opens it.
        /// </summary>
        protected async Task OpenFromTokenCoreAsync(string url, string type, string token, CancellationToken ct)
        {
            using (var request = new FedRequestMessage(HttpMethod.Post, url))
            {
                request.AddField("type", type);
                request.AddField("access_token", token);
                var response = await JsonResponse.ReadFromHttpResponse(await Federation.SendRequestAsync(request, ct), ct);
                if (!response.IsSuccessful)
                {
                    throw new RequestException(response.statusCode, response.statusText, response.Message);
                }
                var reply = response.ContentAsJObject;
                accesstokens.Add(new AccessTokenRecord(new List<string>(), Task.FromResult(reply.Value<string>("access_token"))));
                Opened(reply);
            }
        }

        protected async Task OpenCoreAsync(List<string> scopes, CancellationToken ct)
        {
            await Federation.GetServiceUrlAsync(OnlineService.Authentication, ct);
            var reply = await AuthorizeAsync(scopes, ct);
            Opened(reply);
        }

        /// <summary>
        /// Logs in with credential for another player (forUser; Me is the credential's own):
        /// the token then acts for that player, whose federation id becomes FedId.
        /// </summary>
        protected async Task OpenWithForUserCoreAsync(Credential credential, string deviceId, Credential forUser, List<string> scopes, CancellationToken ct)
        {
            Credential = credential;
            DeviceId = deviceId;
            Password = Password ?? (this as SessionForUser)?.SuperPassword;
            this.forUser = forUser.IsMe ? null : forUser.FormattedCredential;
            await Federation.GetServiceUrlAsync(OnlineService.Authentication, ct);
            Opened(await AuthorizeAsync(scopes ?? new List<string>(), ct));
        }

        private string forUser;

        private void Opened(JObject reply)
        {
            FedId = new Credential(reply.Value<string>("fed_id"));
            silo = reply.Value<string>("silo");
            var bans = reply["banned_from"] as JArray;
            BannedFroms = bans == null ? new List<BannedFrom>() : bans.ToObject<List<BannedFrom>>();
            if (IsFullyBanned)
            {
                var handler = userbanned;
                if (handler != null)
                {
                    handler(this, new UserBannedException(FullyBannedFrom));
                }
                return;
            }
            IsOpen = true;
            IxtarexOnline.CurrentSession.Session = this;
        }

        /// <summary>
        /// Logs in for the scopes and keeps the token; gives the whole reply.
        /// </summary>
        private async Task<JObject> AuthorizeAsync(IEnumerable<string> scopes, CancellationToken ct)
        {
            var scopeList = scopes.ToList();
            var completion = new TaskCompletionSource<string>();
            accesstokens.Add(new AccessTokenRecord(scopeList, completion.Task));
            try
            {
                using (var request = new FedRequestMessage(OnlineService.Authentication, "authorize", (Session)null))
                {
                    request.Method = HttpMethod.Post;
                    request.AddField("client_id", ClientId);
                    request.AddField("username", Credential.FormattedCredential);
                    request.AddField("password", Password);
                    request.AddField("device_id", DeviceId);
                    request.AddField("scope", string.Join(" ", scopeList));
                    if (forUser != null)
                    {
                        request.AddField("for_user", forUser);
                    }
                    var response = await JsonResponse.ReadFromHttpResponse(await Federation.SendRequestAsync(request, ct), ct);
                    if (!response.IsSuccessful)
                    {
                        throw new RequestException(response.statusCode, response.statusText, response.Message);
                    }
                    var accessToken = response.getString("access_token", true);
                    completion.SetResult(accessToken);
                    // The federation keeps the token the device was last given.
                    Federation.token = accessToken;
                    return response.ContentAsJObject;
                }
            }
            catch (Exception e)
            {
                completion.TrySetException(e);
                throw;
            }
        }

        /// <summary>
        /// A token whose scopes hold all those asked for; without one, the session logs in again
        /// for them.
        /// </summary>
        internal async Task<string> GetAccessTokenAsync(IEnumerable<string> scopes, CancellationToken ct)
        {
            var wanted = scopes == null ? new List<string>() : scopes.ToList();
            var record = accesstokens.FirstOrDefault(x => wanted.All(x.Scopes.Contains) && !x.AccessToken.IsFaulted);
            if (record != null)
            {
                return await record.AccessToken;
            }
            await AuthorizeAsync(wanted, ct);
            return await GetAccessTokenAsync(wanted, ct);
        }

        /// <summary>
        /// The session's client of the lobby's REST API.
        /// </summary>
        public RestApiClient RestApiClient
        {
            get { return GetService<RestApiClient>(); }
        }

        private Crm crm;

        /// <summary>
        /// The CRM sections of the session's user, created on first use.
        /// </summary>
        public Crm Crm
        {
            get { return crm ?? (crm = new Crm(this, Credential)); }
        }

        /// <summary>
        /// Who the session is, as rooms and lobbies list their users.
        /// </summary>
        public JObject RoleInfo
        {
            get
            {
                return new JObject
                {
                    { "credential", Credential.FormattedCredential },
                    { "fedId", FedId.FormattedCredential },
                };
            }
        }

        /// <summary>
        /// The token of the first login that has completed, or null.
        /// </summary>
        public string AccessToken
        {
            get
            {
                var record = accesstokens.FirstOrDefault(x => x.AccessToken.IsCompletedSuccessfully);
                return record == null ? null : record.AccessToken.Result;
            }
        }

        /// <summary>
        /// The session's instance of a service, created on first use.
        /// </summary>
        public T GetService<T>() where T : Service, new()
        {
            lock (services)
            {
                Service service;
                if (!services.TryGetValue(typeof(T), out service))
                {
                    service = new T();
                    service.Session = this;
                    services[typeof(T)] = service;
                }
                return (T)service;
            }
        }

        /// <summary>
        /// Cancels what the session still runs and drops its tokens; force also forgets its services.
        /// </summary>
        public void Close(bool force)
        {
            cancellationTokenSource.Cancel();
            ResetToken();
            IsOpen = false;
            if (force)
            {
                lock (services)
                {
                    services.Clear();
                }
            }
            if (IxtarexOnline.CurrentSession.Session == this)
            {
                IxtarexOnline.CurrentSession.Session = null;
            }
        }
    }
}
