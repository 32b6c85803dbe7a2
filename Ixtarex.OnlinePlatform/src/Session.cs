using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
 
namespace Ixtarex.OnlinePlatform {
 
    public partial class Session {
 
        private bool isreadonly;
 
        public bool IsReadOnly {
            get {
                return isreadonly;
            }
            protected set {
                isreadonly = value;
            }
        }
 
 
        private List<BannedFrom> bannedfroms;
 
        public List<BannedFrom> BannedFroms {
            get {
                return bannedfroms;
            }
            private set {
                bannedfroms = value;
            }
        }
 
        public class Compliance
        {
            private DateTime date;
            private bool compliant;
            private JObject reasons;
 
            public DateTime Date { get { return date; } private set { date = value; } }
            public bool Compliant { get { return compliant; } private set { compliant = value; } }
            public JObject Reasons { get { return reasons; } private set { reasons = value; } }
            /// <summary>
            /// Private, so only Compliance itself can create instances.
            /// </summary>
            private Compliance(DateTime date, bool compliant, JObject reasons)
            {
                Date = date;
                Compliant = compliant;
                Reasons = reasons;
            }
        }
 
        private Credential credential;
        private Credential fedId;
        private string password = null;
        private string userAgent = null;
        private string deviceId = null;
 
        public Credential Credential { get { return credential; } private set { credential = value; } }
        public Credential FedId { get { return fedId; } private set { fedId = value; } }

        /// <summary>
        /// The credential that links the player's other credentials: the federation id.
        /// </summary>
        public Credential MasterCredential { get { return fedId; } }
        public string Password { get { return password; } private set { password = value; } }
        public string UserAgent { set { userAgent = value; } }
        public string DeviceId { get { return deviceId; } private set { deviceId = value; } }

        /// <summary>
        /// The session's name: the formatted credential of the user it is open for (its FedId, else the
        /// credential it was opened with).
        /// </summary>
        public string Name { get { return fedId.FormattedCredential ?? credential.FormattedCredential; } }

        /// <summary>
        /// The id of the user the session is open for: its federation id, as text.
        /// </summary>
        public string userId { get { return fedId.FormattedCredential; } }
 
        private bool isopen = false;
 
        public bool IsOpen {
            get {
                return isopen;
            }
            protected set {
                isopen = value;
            }
        }
 
        private BannedFrom FullyBannedFrom {
            get {
                // Find returns the first fully banned entry, or null when none is. IsFullyBanned
                // relies on that null.
                return bannedfroms.Find(from => {
                    return from.IsFullyBanned;
                });
            }
        }
 
        public bool IsFullyBanned { get { return FullyBannedFrom != null; } }
        public bool IsGameServer { get; }
        private event EventHandler<UserBannedException> userbanned;
 
        /// <summary>
        /// Only add and remove are exposed, so raising the event stays inside Session.
        /// </summary>
        public event EventHandler<UserBannedException> UserBanned {
            add {
                userbanned += value;
            }
            remove {
                userbanned -= value;
            }
        }
 
        public LogContext LogContext { get; }
 
        private HashSet<AccessTokenRecord> accesstokens;
 
        protected internal HashSet<AccessTokenRecord> AccessTokens {
            set { accesstokens = value; }
        }
        /// <summary>
        /// Drops the access tokens whose request failed or was cancelled; lookups skip them, so
        /// the next one asks again.
        /// </summary>
        public void UpdateCache() {
            accesstokens.RemoveWhere(x => x.AccessToken.IsFaulted || x.AccessToken.IsCanceled);
        }
        /// <summary>
        /// Refreshes the session's access tokens: those whose request failed or was cancelled are
        /// asked again at the next lookup.
        /// </summary>
        public Task Refresh(CancellationToken ct) {
            UpdateCache();
            return Task.CompletedTask;
        }
        /// <summary>
        /// No Equals or GetHashCode override, so the set compares records by reference, and two
        /// records with the same scopes are both kept.
        /// </summary>
        protected internal class AccessTokenRecord {
            private HashSet<string> scopes;
            /// <summary>
            /// Holding the task lets a record exist while its token is still being fetched.
            /// </summary>
            private Task<string> accessToken;
 
            public HashSet<string> Scopes { get { return scopes; } private set { scopes = value; } }
            public Task<string> AccessToken { get { return accessToken; } private set { accessToken = value; } }
            public AccessTokenRecord(IEnumerable<string> scopes, Task<string> accessToken) {
                // Copies the scopes, so later changes to the caller's collection do not reach the
                // record and duplicate scopes collapse into one. Null scopes throw.
                Scopes = new HashSet<string>(scopes);
                AccessToken = accessToken;
            }
        }
 
        private string silo;
        public string Silo { get { return silo; } }
        internal CancellationToken CancellationToken { get; }
        protected CancellationTokenSource cancellationTokenSource;
 
        private Federation federation;
        public Federation Federation { get { return federation; } private set { federation = value; } }
        public string ClientId { get; }
 
        /// <summary>
        /// The session's own id, made when it is created.
        /// </summary>
        public UUID id { get; } = new UUID(System.Guid.NewGuid().ToString());

        /// <summary>
        /// The session opened last (the one the online classes share), or null while none is open.
        /// </summary>
        public static Session Instance { get { return IxtarexOnline.CurrentSession.Session; } }

        private static uint lastNumber;

        /// <summary>
        /// The session's number in the process: sessions are numbered 1, 2, ... as they are created.
        /// </summary>
        public Number Id { get; } = new Number(Interlocked.Increment(ref lastNumber));

        /// <summary>
        /// A session's number; value is the number itself.
        /// </summary>
        public struct Number {
            public readonly uint value;

            public Number(uint value) {
                this.value = value;
            }
        }
 
        /// <summary>
        /// The session's configuration, as its federation loads it.
        /// </summary>
        public SessionConfig Config { get { return new SessionConfig(Federation); } }

        /// <summary>
        /// A session's configuration: Fetch loads it (once a federation) and tells its status.
        /// </summary>
        public class SessionConfig {
            private readonly Federation federation;

            public SessionConfig(Federation federation) {
                this.federation = federation;
            }

            public async Task<Configuration.ConfigStatus> Fetch(CancellationToken ct) {
                return (await federation.LoadConfigurationAsync(ct)).Status;
            }
        }
 
        protected internal Dictionary<Type, Service> services;
        /// <summary>
        /// Tasks are cached, so a lookup still in progress can already be reused.
        /// </summary>
        private Dictionary<Credential, Task<AccountInfo>> accountInfoCache;
 
        protected Session(Federation fed, Credential credential, string password, string deviceId) {
            cancellationTokenSource = new CancellationTokenSource();
 
            Federation = fed;
 
            Credential = credential;
            Password = password;
            DeviceId = deviceId;

            CancellationToken = cancellationTokenSource.Token;
            ClientId = fed == null ? null : fed.ClientId;
            IsGameServer = credential.IsGameServer;
            LogContext = new LogContext("credential", credential.FormattedCredential);
            accesstokens = new HashSet<AccessTokenRecord>();
            bannedfroms = new List<BannedFrom>();
            services = new Dictionary<Type, Service>();
            accountInfoCache = new Dictionary<Credential, Task<AccountInfo>>();
        }
        public void Close() {
            Close(false);
        }
        /// <summary>
        /// Milliseconds: 10 * 1000 is 10 seconds, and 2 * 1000 below is 2 seconds.
        /// </summary>
        private int transfercodetimeout_ms = 10 * 1000;
        private int setdeviceinfotimeout_ms = 2 * 1000;
        public int TransferCodeTimeoutMS {
            set { transfercodetimeout_ms = value; }
        }
        public int SetDeviceInfoTimeoutMS {
            set { setdeviceinfotimeout_ms = value; }
        }
        internal void ResetToken() {
            // Swaps in a new empty set rather than clearing the old one, so every cached token is
            // dropped and holders of the old set keep what it had.
            accesstokens = new HashSet<AccessTokenRecord>();
        }
        /// <summary>
        /// The key of the rooms the session asks a lobby for; a local lobby's finder gives it to
        /// each room it makes for the session. Null until it is set.
        /// </summary>
        public string RoomKey { get; set; }
    }
}
