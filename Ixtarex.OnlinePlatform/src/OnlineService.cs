/*
 * Exposes a fixed set of platform services as static instances of one value type, each holding a
 * service string and a flag marking it as fed or not. Callers read the instances through the
 * static properties, for example ClanService, which takes its host and port from GamePortal.
 * Instances come only from the private constructor, and the fed flag can later be changed only
 * through the internal write-only setter.
 */
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// A struct: every static property returns a copy of its readonly field, so changing a returned
    /// value never alters the stored instance.
    /// </summary>
    public partial struct OnlineService
    {
        /// <summary>
        /// Static readonly, so each of these can only be assigned in a static field initializer or
        /// static constructor of this struct; the properties below only read them.
        /// </summary>
        private static readonly OnlineService environmentSwitcher;
        private static readonly OnlineService discovery;
        private static readonly OnlineService gameportal;
        private static readonly OnlineService adsAgency;
        private static readonly OnlineService marketing;
        private static readonly OnlineService ecommerce;
        private static readonly OnlineService crmIap;
        private static readonly OnlineService tracking;
        private static readonly OnlineService authentication;
        private static readonly OnlineService storage;
        private static readonly OnlineService leaderboard;
        private static readonly OnlineService alert;
        private static readonly OnlineService configuration;
        private static readonly OnlineService groupchat;
        private static readonly OnlineService lobby;
        private static readonly OnlineService httpsLobby;
        private static readonly OnlineService matchmaker;
        private static readonly OnlineService session;
        private static readonly OnlineService message;
        private static readonly OnlineService social;
        private static readonly OnlineService asset;
        private static readonly OnlineService gameStats;

        /// <summary>
        /// Holds the string passed to the private constructor.
        /// </summary>
        private string service;
        /// <summary>
        /// Stored negated so that default(OnlineService), with all fields false, counts as a fed
        /// service.
        /// </summary>
        private bool notFedService;

        /// <summary>
        /// Public, static and not readonly, so any caller can replace this list or change its
        /// items; items are struct copies, so changing an instance read out of the list does not
        /// change the list.
        /// </summary>
        public static List<OnlineService> FedServices;

        /// <summary>
        /// Write-only and inverted: setting true clears notFedService.
        /// </summary>
        internal bool IsFedService
        {
            set
            {
                // For example, IsFedService = false sets notFedService to true. A copy taken from
                // a static property keeps this change to itself, and the stored static instance
                // stays as it was.
                notFedService = !value;
            }
        }

        /// <summary>
        /// Private, so instances are only created inside this struct; fedService defaults to true.
        /// </summary>
        private OnlineService(string service, bool fedService = true)
        {
            this.service = service;
            // With the default argument, notFedService ends false, the same state as
            // default(OnlineService).
            notFedService = !fedService;
        }

        public static OnlineService EnvironmentSwitcher
        {
            get { return environmentSwitcher; }
        }

        /// <summary>
        /// ClanService calls GetHostPort on this instance to build its request address, so changing
        /// this service moves all clan requests.
        /// </summary>
        public static OnlineService GamePortal
        {
            get { return gameportal; }
        }

        public static OnlineService AdsAgency
        {
            get { return adsAgency; }
        }

        public static OnlineService Marketing
        {
            get { return marketing; }
        }

        public static OnlineService Ecommerce
        {
            get { return ecommerce; }
        }

        public static OnlineService CrmIap
        {
            get { return crmIap; }
        }

        public static OnlineService Tracking
        {
            get { return tracking; }
        }

        public static OnlineService Discovery
        {
            get { return discovery; }
        }

        public static OnlineService Authentication
        {
            get { return authentication; }
        }

        public static OnlineService Storage
        {
            get { return storage; }
        }

        public static OnlineService Leaderboard
        {
            get { return leaderboard; }
        }

        public static OnlineService Alert
        {
            get { return alert; }
        }

        public static OnlineService Configuration
        {
            get { return configuration; }
        }

        public static OnlineService GroupChat
        {
            get { return groupchat; }
        }

        public static OnlineService Lobby
        {
            get { return lobby; }
        }

        public static OnlineService HttpsLobby
        {
            get { return httpsLobby; }
        }

        public static OnlineService Matchmaker
        {
            get { return matchmaker; }
        }

        public static OnlineService Session
        {
            get { return session; }
        }

        public static OnlineService Message
        {
            get { return message; }
        }

        public static OnlineService Social
        {
            get { return social; }
        }


        public static OnlineService Asset
        {
            get { return asset; }
        }

        /// <summary>
        /// Like every property here, this has only a getter, so callers cannot swap the stored
        /// instance.
        /// </summary>
        public static OnlineService GameStats
        {
            get { return gameStats; }
        }
    }
}
