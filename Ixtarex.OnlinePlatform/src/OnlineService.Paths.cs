using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Ixtarex;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The name each service carries in the services map of the configuration, and the way from a
    /// service and a relative path to the URL the request goes to.
    /// </summary>
    public partial struct OnlineService
    {
        /// <summary>
        /// Base URL of each service by name, filled from the configuration through
        /// Federation.CacheService.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> urls = new ConcurrentDictionary<string, string>();

        static OnlineService()
        {
            environmentSwitcher = new OnlineService("environment_switcher", false);
            discovery = new OnlineService("eve", false);
            gameportal = new OnlineService("gameportal");
            adsAgency = new OnlineService("ads");
            marketing = new OnlineService("marketing");
            ecommerce = new OnlineService("ecommerce");
            crmIap = new OnlineService("crm_iap");
            tracking = new OnlineService("tracking");
            authentication = new OnlineService("auth");
            storage = new OnlineService("storage");
            leaderboard = new OnlineService("leaderboard");
            alert = new OnlineService("alert");
            configuration = new OnlineService("config");
            groupchat = new OnlineService("chat");
            lobby = new OnlineService("lobby");
            httpsLobby = new OnlineService("lobby_https");
            matchmaker = new OnlineService("matchmaker");
            session = new OnlineService("session");
            message = new OnlineService("message");
            social = new OnlineService("social");
            asset = new OnlineService("asset");
            gameStats = new OnlineService("game_stats");

            FedServices = new List<OnlineService>()
            {
                gameportal, adsAgency, marketing, ecommerce, crmIap, tracking, authentication, storage, leaderboard, alert,
                configuration, groupchat, lobby, httpsLobby, matchmaker, session, message, social, asset, gameStats,
            };
        }

        /// <summary>
        /// The key of this service in the configuration's services map.
        /// </summary>
        public string Name
        {
            get { return service; }
        }

        /// <summary>
        /// The log contexts of requests sent to this service name it.
        /// </summary>
        internal OnlineServiceLog Log
        {
            get { return new OnlineServiceLog(service); }
        }

        internal static void SetUrl(string name, string url)
        {
            if (url == null)
            {
                urls.TryRemove(name, out _);
            }
            else
            {
                urls[name] = url;
            }
        }

        internal static bool TryGetUrl(string name, out string url)
        {
            return urls.TryGetValue(name ?? string.Empty, out url);
        }

        /// <summary>
        /// The service's base URL as known from the configuration. A URL written without a scheme
        /// gets the protocol's (https unless HTTP is asked for).
        /// </summary>
        private Uri GetBaseUri(Federation.Protocol protocol)
        {
            string url;
            if (!TryGetUrl(service, out url))
            {
                throw new InvalidOperationException(string.Format("The service '{0}' is not known; load the configuration first.", service));
            }
            if (!url.Contains("://"))
            {
                url = (protocol == Federation.Protocol.HTTP ? "http://" : "https://") + url;
            }
            return new Uri(url);
        }

        /// <summary>
        /// Scheme, host and port of the service, e.g. "http://127.0.0.1:8080".
        /// </summary>
        public string GetHostPort()
        {
            return GetBaseUri(Federation.Protocol.Unspecified).GetLeftPart(UriPartial.Authority);
        }

        /// <summary>
        /// The service's URL with the relative path appended: ("storage" at "http://h/ba/storage/v1",
        /// "plist/x") gives "http://h/ba/storage/v1/plist/x". The session's token and the client id
        /// travel in headers when the request is sent, not in the URL.
        /// </summary>
        public Uri GetPath(string path, Session session, List<string> scopes, string clientId, string datacenter, Federation.Protocol protocol)
        {
            var baseUri = GetBaseUri(protocol).ToString().TrimEnd('/');
            return new Uri(string.IsNullOrEmpty(path) ? baseUri : baseUri + "/" + path.TrimStart('/'));
        }

        public override string ToString()
        {
            return service;
        }
    }

    /// <summary>
    /// The log side of an OnlineService: the contexts its requests are logged with.
    /// </summary>
    internal class OnlineServiceLog
    {
        private readonly List<LogContext> logContexts;

        public OnlineServiceLog(string service)
        {
            logContexts = new List<LogContext>() { new LogContext("service", service) };
        }

        public IReadOnlyList<LogContext> LogContexts
        {
            get { return logContexts; }
        }
    }
}
