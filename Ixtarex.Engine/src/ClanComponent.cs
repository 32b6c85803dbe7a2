/*
 * Keeps the signed-in player's clan state and wraps the clan calls of the online service. Each
 * public operation first checks that a Session exists and that its inputs fit the current clan. It
 * then sends its request through the session's federation client or the ClanService. Most
 * operations turn any exception into a ClanOperationResult through ResultOf; SearchClans logs the
 * error and returns null instead. Replies that carry the player's clan are assigned to the Clan
 * property, whose setter records the time, bumps a version counter, stores the clan in the clan
 * cache and raises ClanReloaded, while search results go to a separate search cache. Init builds
 * the caches from the expiry settings, so those settings must be in place before it runs.
 */
using System;
using System.Collections.Generic;
using Ixtarex;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
namespace Ixtarex.Engine
{
    /// <summary>
    /// Holds the player's current clan in _clan and exposes it through the synchronized Clan
    /// property. Each operation that gets the player's clan back from the service assigns it
    /// through that property, so the cache, reload time, version and ClanReloaded event change
    /// together.
    /// </summary>
    [ComponentAttribute("Online Platform/Social/Clan", true)]
    public class ClanComponent : ClanBaseComponent, IFastAccess
    {
        /// <summary>
        /// The longest wait (seconds) before the clan members' info is read anew (the game's profile caps its
        /// member-info refresh timer with it). No cap until the data sets RefreshClanMemberInfoInterval.
        /// </summary>
        public static int refreshClanMemberInfoDT_seconds = int.MaxValue;

        /// <summary>
        /// Template-set value of refreshClanMemberInfoDT_seconds.
        /// </summary>
        public int RefreshClanMemberInfoInterval
        {
            get { return refreshClanMemberInfoDT_seconds; }
            // Writes the static field, so setting this on any one component changes the cap for
            // every ClanComponent in the process.
            set { refreshClanMemberInfoDT_seconds = value; }
        }

        /// <summary>
        /// How long (seconds) the pending join requests are kept; the other expiration and cancel
        /// settings below likewise.
        /// </summary>
        public int PendingJoinRequestCacheExpiration
        {
            get { return pendingJoinRequestCacheExpiration; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                pendingJoinRequestCacheExpiration = value;
            }
        }

        public int SearchCacheExpiration
        {
            get { return searchCacheExpiration; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Init is the only shown reader, and it passes the value to SearchClanCache as a
                // plain int. Setting it after Init leaves the existing search cache on the old
                // expiry unless SearchCache is replaced as well.
                searchCacheExpiration = value;
            }
        }

        public int ClanCacheExpiration
        {
            get { return clanCacheExpiration; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Like SearchCacheExpiration, Init reads this once when building the ClanCache, so
                // a later change does not reach the cache already built.
                clanCacheExpiration = value;
            }
        }

        public int DaysBeforeAutomaticallyCancelingJoinRequests
        {
            get { return daysBeforeAutomaticallyCancelingJoinRequests; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                daysBeforeAutomaticallyCancelingJoinRequests = value;
            }
        }

        /// <summary>
        /// Custom add/remove accessors; the matching handler fields are declared further down, one
        /// per event.
        /// </summary>
        public event ClanEventHandler<Clan> ClanReloaded
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                // Raised from the Clan setter on every assignment, including null after leaving
                // and a value equal to the current one, after _clan and LastReloadClan are already
                // updated.
                clanReloadedHandler += value;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                clanReloadedHandler -= value;
            }
        }

        public event ClanEventHandler<Clan> KickedFromClan
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                // Raised only by the NotifyKickedFrom setter, and only when it receives a non-null
                // clan.
                kickedFromClanHandler += value;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                kickedFromClanHandler -= value;
            }
        }

        public event ClanEventHandler<ClanWallPost> ClanWallPostReceived
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                clanWallPostReceivedHandler += value;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                clanWallPostReceivedHandler -= value;
            }
        }

        public event ClanEventHandler<Clan> ClanJoinRequestAccepted
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                clanJoinRequestAcceptedHandler += value;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                clanJoinRequestAcceptedHandler -= value;
            }
        }

        public event ClanEventHandler<Clan> ClanJoinRequestDeclined
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                clanJoinRequestDeclinedHandler += value;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                clanJoinRequestDeclinedHandler -= value;
            }
        }

        public event EventHandler ClanJoinRequestReceived
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                clanJoinRequestReceivedHandler += value;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                clanJoinRequestReceivedHandler -= value;
            }
        }

        /// <summary>
        /// Get-only auto-property: only a constructor or initializer of this class can assign it.
        /// </summary>
        public bool HasClan
        {
            // Computed from _clan on each read, so it turns false as soon as the Clan setter
            // stores null, as LeaveClan and a null ReloadClan reply both do.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _clan != null; }
        }

        /// <summary>
        /// Protected and write-only, so subclasses can switch alert listening but no caller can
        /// query its state here.
        /// </summary>
        protected bool ListenToAlerts
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                listenToAlerts = value;
            }
        }

        /// <summary>
        /// Defaults in effect when nothing sets the properties: 60 seconds for pending requests and
        /// searches, 300 for clans, and 7 days before join requests are canceled.
        /// </summary>
        private int pendingJoinRequestCacheExpiration = 60;

        private int searchCacheExpiration = 60;

        private int clanCacheExpiration = 300;

        private int daysBeforeAutomaticallyCancelingJoinRequests = 7;

        private bool listenToAlerts = true;

        /// <summary>
        /// Stays null until the ClanService property first looks the service up from the Session.
        /// </summary>
        private ClanService clanService;

        /// <summary>
        /// Incremented on every Clan assignment, so it counts assignments rather than distinct
        /// clans; two reloads of the same clan still raise it by two.
        /// </summary>
        private int clanVersion;

        private int clanDataVersion;

        private int pendingRequestsVersion;

        private int joinRequestAcceptedVersion;

        private bool joinRequestDeclinedToggle;

        private SharedTask<ClanOperationResult> createClanSharedTask;

        private SharedTask<ClanOperationResult> updateClanSharedTask;

        ClanComponent.ClanEventHandler<Clan> clanReloadedHandler;

        ClanComponent.ClanEventHandler<Clan> kickedFromClanHandler;

        ClanComponent.ClanEventHandler<ClanWallPost> clanWallPostReceivedHandler;

        ClanComponent.ClanEventHandler<Clan> clanJoinRequestAcceptedHandler;

        ClanComponent.ClanEventHandler<Clan> clanJoinRequestDeclinedHandler;

        EventHandler clanJoinRequestReceivedHandler;

        /// <summary>
        /// Holds default(DateTime), i.e. DateTime.MinValue, until the Clan setter first runs.
        /// </summary>
        private DateTime _lastReloadClan;

        /// <summary>
        /// The time and the list sit in one Tuple, whose items are read-only, so a refresh must
        /// swap in a whole new Tuple and the two can never drift apart.
        /// </summary>
        protected Tuple<DateTime, List<SocialRequestObject>> cachedPendingRequests;

        private FastRandom random;

        /// <summary>
        /// Null means the player has no clan. HasClan, EditClan, KickMember, SendInvitationByCreds,
        /// DeclinePendingRequest and ReloadClan all test it before sending anything.
        /// </summary>
        private Clan _clan;

        private bool pendingRequestWasDeclined;

        private List<string> lastHandledAlerts;

        private ClanCache cache;

        private SearchClanCache searchCache;

        /// <summary>
        /// Keeps the last clan passed to NotifyKickedFrom; nothing here clears it after the event
        /// fires.
        /// </summary>
        private Clan _notifyKickedFrom;

        /// <summary>
        /// Static, so one map is shared by every ClanComponent instance rather than built per
        /// component.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Init()
        {
            base.Init();
            // Runs after base.Init. Each cache is built with the expiry value current at this
            // moment, and it is also the first point where cache and searchCache exist; before
            // this the Clan setter skips caching.
            cache = new ClanCache(clanCacheExpiration);
            searchCache = new SearchClanCache(searchCacheExpiration);
            random = new FastRandom();
            lastHandledAlerts = new List<string>();
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            base.OnStop();
        }

        /// <summary>
        /// The clan service of the player's session.
        /// </summary>
        protected ClanService ClanService
        {
            // The first read looks the service up from Session and keeps it in clanService. Later
            // reads reuse that instance without asking the Session again.
            get { return clanService ?? (clanService = Session.GetService<ClanService>()); }
        }

        /// <summary>
        /// Creates a clan and makes the player its first member.
        /// </summary>
        public async System.Threading.Tasks.Task<ClanOperationResult> CreateClan(string name, string category, string description, int? maxSize,
            string avatar, int? score, int? recommendationScore = null, string recommendationFilter = null, int? matchmakingScore = null,
            CustomProperties customParams = null, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            // Checked first, so with no session the result is LoginNotFound even when the name is
            // also empty.
            if (Session == null)
                return ClanOperationResult.LoginNotFound;
            // A player already in a clan cannot create another. A null or empty name is rejected
            // before any request is sent.
            if (HasClan || string.IsNullOrEmpty(name))
                return ClanOperationResult.InvalidRequest;
            // The flag is set before the first await. A second call made while the create or join
            // request is still outstanding therefore returns Busy instead of creating a second
            // clan.
            if (creating)
                return ClanOperationResult.Busy;
            creating = true;
            try
            {
                // Membership, type and visibility are fixed here as Open, Clan and Open rather
                // than taken from the caller; the other arguments are passed through as given.
                Clan created = await ClanService.CreateClanAsync(name, category, description, maxSize, ClanMembership.Open, ClanType.Clan,
                    ClanVisibility.Open, avatar, score, matchmakingScore, recommendationScore, recommendationFilter, null, customParams, ct);
                // A null reply counts as Failed, and no join is attempted.
                if (created == null)
                    return ClanOperationResult.Failed;
                // The create reply gives only the new id. Membership comes from JoinClan, which
                // also assigns Clan, so the caller gets JoinClan's result code, for example
                // ClanFull or Timeout, even though the clan itself was created.
                return await JoinClan(created.Id, ct);
            }
            catch (Exception e)
            {
                return ResultOf(e);
            }
            finally
            {
                // Runs on success, early return and exception alike, so a failed create never
                // leaves the component stuck returning Busy.
                creating = false;
            }
        }

        private bool creating;

        /// <summary>
        /// Edits the player's clan: its name, category, description, avatar and the scores and
        /// filter the services match and recommend it by (null leaves a score unset). The reply
        /// is the edited clan, which becomes the player's clan.
        /// </summary>
        public async System.Threading.Tasks.Task<ClanOperationResult> EditClan(string name, string category, string description, string avatar, int? score,
            int? recommendationScore = null, string recommendationFilter = null, int? matchmakingScore = null,
            System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            if (Session == null)
                return ClanOperationResult.LoginNotFound;
            // Only the player's current clan can be edited, and a new name is required.
            if (_clan == null || string.IsNullOrEmpty(name))
                return ClanOperationResult.InvalidRequest;
            try
            {
                // Posts to the player's own clan path. Every field is added even when its value is
                // null, and the call relies on the Session checked above.
                var request = new FedRequestMessage(OnlineService.GamePortal, "clan/" + _clan.Id, Session) { Method = System.Net.Http.HttpMethod.Post };
                request.AddField("clanName", name);
                request.AddField("clanCategory", category);
                request.AddField("clanDescription", description);
                request.AddField("clanAvatarUrl", avatar);
                request.AddField("score", score);
                request.AddField("recommendationScore", recommendationScore);
                request.AddField("recommendationFilter", recommendationFilter);
                request.AddField("matchMakingScore", matchmakingScore);
                var response = await Session.Federation.SendAsync(Session, request, ct);
                // The reply body is read as the edited clan and goes through the Clan setter,
                // which refreshes the cache, the reload time and the version and raises
                // ClanReloaded.
                Clan = response.Content.ToObject<Clan>();
                return ClanOperationResult.Success;
            }
            catch (Exception e)
            {
                return ResultOf(e);
            }
        }

        /// <summary>
        /// Joins the clan of that id: the player becomes one of its members and it is the
        /// player's clan.
        /// </summary>
        public async System.Threading.Tasks.Task<ClanOperationResult> JoinClan(string clanId, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            if (Session == null)
                return ClanOperationResult.LoginNotFound;
            // A player with no clan may join any id. A player already in a clan may only repost to
            // that same clan. For example, a player in clan "a" asking to join "b" gets
            // InvalidRequest with no request sent, while asking to join "a" again proceeds.
            if (string.IsNullOrEmpty(clanId) || (HasClan && _clan.Id != clanId))
                return ClanOperationResult.InvalidRequest;
            try
            {
                var request = new FedRequestMessage(OnlineService.GamePortal, "clan/" + clanId + "/members", Session) { Method = System.Net.Http.HttpMethod.Post };
                var response = await Session.Federation.SendAsync(Session, request, ct);
                // The reply is taken as the joined clan and becomes the player's clan through the
                // setter.
                Clan = response.Content.ToObject<Clan>();
                return ClanOperationResult.Success;
            }
            catch (Exception e)
            {
                return ResultOf(e);
            }
        }

        /// <summary>
        /// Leaves the clan of that id (null: the player's clan).
        /// </summary>
        public async System.Threading.Tasks.Task<ClanOperationResult> LeaveClan(string clanId, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            if (Session == null)
                return ClanOperationResult.LoginNotFound;
            // A null id falls back to the player's clan, and an empty string is kept as given. A
            // player with no clan who passes null gets InvalidRequest.
            clanId = clanId ?? _clan?.Id;
            if (clanId == null)
                return ClanOperationResult.InvalidRequest;
            try
            {
                var request = new FedRequestMessage(OnlineService.GamePortal, "clan/" + clanId + "/members/me", Session) { Method = System.Net.Http.HttpMethod.Delete };
                await Session.Federation.SendAsync(Session, request, ct);
                // The player's clan is cleared only when the clan left is the current one.
                // Assigning null raises ClanReloaded with null and adds nothing to the cache.
                if (_clan != null && _clan.Id == clanId)
                    Clan = null;
                return ClanOperationResult.Success;
            }
            catch (Exception e)
            {
                return ResultOf(e);
            }
        }

        /// <summary>
        /// Removes that member from the player's clan.
        /// </summary>
        public async System.Threading.Tasks.Task<ClanOperationResult> KickMember(ClanMember member, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            if (Session == null)
                return ClanOperationResult.LoginNotFound;
            if (member == null || _clan == null)
                return ClanOperationResult.InvalidRequest;
            try
            {
                // The member's FedId is escaped as one path segment. The reply, the clan without
                // that member, replaces the player's clan.
                var request = new FedRequestMessage(OnlineService.GamePortal, "clan/" + _clan.Id + "/members/" + Uri.EscapeDataString(member.FedId.ToString()), Session) { Method = System.Net.Http.HttpMethod.Delete };
                var response = await Session.Federation.SendAsync(Session, request, ct);
                Clan = response.Content.ToObject<Clan>();
                return ClanOperationResult.Success;
            }
            catch (Exception e)
            {
                return ResultOf(e);
            }
        }

        /// <summary>
        /// Accepts the invitation of that id: the player joins the inviting clan, which becomes
        /// the player's clan.
        /// </summary>
        public async System.Threading.Tasks.Task<ClanOperationResult> AcceptPendingInvitation(string invitationId, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            if (Session == null)
                return ClanOperationResult.LoginNotFound;
            // Refused while the player already has a clan, so an invitation can only be accepted
            // from no clan.
            if (string.IsNullOrEmpty(invitationId) || HasClan)
                return ClanOperationResult.InvalidRequest;
            try
            {
                var request = new FedRequestMessage(OnlineService.GamePortal, "clan/invitations/" + Uri.EscapeDataString(invitationId) + "/accept", Session) { Method = System.Net.Http.HttpMethod.Post };
                var response = await Session.Federation.SendAsync(Session, request, ct);
                Clan = response.Content.ToObject<Clan>();
                return ClanOperationResult.Success;
            }
            catch (Exception e)
            {
                return ResultOf(e);
            }
        }

        /// <summary>
        /// Declines the invitation of that id.
        /// </summary>
        public async System.Threading.Tasks.Task<ClanOperationResult> DeclinePendingInvitation(string invitationId, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            if (Session == null)
                return ClanOperationResult.LoginNotFound;
            if (string.IsNullOrEmpty(invitationId))
                return ClanOperationResult.InvalidRequest;
            try
            {
                var request = new FedRequestMessage(OnlineService.GamePortal, "clan/invitations/" + Uri.EscapeDataString(invitationId) + "/decline", Session) { Method = System.Net.Http.HttpMethod.Post };
                // The reply is not read, and the player's clan and caches are left as they are.
                await Session.Federation.SendAsync(Session, request, ct);
                return ClanOperationResult.Success;
            }
            catch (Exception e)
            {
                return ResultOf(e);
            }
        }

        /// <summary>
        /// Invites the player of that credential ("type:username") into the player's clan.
        /// </summary>
        public async System.Threading.Tasks.Task<ClanOperationResult> SendInvitationByCreds(string credential, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            if (Session == null)
                return ClanOperationResult.LoginNotFound;
            if (string.IsNullOrEmpty(credential) || _clan == null)
                return ClanOperationResult.InvalidRequest;
            try
            {
                var request = new FedRequestMessage(OnlineService.GamePortal, "clan/" + _clan.Id + "/invitations", Session) { Method = System.Net.Http.HttpMethod.Post };
                // The credential goes in the request body as a field rather than in the path, so
                // it is not escaped here.
                request.AddField("credential", credential);
                await Session.Federation.SendAsync(Session, request, ct);
                return ClanOperationResult.Success;
            }
            catch (Exception e)
            {
                return ResultOf(e);
            }
        }

        /// <summary>
        /// Declines the request of that id to join the player's clan.
        /// </summary>
        public async System.Threading.Tasks.Task<ClanOperationResult> DeclinePendingRequest(string requestId, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            if (Session == null)
                return ClanOperationResult.LoginNotFound;
            if (string.IsNullOrEmpty(requestId) || _clan == null)
                return ClanOperationResult.InvalidRequest;
            try
            {
                // Works only while the player has a clan, since the request path is built from
                // _clan.Id; the request id is escaped into it.
                var request = new FedRequestMessage(OnlineService.GamePortal, "clan/" + _clan.Id + "/requests/" + Uri.EscapeDataString(requestId) + "/decline", Session) { Method = System.Net.Http.HttpMethod.Post };
                await Session.Federation.SendAsync(Session, request, ct);
                return ClanOperationResult.Success;
            }
            catch (Exception e)
            {
                return ResultOf(e);
            }
        }

        /// <summary>
        /// The clans whose name holds the keywords (the category's clans without keywords), kept
        /// in the search cache; null when the search failed.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Clan>> SearchClans(string keywords, string category = null, int limit = 20,
            System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            if (Session == null)
                return null;
            try
            {
                // Empty or null keywords list the category's clans instead of searching by name.
                // Either way the offset is 0, so only the first limit results come back.
                var clans = string.IsNullOrEmpty(keywords)
                    ? await ClanService.GetClansAsync(category, limit, 0, false, ct)
                    : await ClanService.SearchClansAsync(keywords, category, limit, 0, ct);
                // A null reply becomes an empty list. The caller can then tell "no match", an
                // empty list, apart from "failed", which returns null.
                clans = clans ?? new List<Clan>();
                // searchCache is used without a null check, so Init, or the SearchCache setter,
                // must have given it a value first. Otherwise the resulting exception is caught
                // below and the search returns null.
                searchCache.AddOrReplace(clans);
                return clans;
            }
            catch (Exception e)
            {
                // Unlike the other operations, failures here skip ResultOf. They are logged and
                // reported only as a null list.
                Ixtarex.Log.Error("Clan search failed: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads the player's clan again from the service.
        /// </summary>
        public async System.Threading.Tasks.Task<GetClanResult> ReloadClan(System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            var result = new GetClanResult();
            // Needs a current clan to know which id to read again.
            if (_clan == null || Session == null)
            {
                result.Result = ClanOperationResult.InvalidRequest;
                return result;
            }
            try
            {
                result.Clan = await ClanService.GetClanAsync(_clan.Id, ct);
                // Assigned even when the reply is null, so a null reply clears the player's clan,
                // raises ClanReloaded with null and is reported as Failed.
                Clan = result.Clan;
                result.Result = result.Clan == null ? ClanOperationResult.Failed : ClanOperationResult.Success;
            }
            catch (Exception e)
            {
                result.Result = ResultOf(e);
            }
            return result;
        }

        /// <summary>
        /// Reads the clan of that id from the service, any clan, the player's or another; the
        /// player's clan stays as it is.
        /// </summary>
        public async System.Threading.Tasks.Task<GetClanResult> GetClan(string clanId, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            var result = new GetClanResult();
            if (Session == null || string.IsNullOrEmpty(clanId))
            {
                result.Result = ClanOperationResult.InvalidRequest;
                return result;
            }
            try
            {
                // Unlike ReloadClan, the result is only returned: neither Clan nor the cache is
                // updated.
                result.Clan = await ClanService.GetClanAsync(clanId, ct);
                result.Result = result.Clan == null ? ClanOperationResult.Failed : ClanOperationResult.Success;
            }
            catch (Exception e)
            {
                result.Result = ResultOf(e);
            }
            return result;
        }

        /// <summary>
        /// Shared error mapping for the operations. A RequestException is mapped by its HTTP status
        /// code; any other exception is logged and gives Failed.
        /// </summary>
        protected static ClanOperationResult ResultOf(Exception e)
        {
            // A canceled token counts as a timeout, since TaskCanceledException derives from
            // OperationCanceledException; callers cannot tell cancellation from a timeout.
            if (e is OperationCanceledException || e is TimeoutException)
                return ClanOperationResult.Timeout;
            var request = e as RequestException;
            if (request != null)
            {
                // The listed codes map to fixed results as written: 408 gives Timeout, and the
                // three other listed codes give InvalidRequest, ClanFull and LoginNotFound.
                switch ((int)request.StatusCode)
                {
                    case 640: return ClanOperationResult.InvalidRequest;
                    case 641: return ClanOperationResult.ClanFull;
                    case 552: return ClanOperationResult.LoginNotFound;
                    case 408: return ClanOperationResult.Timeout;
                }
                // Any other code is split at 500. For example, 503 gives ServerError, while 404
                // gives Failed. Request errors return without being logged.
                return (int)request.StatusCode >= 500 ? ClanOperationResult.ServerError : ClanOperationResult.Failed;
            }
            Ixtarex.Log.Error("Clan operation failed: " + e.Message);
            return ClanOperationResult.Failed;
        }


        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Clan_ChangedServer(Clan sender)
        {
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnPropertyChanged(string propertyName)
        {
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResetClanServer(Clan newClan)
        {
        }

        /// <summary>
        /// Signature fits a standard sender/argument handler taking an Alert, so it can be attached
        /// to an event of that shape.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Alerts_NewAlertServer(object sender, Alert e)
        {
        }

        /// <summary>
        /// Explicit interface implementation: it can only be called through an IFastAccess
        /// reference, not on a ClanComponent variable.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Hands the value straight to the base class's SetFastValue with no handling of its
            // own.
            base.SetFastValue(token, level, value);
        }

        /// <summary>
        /// Synchronized reliably with the StreamCompare dirty mode, unlike NotifyKickedFrom, which
        /// uses NotifySet; keep the mode chosen per property when editing either.
        /// </summary>
        [SyncReliableAttribute(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
        public Clan Clan
        {
            // Returns the stored field directly, so a read always reflects the last value held in
            // _clan.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._clan;
            }
            // Protected, so only this class and subclasses can replace the current clan.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            protected set
            {
                // The order matters: the clan is stored, timed and counted before the event fires.
                // Handlers calling HasClan, Clan or LastReloadClan therefore already see the new
                // state.
                _clan = value;
                LastReloadClan = DateTime.UtcNow;
                clanVersion++;
                // Null is never cached. cache?. also skips caching when the setter runs before
                // Init has built the cache.
                if (value != null)
                    cache?.AddOrReplace(value);
                // Raised on each assignment, changed or not, so subscribers may see repeated or
                // null values.
                clanReloadedHandler?.Invoke(this, value);
            }
        }

        public DateTime LastReloadClan
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._lastReloadClan;
            }
            // Protected like Clan's setter; outside code can only read when the clan was last
            // reloaded.
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            protected set
            {
                // Written by the Clan setter with DateTime.UtcNow, so the value is UTC. A subclass
                // can also set it directly.
                _lastReloadClan = value;
            }
        }

        protected ClanCache Cache
        {
            get { return cache; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Lets a subclass swap the clan cache. The Clan setter uses whatever instance is
                // here at the time, and null simply turns caching off.
                cache = value;
            }
        }

        protected SearchClanCache SearchCache
        {
            get { return searchCache; }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Lets a subclass swap the search cache; SearchClans writes into whichever
                // instance is set when it runs.
                searchCache = value;
            }
        }

        /// <summary>
        /// Also marked TemplateIgnore, so it is handled differently from Clan in templates as well
        /// as in how it is flagged dirty.
        /// </summary>
        [SyncReliableAttribute(false, -1, SyncAttribute.DirtyAttributeMode.NotifySet)]
        [TemplateIgnoreAttribute(true)]
        protected Clan NotifyKickedFrom
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // The clan is stored even when null, but the kicked event fires only for a
                // non-null clan, so assigning null silently clears the stored value.
                _notifyKickedFrom = value;
                if (value != null)
                    kickedFromClanHandler?.Invoke(this, value);
            }
        }

        /// <summary>
        /// The sender is typed as ClanComponent, so handlers get the component without a cast;
        /// ClanJoinRequestReceived is the one event on plain EventHandler and carries no Clan.
        /// </summary>
        public delegate void ClanEventHandler<TEventArgs>(ClanComponent sender, TEventArgs data);
    }
}
