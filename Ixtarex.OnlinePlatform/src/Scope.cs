/*
 * Defines a fixed catalogue of permission scopes as static readonly instances of a small struct
 * that wraps one string. Each named value is built once, during the struct's type initialization,
 * by the private constructor, and callers pass these fields around instead of building scope
 * strings themselves. Because Scope is a value type, copying a field copies only the reference to
 * its string, and two copies compare equal under default struct equality when their strings match.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// This wraps a permission scope string. The constructor is private, so only the values below
    /// can be created, apart from default(Scope), whose string is null.
    /// </summary>
    public struct Scope
    {
        /// <summary>
        /// Readonly, so a Scope keeps the string it was built with; nothing else assigns it after
        /// construction.
        /// </summary>
        private readonly string scope;

        /// <summary>
        /// The attribute keeps this constructor from being inlined into the field initializers
        /// below, so each initializer calls it as a separate method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Scope(string scope)
        {
            // The argument is stored as is, with no check or trimming, so a typo in one of the
            // literals below stays in that value unchanged.
            this.scope = scope;
        }

        /// <summary>
        /// These strings are sent as written, so editing one changes the permission that is
        /// requested. Names use colon-separated segments from broad to narrow: "lobby" is the base
        /// scope, and "lobby:admin" and "lobby:game:admin" are narrower qualifiers of it.
        /// </summary>
        public static readonly Scope Lobby = new Scope("lobby");
        /// <summary>
        /// Two segments, the lobby base plus an admin qualifier; the next field adds a game segment
        /// between them, giving three.
        /// </summary>
        public static readonly Scope LobbyAdmin = new Scope("lobby:admin");
        public static readonly Scope LobbyGameAdmin = new Scope("lobby:game:admin");
        public static readonly Scope ChatAdmin = new Scope("chat:admin");
        public static readonly Scope AccountMerge = new Scope("account:merge");
        /// <summary>
        /// Chronos and Schedule are single-segment scopes with no narrower qualifiers declared in
        /// this struct.
        /// </summary>
        public static readonly Scope Chronos = new Scope("chronos");
        public static readonly Scope Schedule = new Scope("schedule");
        public static readonly Scope Stats = new Scope("stats");
        public static readonly Scope StatsAdmin = new Scope("stats:admin");
        public static readonly Scope Lottery = new Scope("lottery");
        public static readonly Scope LotteryAdmin = new Scope("lottery:admin");
        /// <summary>
        /// Lottery has two qualifiers, admin and ticket, both direct children of the same base.
        /// </summary>
        public static readonly Scope LotteryTicket = new Scope("lottery:ticket");
        public static readonly Scope Message = new Scope("message");
        /// <summary>
        /// The message qualifiers secured, broadcast and relay are siblings; none of these strings
        /// is a prefix of another.
        /// </summary>
        public static readonly Scope MessageSecured = new Scope("message:secured");
        public static readonly Scope MessageBroadcast = new Scope("message:broadcast");
        public static readonly Scope MessageRelay = new Scope("message:relay");
        public static readonly Scope Clusters = new Scope("clusters");
        public static readonly Scope Config = new Scope("config");
        public static readonly Scope ConfigEdit = new Scope("config:edit");
        public static readonly Scope ConfigStore = new Scope("config:store");
        /// <summary>
        /// Three segments: this extends config:store, which itself narrows config.
        /// </summary>
        public static readonly Scope ConfigStoreEdit = new Scope("config:store:edit");
        public static readonly Scope ConfigStructure = new Scope("config:structure");
        public static readonly Scope AssetDelete = new Scope("asset:delete");
        public static readonly Scope AssetUpload = new Scope("asset:upload");
        /// <summary>
        /// Authorize scopes share the "authorize" prefix even where the field names are spelled
        /// differently.
        /// </summary>
        public static readonly Scope Authorize = new Scope("authorize");
        /// <summary>
        /// Three segments, authorize then admin then readonly; it is the only authorize scope with
        /// a readonly segment.
        /// </summary>
        public static readonly Scope AuthorizeAdminReadOnly = new Scope("authorize:admin:readonly");
        public static readonly Scope AuthorizeChangePassword = new Scope("authorize:changepassword");
        public static readonly Scope AuthorizeCredential = new Scope("authorize:credential");
        public static readonly Scope AuthorizeGameAdmin = new Scope("authorize:game:admin");
        public static readonly Scope Alert = new Scope("alert");
        public static readonly Scope Auction = new Scope("auction");
        public static readonly Scope AuctionAdmin = new Scope("auction:admin");
        public static readonly Scope Transaction = new Scope("transaction");
        public static readonly Scope Feeds = new Scope("feeds");
        public static readonly Scope Promos = new Scope("promos");
        public static readonly Scope Leaderboard = new Scope("leaderboard");
        public static readonly Scope LeaderboardAdmin = new Scope("leaderboard:admin");
        public static readonly Scope LeaderboardClear = new Scope("leaderboard:clear");
        public static readonly Scope LeaderboardOverride = new Scope("leaderboard:override");
        public static readonly Scope LeaderboardRestricted = new Scope("leaderboard:restricted");
        /// <summary>
        /// With this field, leaderboard has five qualifiers: admin, clear, override, restricted and
        /// readonly.
        /// </summary>
        public static readonly Scope LeaderboardReadOnly = new Scope("leaderboard:readonly");
        public static readonly Scope Social = new Scope("social");
        public static readonly Scope SocialAdmin = new Scope("social:admin");
        public static readonly Scope SocialClan = new Scope("social:clan");
        /// <summary>
        /// The only three-segment social scope, with connection placed between the base and
        /// override.
        /// </summary>
        public static readonly Scope SocialConnectionOverride = new Scope("social:connection:override");
        public static readonly Scope SocialEvent = new Scope("social:event");
        public static readonly Scope SocialGroup = new Scope("social:group");
        public static readonly Scope SocialTrophies = new Scope("social:trophies");
        public static readonly Scope Chat = new Scope("chat");
        public static readonly Scope Gift = new Scope("gift");
        public static readonly Scope GiftAll = new Scope("gift:all");
        public static readonly Scope Storage = new Scope("storage");
        public static readonly Scope StorageAdmin = new Scope("storage:admin");
        public static readonly Scope StorageBackup = new Scope("storage:backup");
        public static readonly Scope StorageRestricted = new Scope("storage:restricted");
        /// <summary>
        /// Ends in readonly, the same last segment used by the leaderboard and authorize admin
        /// scopes.
        /// </summary>
        public static readonly Scope StorageReadOnly = new Scope("storage:readonly");
        public static readonly Scope Voice = new Scope("voice");
        /// <summary>
        /// The field name is upper case but the string is lower case "hoc"; the string, not the
        /// field name, is what the value holds.
        /// </summary>
        public static readonly Scope HOC = new Scope("hoc");
        /// <summary>
        /// The segment order here is "approval" then "required", the reverse of the field name.
        /// </summary>
        public static readonly Scope RequiredApproval = new Scope("approval:required");
    }
}
