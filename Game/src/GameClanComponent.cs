using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.OnlinePlatform;
using System.Threading.Tasks;
using System.Threading;
using System.Timers;
using Game.Tracking;
using Ixtarex.DeltaDNA;
using Timer = System.Timers.Timer;
using Ixtarex.Logs;

namespace Game
{
    public partial class GameClanComponent : Ixtarex.Engine.ClanComponent
    {
        /// <summary>
        /// Null until the first read of ClanBonus, which builds it through InitClanBonus.
        /// </summary>
        private ClanBonus clanBonus;

        /// <summary>
        /// Get the list of all stats configurable in guildstats sheet
        /// </summary>
        private List<ClanStatsBonusData> clanStatsBonusDataList;

        /// <summary>
        /// Built lazily: the first read runs InitClanBonus, and later reads return the same object,
        /// which ReloadClanBonus keeps current on each clan reload. Read before OnCreate has loaded
        /// the balancing tables, clanStatsBonusDataList is still null, so the bonus starts from no
        /// rows until a later reload.
        /// </summary>
        public ClanBonus ClanBonus
        {
            get
            {
                if (clanBonus == null)
                {
                    InitClanBonus();
                }

                return clanBonus;
            }
        }

        /// <summary>
        /// Init runs first, then Load gives the bonus the guild stats rows the clan has reached,
        /// and Recalculate runs after, on those rows.
        /// </summary>
        private void InitClanBonus()
        {
            clanBonus = new ClanBonus();
            clanBonus.Init();
            clanBonus.Load(GetPrevSession());
            clanBonus.Recalculate();

            // Removing before adding keeps ReloadClanBonus subscribed once, so running the init
            // again can't make a single reload recalculate twice.
            ClanReloaded -= ReloadClanBonus;
            ClanReloaded += ReloadClanBonus;
        }

        /// <summary>
        /// Raised after each reload has loaded and recalculated the bonus; InitClanBonus doesn't
        /// raise it for the first build.
        /// </summary>
        public event EventHandler ClanBonusUpdated;

        /// <summary>
        /// The guild stats rows the player's clan has reached: those of its level ("level" in
        /// its properties) and below; none without a clan.
        /// </summary>
        private List<ClanStatsBonusData> GetPrevSession()
        {
            // Example: a clan whose "level" property reads 3 gets every row with Level 1, 2 or 3.
            // No clan, no such property, or tables not loaded yet all give an empty list rather
            // than null, so the bonus can always be loaded from it.
            int level;
            if (Clan == null || clanStatsBonusDataList == null || !Clan.CustomProperties.GetValue(LEVEL_PROPNAME, out level))
                return new List<ClanStatsBonusData>();
            return clanStatsBonusDataList.Where(row => row.Level <= level).ToList();
        }

        /// <summary>
        /// The ids of the groups the player is in: its clan's, when it has one.
        /// </summary>
        string[] Groups
        {
            get
            {
                // A new array on each read, holding at most one id, the current clan's. The join
                // and leave paths turn it into a comma-joined list for analytics, and
                // SetUserGroupsInvalid resets each listed group's event log.
                return Clan != null ? new string[] { Clan.Id } : new string[0];
            }
        }

        /// <summary>
        /// Runs on each ClanReloaded. Only InitClanBonus subscribes it, after clanBonus was built,
        /// so clanBonus is set whenever this runs. ClanBonusUpdated listeners hear of the reload
        /// only after the recalculation.
        /// </summary>
        private void ReloadClanBonus(Ixtarex.Engine.ClanComponent sender, Ixtarex.OnlinePlatform.Clan clan)
        {
            clanBonus.Load(GetPrevSession());
            clanBonus.Recalculate();
            if (ClanBonusUpdated != null)
                ClanBonusUpdated(this, EventArgs.Empty);
        }

        /// <summary>
        /// The date pattern gives a zero-padded year, month and day joined by underscores.
        /// </summary>
        private const string CheckInLeaderboardFormat = "CheckIn";
        private const string CheckInDateFormat = "yyyy_MM_dd";

        /// <summary>
        /// Filled from the ClanCheckInReward table by LoadBalancing. CheckInAsync reads the reward
        /// list of the clan's next check-in from it, so a check-in before OnCreate would find it
        /// null.
        /// </summary>
        private ClanCheckInRewardCollection clanCheckInRewardCollection;

        /// <summary>
        /// The check-ins open to the player as this client counts them. RefreshCheckInOnClanReload
        /// sets 0 when the clan's last check-in fell today and 1 otherwise, a ModifyCheckIn wall
        /// post sets 1, and leaving the clan sets 0.
        /// </summary>
        [SyncReliable(false, -1, default(SyncAttribute.DirtyAttributeMode))]
        int nbCheckIn;

        /// <summary>
        /// Write-only: the count can be set through it but not read.
        /// </summary>
        public int NbCheckIn
        {
            set
            {
                nbCheckIn = value;
            }
        }
        Timer nbCheckInTimer;
        /// <summary>
        /// Both start at DateTime.MinValue, so the first GetPendingInvitations and the first
        /// GetPendingRequest fetch at once. After each successful fetch, its own time moves
        /// REFRESH_TIME minutes past the local clock.
        /// </summary>
        DateTime NextPendingInvitationsRefresh;
        DateTime NextPendingRequestRefresh;
        /// <summary>
        /// Minutes between two fetches of pending invitations or join requests: e.g. a fetch at
        /// 10:00 keeps the cache until just after 10:05.
        /// </summary>
        const int REFRESH_TIME = 5;//min
        /// <summary>
        /// Has the shape of a System.Timers.Timer Elapsed handler. With no clan, or a clan whose id
        /// is empty, the count drops to 0; otherwise the count is left as it was.
        /// </summary>
        private void RefreshNbCheckIn(object sender, ElapsedEventArgs e)
        {
            if (Clan == null)
                NbCheckIn = 0;
            string currentGroup = Clan != null ? Clan.Id : null;
            if (string.IsNullOrEmpty(currentGroup))
            {
                NbCheckIn = 0;
                return;
            }
        }
        /// <summary>
        /// Reads the clan's "_lastClanCheckinTimestamp" as seconds since the Unix epoch. The count
        /// is 0 (already checked in) when the stamp's calendar day equals today's and 1 otherwise.
        /// The stamp's day is its UTC day, while today's day comes from the device's local clock.
        /// With no clan or no stamp, the count stays as it was.
        /// </summary>
        private void RefreshCheckInOnClanReload(Ixtarex.Engine.ClanComponent sender, Ixtarex.OnlinePlatform.Clan clan)
        {
            // initialise check-in - for app launch
            long checkDate;
            if(clan != null && clan.CustomProperties.GetValue("_lastClanCheckinTimestamp", out checkDate))
            {
                // The Unix epoch at offset zero; AddSeconds turns the stored seconds into an
                // absolute time, e.g. 86400 seconds lands one day after the epoch.
                DateTimeOffset epochTime = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);
                DateTimeOffset checkDateTime = epochTime.AddSeconds(Convert.ToDouble(checkDate));
                var today = DateTime.Now;

                if (checkDateTime.Date == today.Date)
                    this.NbCheckIn = 0;
                else
                    this.NbCheckIn = 1;
            }
        }

        /// <summary>
        /// Nothing is claimed when the profile is missing, the reward list is empty, or the list
        /// holds no currency reward. Otherwise the whole list is claimed as one change set. Its
        /// refresh indicator is the user id with "1" appended, and a successful claim sends
        /// RewardReceived to the activity feed listeners.
        /// </summary>
        private void SendCheckInReward(PlayerProfileComponent profile, List<LevelRewardData> rewardList)
        {
            if (profile == null || rewardList == null || rewardList.Count == 0)
                return;

            CurrencyCost rewardCurrency;
            if (UtilCumulativeReward.LevelDiffApplyCurrency(rewardList, out rewardCurrency))
            {
                var refreshIndicator = string.Concat(profile.UserID, "1");
                profile.ClaimReward(new ProfileChangeSet(new ClanCheckInRewardProfileChangeSetComponent(rewardList, AnalyticTransactionContext.TutorialReward), delegate (ProfileChangeSetResult res)
                {
                    if (res.Success)
                        ActivityFeeds.Transfer(ActivityFeed.RewardReceived);
                }, refreshIndicator));
            }
        }

        /// <summary>
        /// Returns at once. CreateClanTask calls the callback exactly once on each of its paths,
        /// after its awaits.
        /// </summary>
        public void CreateClan(
            ClanCreationData creationData,
            Action<ClanOperationRequestResponse> callback)
        {
            CreateClanTask(creationData, callback);
        }

        /// <summary>
        /// A clan made from a form: its name, category (server), description (comment), the
        /// lowest battle rating it takes and the level cap.
        /// </summary>
        public void CreateClan(PlayerProfileComponent profile, string name, string server, string comment,
            Action<ClanOperationRequestResponse> callback, string powerValue, string levelCap)
        {
            // powerValue becomes the clan's score through int.Parse, so a non-numeric or empty
            // text throws FormatException here, before any callback. The level cap goes under
            // "level", the same key that GetPrevSession and UpgradeClanLevel read through
            // LEVEL_PROPNAME.
            var data = new ClanCreationData(name, server, comment, null, null, int.Parse(powerValue));
            data.AddCustomProperty("level", levelCap);
            CreateClan(data, callback);
        }

        /// <summary>
        /// The checks run in this order: the name and then the description through the profanity
        /// service in the device language, then the balancing rows, then the session. The first
        /// failing check answers Failed with its error text and stops, so nothing is created or
        /// spent.
        /// </summary>
        async void CreateClanTask(
            ClanCreationData creationData,
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();

            var profanitySrv = Session.GetService<ProfanityService>();

            var profanityResult = await profanitySrv.ProfanityFilter(World.Authentication.DeviceInfos.Language, creationData.Name);

            if (profanityResult.HasBadWords)
            {
                ShowTimedAlert("msg_guild_invalid_name");
                response.Result = ClanOperationResult.Failed;
                response.Error = "Profanity filtered";
                callback(response);
                return;
            }

            var profanityDescriptionResult = await profanitySrv.ProfanityFilter(World.Authentication.DeviceInfos.Language, creationData.Description);

            if (profanityDescriptionResult.HasBadWords)
            {
                ShowTimedAlert("msg_guild_invalid_name");
                response.Result = ClanOperationResult.Failed;
                response.Error = "Profanity filtered";
                callback(response);
                return;
            }

            // Rows of the ClanGeneralInfo table, empty until LoadBalancing has run. Only the first
            // row is used below, for the member cap and the creation cost.
            var clanSpecsData = ClanSpecsDataList;
            if (clanSpecsData.Count == 0)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Specification";
                callback(response);
                return;
            }

            ClanOperationResult creationResult;

            if (Session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            // The base class creates the clan on the service, with the first balancing row's
            // MaxMembers as the member cap.
            creationResult = await CreateClan(
                creationData.Name,
                creationData.Category,
                creationData.Description,
                clanSpecsData[0].MaxMembers,
                creationData.Avatar,
                creationData.Score,
                recommendationScore: creationData.RecommendationScore,
                recommendationFilter: creationData.RecommendationFilter,
                matchmakingScore: creationData.MatchmakingScore,
                customParams: null,
                ct: ct);

            response.Result = creationResult;

            if (creationResult != ClanOperationResult.Success)
            {
                // Timeout and InvalidRequest have their own messages; any other failure gets the
                // general one.
                switch (creationResult)
                {
                    case ClanOperationResult.Timeout:
                        ShowTimedAlert("msg_guild_create_error_time_out");
                        break;
                    case ClanOperationResult.InvalidRequest:
                        ShowTimedAlert("msg_guild_create_error_invalid");
                        break;
                    default:
                        ShowTimedAlert("msg_guild_create_error");
                        break;
                }

                response.Error = "Create failed";

                callback(response);
                return;
            }

            // The creation cost is spent only after the service confirmed the creation, with
            // "guild", "create_guild" and the clan name as analytics labels. With no loaded
            // profile nothing is spent, but the callback still reports Success.
            var cost = clanSpecsData[0].CreationCost;
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            if (profile != null)
            {
                profile.Currency.Spend(Ixtarex.Templates.AnalyticEvent.EventArea.Menu, "guild", "create_guild", creationData.Name, cost);
            }

            // Analytics for the creation. IsPrivate is 1 when the score (the lowest battle rating
            // the clan takes) is 6 or less: score 5 gives 1, score 7 gives 0, and a null score
            // gives 0. MinBR repeats the score.
            DeltaDNASdk.SendEvent("GuildCreatedTransaction", new Dictionary<string, object> {
                { "BattleRating", ClanBonus.Balance(ClanBonus.BonusState.BattleRating).ToFinal() },
                { "InGame", 0 },
                { "IsPrivate", creationData.Score <= 6 ? 1 : 0 },
                { "MinBR", creationData.Score },
                { "RealCurrencySpent", ClanSpecsData.CreationCost.Amount },
                });

            callback(response);
        }

        /// <summary>
        /// Returns at once; JoinClanTask reports through the callback.
        /// </summary>
        public void JoinClan(string clanId,
            Action<ClanOperationRequestResponse> callback)
        {
            JoinClanTask(clanId, callback);
        }

        /// <summary>
        /// After a successful join, the clan is read again. Only a successful read sets Clan, tells
        /// the profile and the JoinClanEvent listeners, resets the group's event log, refreshes the
        /// check-in count and sends analytics.
        /// </summary>
        async void JoinClanTask(
            string clanId,
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            var response = new ClanOperationRequestResponse();

            if (Session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            var operationResult = await JoinClan(clanId, ct: ct);

            response.Result = operationResult;

            if (operationResult != ClanOperationResult.Success)
            {
                // The localization id is picked first and shown after the error text is set.
                // Timeout and InvalidRequest have their own ids; any other failure gets the
                // general one.
                var locId = string.Empty;
                switch (operationResult)
                {
                    case ClanOperationResult.Timeout:
                        locId = "msg_guild_join_error_time_out";
                        break;
                    case ClanOperationResult.InvalidRequest:
                        locId = "msg_guild_join_error_invalid";
                        break;
                    default:
                        locId = "msg_guild_join_error";
                        break;
                }

                response.Error = "Join failed";

                ShowTimedAlert(locId);
                callback(
                    response);

                return;
            }

            // The joined clan is fetched again, so that Clan and the events below get the clan as
            // the service now holds it.
            var result = new GetClanResult();
            result = await GetClan(clanId);
            PlayerProfileComponent playerProfile;
            if (result.Result == ClanOperationResult.Success)
            {
                playerProfile = PlayerProfileComponent.Instance;
                if (playerProfile != null)
                    playerProfile.JoinClanEvent(PlayerProfileComponent.EventType.Join, result.Clan, null);
                // The profile hears of the join before Clan is set, and JoinClanEvent listeners
                // after it, so only those listeners can already read the new clan through Clan.
                Clan = result.Clan;
                JoinClanEventData e = new JoinClanEventData(result.Clan, playerProfile);
                if (JoinClanEvent != null) JoinClanEvent(this, e);

                // initialize check-in (the group is the clan just set above)
                string group = Clan.Id;

                // Records a NoEvent entry as the group's last event. CheckInAsync replays the
                // clan's stored "_nb_check_in" count only when that count is 0 or the last event
                // is a check-in, so right after a join no past count of this clan is replayed.
                var eventEntry = new DBService.EventEntry();
                eventEntry.GroupId = group;
                eventEntry.EvenType = DBService.EventEntry.NoEvent;
                eventEntry.TimeStamp = DBService.EpochTimeStamp();
                eventEntry.Data = 0;
                DBService.Get().CommitEvent(eventEntry);

                // Sets the open check-in count from the clan's last check-in stamp, as a reload
                // would.
                RefreshCheckInOnClanReload(this, result.Clan);

                // Groups reads Clan, which was set just above, so the list holds the joined clan's
                // id. The empty-id skip and the empty-list branch only matter when that id is
                // empty.
                string myGroupList = null;
                if (Groups != null && Groups.Length > 0)
                {
                    var groupList = new List<string>();
                    for (int iL = 0; iL < Groups.Length; ++iL)
                    {
                        var currentGroupi = Groups[iL];
                        if (string.IsNullOrEmpty(currentGroupi))
                            continue;

                        groupList.Add(currentGroupi);
                    }

                    if (groupList.Count > 0)
                        myGroupList = string.Join(",", groupList.ToArray());
                    else
                        myGroupList = string.Empty;

                    DeltaDNASdk.SendEvent("GuildJoined", new Dictionary<string, object> {
                    { "GuildID", result.Clan.Id },
                    { "GuildsList", myGroupList },
                        });
                }
            }
            else
            {
                // The join went through but reading the clan failed: the alert shows and Error is
                // set, while Result keeps the join's Success value.
                ShowTimedAlert("msg_guild_join_error");
                response.Error = "Join failed";
            }

            callback(response);
        }

        public void LeaveClan(Action<ClanOperationRequestResponse> callback)

        {
            LeaveClanTask(callback);
        }

        /// <summary>
        /// The player's member entry is looked up in the cached Members, matching the profile's
        /// user id against each member's federated username. An empty cache, e.g. after
        /// ResetClanCache, answers "Not a member" without calling the service.
        /// </summary>
        async void LeaveClanTask(
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            var response = new ClanOperationRequestResponse();
            var session = Session;

            if (session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            var profile = PlayerProfileComponent.Instance;
            if (profile == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Profile";
                callback(response);
                return;
            }

            var member = Members.Find(x => { return x.FedId.Username == profile.UserID; });

            if (member == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "Not a member";
                callback(response);
                return;
            }

            // isLeavingClan stays true while the service call and the follow-up steps run, and is
            // cleared just before the callback.
            isLeavingClan = true;
            var addGroups = false;
            var result = await LeaveClan(null, ct);

            if (result == ClanOperationResult.Success)
            {
                // Only a successful leave resets the groups' event logs, drops the player from the
                // cached members and zeroes the open check-ins, in that order.
                await SetUserGroupsInvalid(true, member);
                SetMyClaimZero();
                addGroups = true;
            }

            response.Result = result;

            if (result != ClanOperationResult.Success)
            {
                ShowTimedAlert("msg_guild_leave_error");
                // Error reads "Leave failed server error" for ServerError, and "Leave failed "
                // with a trailing space for any other failure.
                response.Error = "Leave failed " + ((ClanOperationResult.ServerError == result) ? "server error" : "");
            }
            else
            {
                // The profile is told of the leave with Clan as it stands after the base LeaveClan
                // returned.
                profile.JoinClanEvent(PlayerProfileComponent.EventType.Leave, Clan, null);
            }

            if (addGroups)
            {
                // Groups still reads Clan here; if the base call has cleared it, the list and
                // GuildID both come out empty.
                var groups = Groups;

                var groupList = new List<string>();
                for (int iL = 0; iL < groups.Length; ++iL)
                {
                    var currentGroupi = groups[iL];
                    if (string.IsNullOrEmpty(currentGroupi))
                        continue;

                    groupList.Add(currentGroupi);
                }

                var myGroupList = string.Empty;
                if (groupList.Count > 0)
                    myGroupList = string.Join(",", groupList.ToArray());

                DeltaDNASdk.SendEvent("GuildLeft", new Dictionary<string, object> {
                { "GuildID", Clan != null ? Clan.Id : "" },
                { "GuildsList", myGroupList },
                    });
            }
            isLeavingClan = false;

            callback(response);
        }

        /// <summary>
        /// Set by each successful recommendation search, meaning one without keywords and not a
        /// matchmaking search; a keyword or matchmaking search sets it to null.
        /// </summary>
        private List<Clan> lastOpenSearchedClans;

        /// <summary>
        /// The clans of the last successful search of any kind; GetClanBattleRating looks clans up
        /// in it.
        /// </summary>
        private List<Clan> lastSearchedClans;

        /// <summary>
        /// The battle rating ("_battle_rating" in its properties) of the player's clan or of a
        /// clan the last search found, by id; 0 when neither has it.
        /// </summary>
        public int GetClanBattleRating(int clanId)
        {
            // The int id is matched through its decimal text: 42 matches a clan whose Id is "42",
            // and a clan whose id holds other characters can't be found this way. The player's own
            // clan is checked before the search results.
            string id = clanId.ToString();
            Clan clan = (Clan != null && Clan.Id == id) ? Clan : lastSearchedClans?.FirstOrDefault(c => c.Id == id);
            int rating;
            if (clan == null || !clan.CustomProperties.GetValue(BATTLE_RATING_PROPNAME, out rating))
                return 0;
            return rating;
        }

        public void SearchClan(Dictionary<string, object> filter, Action<ClanOperationRequestResponse> callback)
        {
            SearchClanTask(filter, callback);
        }

        /// <summary>
        /// Asks the clan service for the clans a search names: by keywords when it has some,
        /// matched by score under the matchmaking filter, else recommended.
        /// </summary>
        private Task<List<Clan>> SearchGuild(ClanSearchData filter, CancellationToken ct)
        {
            // Keywords take priority: keywords with a matchmaking filter still run a text search.
            // Without keywords, the matchmaking filter value picks a score match, and any other
            // filter a recommendation built from its score and filter.
            if (!string.IsNullOrEmpty(filter.Keywords))
                return ClanService.SearchClansAsync(filter.Keywords, filter.Category, filter.Limit, 0, ct);
            if (filter.RecommendationFilter == ClanSearchData.MatchmakingRecommendationFilter)
                return ClanService.MatchClansAsync(filter.Category, filter.Limit, filter.MatchmakingScore, ct);
            return ClanService.RecommendClansAsync(filter.Category, filter.Limit, filter.RecommendationScore, filter.RecommendationFilter, ct);
        }

        async void SearchClanTask(
            Dictionary<string, object> filter,
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            // Yield makes the rest run after SearchClan has returned, so the callback is not
            // called from inside SearchClan.
            await Task.Yield();

            var response = new ClanOperationRequestResponse();
            ClanSearchData filterData = new ClanSearchData();
            bool useFilter = false;
            object value;

            // A null filter keeps ClanSearchData's defaults and skips the profanity check.
            if (filter != null)
            {
                useFilter = true;

                if (filter.TryGetValue("keywords", out value))
                {
                    // Only the keywords are screened, and a null profanity result lets them
                    // through.
                    var profanityService = Session.GetService<ProfanityService>();

                    var profanityResult = await profanityService.ProfanityFilter(World.Authentication.DeviceInfos.Language, (string)value);

                    if (profanityResult != null && profanityResult.HasBadWords)
                    {
                        ShowTimedAlert("msg_guild_invalid_name");
                        response.Result = ClanOperationResult.Failed;
                        response.Error = "Profanity filtered";
                        callback(response);
                        return;
                    }
                }

                // Each value is cast as it stands: keywords, filters and category must be strings,
                // and the scores and the limit boxed ints. A long 10 under "limit", for example,
                // throws InvalidCastException.
                if (filter.TryGetValue("keywords", out value))
                    filterData.Keywords = (string)value;
                if (filter.TryGetValue("recommendation_score", out value))
                    filterData.RecommendationScore = (int)value;
                if (filter.TryGetValue("recommendation_filter", out value))
                    filterData.RecommendationFilter = (string)value;
                if (filter.TryGetValue("matchmaking_score", out value))
                    filterData.MatchmakingScore = (int)value;
                if (filter.TryGetValue("category", out value))
                    filterData.Category = (string)value;
                if (filter.TryGetValue("limit", out value))
                    filterData.Limit = (int)value;
            }

            // A null list from the service answers Failed; an empty list is a success with no
            // clans.
            List<Clan> result = await SearchGuild(filterData, ct);
            if (result == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "Search failed";
                callback(response);
                return;
            }

            {
                // Highest score first, and a clan without a score counts as 0: scores 9, none and
                // 5 come out 9, 5, none. List.Sort isn't stable, so clans with equal scores may
                // change places.
                result.Sort((a, b) =>
                {
                    var scoreA = (a.Score != null) ? a.Score.GetValueOrDefault() : 0;
                    var scoreB = (b.Score != null) ? b.Score.GetValueOrDefault() : 0;
                    return Comparer<int>.Default.Compare(scoreB, scoreA);
                });
            }

            // Members that come back without a profile are filled in. One with an empty State gets
            // the local player's profile object. One with a State gets that JSON object of text
            // values merged into its custom properties, overwriting existing keys. State text that
            // isn't such an object makes DeserializeObject throw.
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            if (profile != null)
            {
                for (int i = 0; i < result.Count; ++i)
                {
                    var itemClan = result[i];

                    for (int j = 0; j < itemClan.Members.Count; ++j)
                    {
                        var item = itemClan.Members[j];
                        if (item.Profile == null)
                        {
                            if (string.IsNullOrEmpty(item.State))
                            {
                                item.Profile = profile;
                            }
                            else
                            {
                                var jsonCustomProps = JsonConvert.DeserializeObject<Dictionary<string, string>>(item.State);
                                if (jsonCustomProps != null)
                                {
                                    foreach (var jprop in jsonCustomProps)
                                    {
                                        if (item.CustomProperties.ContainsKey(jprop.Key))
                                        {
                                            item.CustomProperties.SetValue(jprop.Key, jprop.Value);
                                        }
                                        else
                                        {
                                            item.CustomProperties.Add(jprop.Key, jprop.Value);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            response.Result = ClanOperationResult.Success;
            response.Clans = result;
            lastSearchedClans = result;

            // The same split as in SearchGuild: only a recommendation search keeps its list as the
            // open search.
            if (!string.IsNullOrEmpty(filterData.Keywords) || filterData.RecommendationFilter == ClanSearchData.MatchmakingRecommendationFilter)
            {
                lastOpenSearchedClans = null;
            }
            else
            {
                lastOpenSearchedClans = result;
            }

            callback(response);
        }

        public void EditClan(ClanCreationData updateClan, Action<ClanOperationRequestResponse> callback)
        {
            EditClanTask(updateClan, callback);
        }

        /// <summary>
        /// The current clan edited from a form: its name, category (server) and description
        /// (comment).
        /// </summary>
        public void EditClan(PlayerProfileComponent profile, string name, string server, string comment,
            Action<ClanOperationRequestResponse> callback)
        {
            // A null score: this edit names no lowest battle rating.
            EditClan(new ClanCreationData(name, server, comment, null, null, null), callback);
        }

        /// <summary>
        /// As above, with the level cap, the lowest battle rating and the private flag (1: members
        /// join on the owner's approval, 0: open).
        /// </summary>
        public void EditClan(PlayerProfileComponent profile, string name, string server, string comment,
            int levelCap, int minBr, int privateCheck, Action<ClanOperationRequestResponse> callback)
        {
            // minBr becomes the score, as in CreateClan's form overload, and the level cap goes
            // under "level". privateCheck 1 gives owner-approved membership; any other value, 0 or
            // 2 alike, gives open membership.
            var data = new ClanCreationData(name, server, comment, null, null, minBr);
            data.AddCustomProperty("level", levelCap);
            data.Membership = privateCheck == 1 ? ClanMembership.OwnerApproved : ClanMembership.Open;
            EditClan(data, callback);
        }

        /// <summary>
        /// Unlike creation, the session is checked first. The description is screened before the
        /// name, and the first one flagged stops the edit with Failed.
        /// </summary>
        async void EditClanTask(
            ClanCreationData updateClan,
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            var response = new ClanOperationRequestResponse();

            if (Session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            var profanityService = Session.GetService<ProfanityService>();

            {
                var profanityResult = await profanityService.ProfanityFilter(World.Authentication.DeviceInfos.Language, updateClan.Description);

                if (profanityResult.HasBadWords)
                {
                    ShowTimedAlert("msg_guild_invalid_name");
                    response.Result = ClanOperationResult.Failed;
                    response.Error = "Profanity filtered";
                    callback(response);
                    return;
                }
            }

            {
                var profanityResult = await profanityService.ProfanityFilter(World.Authentication.DeviceInfos.Language, updateClan.Name);

                if (profanityResult.HasBadWords)
                {
                    ShowTimedAlert("msg_guild_invalid_name");
                    response.Result = ClanOperationResult.Failed;
                    response.Error = "Profanity filtered";
                    callback(response);
                    return;
                }
            }

            // The base class applies the name, category, description, avatar, score and the
            // recommendation and matchmaking values.
            var result = await EditClan(updateClan.Name, updateClan.Category, updateClan.Description, updateClan.Avatar, updateClan.Score, recommendationScore: updateClan.RecommendationScore, recommendationFilter: updateClan.RecommendationFilter, matchmakingScore: updateClan.MatchmakingScore, ct: ct);
            response.Result = result;

            if (result != ClanOperationResult.Success)
            {
                // Timeout and InvalidRequest have their own messages and anything else the general
                // one; Result keeps the service's value.
                switch (result)
                {
                    case ClanOperationResult.Timeout:
                        ShowTimedAlert("msg_guild_edit_error_time_out");
                        break;
                    case ClanOperationResult.InvalidRequest:
                        ShowTimedAlert("msg_guild_edit_error_invalid");
                        break;
                    default:
                        ShowTimedAlert("msg_guild_edit_error");
                        break;
                }

                response.Error = "Edit failed";
                callback(response);

                return;
            }

            callback(response);
        }

        public void GetClan(string clanId,
            Action<ClanOperationRequestResponse> callback)
        {
            GetClanTask(clanId, callback);
        }

        /// <summary>
        /// No session check here: the base GetClan is called directly. On failure, Result keeps the
        /// value the response was created with and only Error marks the failure; on success the
        /// response carries the clan.
        /// </summary>
        async void GetClanTask(
            string clanId,
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            var response = new ClanOperationRequestResponse();

            var result = await GetClan(clanId, ct: ct);

            if (result.Result != ClanOperationResult.Success)
            {
                ShowTimedAlert("msg_guild_get_error");
                response.Error = "Get failed";
                callback(response);
            }
            else
            {
                response.Result = ClanOperationResult.Success;
                response.Clan = result.Clan;
                callback(response);
            }
        }

        public void KickMember(Ixtarex.OnlinePlatform.ClanMember member, Action<ClanOperationRequestResponse> callback)
        {
            KickMemberTask(member, callback);
        }

        /// <summary>
        /// Both outcomes call the callback with the service's result; only a failure shows the
        /// alert and sets "Kick failed".
        /// </summary>
        async void KickMemberTask(
            Ixtarex.OnlinePlatform.ClanMember member,
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            var response = new ClanOperationRequestResponse();

            if (Session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            var operationResult = await KickMember(member, ct);
            response.Result = operationResult;

            if (operationResult != ClanOperationResult.Success)
            {
                ShowTimedAlert("msg_guild_kick_error");
                response.Error = "Kick failed";
                callback(response);
            }
            else
            {
                callback(response);
            }
        }

        public void SendInvitation(string credential, Action<ClanOperationRequestResponse> callback)
        {
            SendInvitationTask(credential, callback);
        }

        /// <summary>
        /// Invites the player the credential names. A missing login and a full clan have their own
        /// messages and error texts ("LoginNotFound", "ClanIsFull"); other failures give
        /// "Invitation failed".
        /// </summary>
        async void SendInvitationTask(
            string credential,
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();

            if (Session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            ClanOperationResult sendInvitationByCredResult = await SendInvitationByCreds(credential, ct);
            response.Result = sendInvitationByCredResult;

            if (sendInvitationByCredResult != ClanOperationResult.Success)
            {
                switch (sendInvitationByCredResult)
                {
                    case ClanOperationResult.LoginNotFound:
                        ShowTimedAlert("msg_guild_invitation_error_not_found");
                        response.Error = "LoginNotFound";
                        break;
                    case ClanOperationResult.ClanFull:
                        ShowTimedAlert("msg_guild_invitation_error_clan_is_full");
                        response.Error = "ClanIsFull";
                        break;
                    default:
                        ShowTimedAlert("msg_guild_invitation_error");
                        response.Error = "Invitation failed";
                        break;
                }
            }

            callback(response);
        }

        /// <summary>
        /// Written by both GetPendingInvitationsTask and GetPendingRequestTask, so it holds
        /// whichever of the two lists was fetched last. A forced read of either can therefore
        /// answer with the other's list.
        /// </summary>
        private List<GameSocialRequestObject> PendingRequests;
        /// <summary>
        /// The clan's sent invitations, from the last successful GetSentPendingRequest.
        /// </summary>
        private List<GameSocialRequestObject> SentPendingRequests;

        /// <summary>
        /// m_userId and m_name read through RequestData.Requester, so they throw
        /// NullReferenceException when either is null.
        /// </summary>
        public class GameSocialRequestObject
        {
            public SocialRequestObject RequestData;
            public ExtraSocialData ExtraData;

            /// <summary>
            /// How the request was answered; a pending one waits.
            /// </summary>
            public InvitResponse m_response;

            /// <summary>
            /// The requester's user id.
            /// </summary>
            public string m_userId { get { return RequestData.Requester.FedId; } }

            /// <summary>
            /// The requester's name.
            /// </summary>
            public string m_name { get { return RequestData.Requester.Name; } }
        }

        /// <summary>
        /// The answer to a clan request or invitation.
        /// </summary>
        public enum InvitResponse
        {
            /// <summary>
            /// E_WAIT is the first member, so a new object's m_response, left at the enum default,
            /// reads as waiting.
            /// </summary>
            E_WAIT,
            E_ACCEPT,
            E_DECLINE,
        }

        private List<Ixtarex.OnlinePlatform.SocialRequestObject> PendingInvitations;

        /// <summary>
        /// The clan invitations the player received and has not answered.
        /// </summary>
        Task<List<GameSocialRequestObject>> GetMyPendingInvitations(CancellationToken ct)
        {
            // Pending clan invitations the player received, at most 100 per search, with no clan
            // filter.
            return SearchClanRequestsAsync(SocialService.Request.SearchReceivedInvite(ct, request_type: "clan_invitation", status: "pending", limit: 100), null);
        }

        /// <summary>
        /// The requests to join that clan that its members have not answered.
        /// </summary>
        Task<List<GameSocialRequestObject>> GetClanPendingRequests(string clanId)
        {
            // Join requests the player received, filtered to that clan after the search. The
            // filter only sees the at most 100 the service returned, and CancellationToken.None
            // means the search can't be cancelled.
            return SearchClanRequestsAsync(SocialService.Request.SearchReceivedInvite(CancellationToken.None, request_type: "clan_request", status: "pending", limit: 100), clanId);
        }

        /// <summary>
        /// The invitations that clan sent and that are not answered yet.
        /// </summary>
        Task<List<GameSocialRequestObject>> GetClanSentPendingRequests(string clanId)
        {
            // Sent invitations, filtered to the clan afterwards in the same way as the requests
            // above.
            return SearchClanRequestsAsync(SocialService.Request.SearchSendingInvite(CancellationToken.None, request_type: "clan_invitation", status: "pending", limit: 100), clanId);
        }

        /// <summary>
        /// The requests of a social request search (those of that clan when a clan id is given),
        /// each with the extra data its sender put in it; null when the search failed.
        /// </summary>
        async Task<List<GameSocialRequestObject>> SearchClanRequestsAsync(Task<SocialApiResponse<SocialRequestListEntity>> search, string clanId)
        {
            // Any exception from the search is logged as a warning and ends in null, as does a
            // status other than OK. Callers read null as a failed fetch and an empty list as
            // nothing pending.
            SocialApiResponse<SocialRequestListEntity> response;
            try
            {
                response = await search;
            }
            catch (Exception e)
            {
                Log.Warning("Clan request search failed: " + e.Message);
                return null;
            }
            if (response.status != http_code.OK)
                return null;
            var result = new List<GameSocialRequestObject>();
            // A missing request list counts as empty. With a clan id, requests without a clan or
            // of another clan are skipped: clan "c1" keeps only the requests whose Clan.Id is
            // "c1".
            foreach (SocialRequestObject request in response.GetResponseEntity(0).request_list ?? new List<SocialRequestObject>())
            {
                if (clanId != null && (request.Clan == null || request.Clan.Id != clanId))
                    continue;
                string extra = null;
                // The sender's extra data is the JSON text under "extra". Text that isn't valid
                // JSON makes DeserializeObject throw here, outside the try above, so the task
                // faults instead of returning null.
                if (request.extra_data != null)
                    request.extra_data.TryGetValue("extra", out extra);
                result.Add(new GameSocialRequestObject { RequestData = request, ExtraData = extra == null ? null : JsonConvert.DeserializeObject<ExtraSocialData>(extra) });
            }
            return result;
        }

        /// <summary>
        /// Orders requests by their sender's name, ignoring case; a request without a name comes
        /// first.
        /// </summary>
        static int SortPendingsByUsername(GameSocialRequestObject a, GameSocialRequestObject b)
        {
            // The extra data's name is preferred over the requester's. string.Compare sorts null
            // before any text, so null, "alice", "Bob" come out in that order.
            string nameA = a.ExtraData?.Name ?? a.RequestData?.Requester?.Name;
            string nameB = b.ExtraData?.Name ?? b.RequestData?.Requester?.Name;
            return string.Compare(nameA, nameB, StringComparison.OrdinalIgnoreCase);
        }

        public void GetPendingInvitations(
            CancellationToken ct,
            Action<ClanOperationRequestResponse> callback,
            bool forceRefresh = false)
        {
            GetPendingInvitationsTask(ct, callback, forceRefresh);
        }

        /// <summary>
        /// Throttled by NextPendingInvitationsRefresh: a fetch happens only once that time has
        /// passed. Inside the window the callback runs only with forceRefresh, answering from
        /// PendingRequests; a call without it ends with no callback.
        /// </summary>
        async void GetPendingInvitationsTask(
            CancellationToken ct,
            Action<ClanOperationRequestResponse> callback,
            bool forceRefresh = false)
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();

            if (DateTime.Now > NextPendingInvitationsRefresh)
            {
                List<GameSocialRequestObject> result = await GetMyPendingInvitations(ct);

                if (result != null)
                {
                    // Sorted by name before caching, so the cache and the response share one order
                    // and one list object.
                    result.Sort(SortPendingsByUsername);

                    PendingRequests = result;

                    response.Result = ClanOperationResult.Success;
                    response.PendingInvitations = result;

                    // Only a successful fetch moves the window; after a failure, the next call
                    // fetches again.
                    NextPendingInvitationsRefresh = DateTime.Now + TimeSpan.FromMinutes(REFRESH_TIME);

                    callback(response);
                }
                else
                {
                    response.Result = ClanOperationResult.Failed;
                    response.Error = "Get failed";

                    callback(response);
                }
            }
            else
            {
                if (forceRefresh)
                {
                    if (PendingRequests == null)
                    {
                        response.Result = ClanOperationResult.Failed;
                        response.Error = "Cache does not exists";
                        callback(response);
                    }
                    else
                    {
                        response.Result = ClanOperationResult.Success;
                        response.PendingInvitations = PendingRequests;
                        callback(response);
                    }

                    return;
                }
            }
        }

        public void AcceptPendingInvitation(string id, Action<ClanOperationRequestResponse> callback)
        {
            AcceptPendingInvitationTask(id, callback);
        }

        /// <summary>
        /// ClanFull has its own message and any other failure the general settings one; Error is
        /// "Accept failed" for all of them.
        /// </summary>
        async void AcceptPendingInvitationTask(
            string id,
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            var response = new ClanOperationRequestResponse();

            if (Session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            var operationResult = await AcceptPendingInvitation(id, ct);
            response.Result = operationResult;

            if (operationResult != ClanOperationResult.Success)
            {
                switch (operationResult)
                {
                    case ClanOperationResult.ClanFull:
                        ShowTimedAlert("msg_guild_invitation_error_clan_is_full");
                        break;
                    default:
                        ShowTimedAlert("msg_guild_invitation_setting_error");
                        break;
                }

                response.Error = "Accept failed";

                callback(response);
            }
            else
            {
                callback(response);
            }
        }

        public void DeclinePendingInvitation(string id, Action<ClanOperationRequestResponse> callback)
        {
            DeclinePendingInvitationTask(id, callback);
        }

        /// <summary>
        /// Declines through the base class; a failure shows the settings error and sets "Decline
        /// failed".
        /// </summary>
        async void DeclinePendingInvitationTask(
            string id,
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();

            if (Session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            ClanOperationResult operationResult = await DeclinePendingInvitation(id, ct);
            response.Result = operationResult;

            if (operationResult != ClanOperationResult.Success)
            {
                ShowTimedAlert("msg_guild_invitation_setting_error");
                response.Error = "Decline failed";
                callback(response);
            }
            else
            {
                callback(response);
            }
        }

        public void GetPendingRequest(
            string clanId,
            Action<ClanOperationRequestResponse> callback,
            bool forceRefresh = false)
        {
            GetPendingRequestTask(clanId, callback, forceRefresh);
        }

        /// <summary>
        /// The same throttle as for invitations, with its own NextPendingRequestRefresh but the
        /// shared PendingRequests cache. The clan id only filters a fetch: inside the window, a
        /// forced read answers from the cache whatever clan it was fetched for.
        /// </summary>
        async void GetPendingRequestTask(
            string clanId,
            Action<ClanOperationRequestResponse> callback,
            bool forceRefresh = false)
        {
            var response = new ClanOperationRequestResponse();

            if (DateTime.Now > NextPendingRequestRefresh)
            {
                List<GameSocialRequestObject> result = await GetClanPendingRequests(clanId);

                if (result != null)
                {
                    result.Sort(SortPendingsByUsername);

                    PendingRequests = result;

                    response.Result = ClanOperationResult.Success;
                    response.PendingRequests = result;

                    // With no request pending, any stored accepted-request notice is cleared.
                    if (result.Count == 0)
                        NotifyClanJoinRequestAccepted = null;

                    NextPendingRequestRefresh = DateTime.Now + TimeSpan.FromMinutes(REFRESH_TIME);

                    callback(response);
                }
                else
                {
                    response.Result = ClanOperationResult.Failed;
                    response.Error = "Get failed";

                    callback(response);
                }
            }
            else
            {
                if (forceRefresh)
                {
                    if (PendingRequests == null)
                    {
                        response.Result = ClanOperationResult.Failed;
                        response.Error = "Cache does not exists";
                        callback(response);
                    }
                    else
                    {
                        response.Result = ClanOperationResult.Success;
                        response.PendingRequests = PendingRequests;
                        callback(response);
                    }

                    return;
                }
            }
        }

        DateTime NextSentPendingRequestRefresh;
        public void GetSentPendingRequest(
            string clanId,
            Action<ClanOperationRequestResponse> callback,
            bool forceRefresh = false)
        {
            GetSentPendingRequestTask(clanId, callback, forceRefresh);
        }

        /// <summary>
        /// Fetches on every call: neither forceRefresh nor NextSentPendingRequestRefresh holds it
        /// back, and the time is only moved after a success.
        /// </summary>
        async void GetSentPendingRequestTask(
            string clanId,
            Action<ClanOperationRequestResponse> callback,
            bool forceRefresh = false)
        {
            var response = new ClanOperationRequestResponse();
            {
                List<GameSocialRequestObject> result = await GetClanSentPendingRequests(clanId);

                if (result != null)
                {
                    result.Sort(SortPendingsByUsername);

                    SentPendingRequests = result;

                    response.Result = ClanOperationResult.Success;
                    response.SentPendingRequests = result;

                    NextSentPendingRequestRefresh = DateTime.Now + TimeSpan.FromMinutes(REFRESH_TIME);
                    callback(response);
                }
                else
                {
                    response.Result = ClanOperationResult.Failed;
                    response.Error = "Get failed";

                    callback(response);
                }
            }
        }

        public void AcceptPendingRequest(string id, Action<ClanOperationRequestResponse> callback)
        {
            AcceptPendingRequestTask(id, callback);
        }

        /// <summary>
        /// Accepts through AcceptPendingRequest below. A full clan sends the requester a
        /// "clan_reject" social request, and other failures only alert. On success an acceptance
        /// text may be sent, and the callback waits for a forced GetPendingRequest so the response
        /// carries the pending list too.
        /// </summary>
        async void AcceptPendingRequestTask(
            string id,
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();

            if (Session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            ClanOperationOutcome operationResult = await AcceptPendingRequest(id, ct);
            response.Result = operationResult.ClanOperationResult;

            if (operationResult.ClanOperationResult != ClanOperationResult.Success)
            {
                switch (operationResult.ClanOperationResult)
                {
                    // ClanFull can only come out of SendClanCommand, which AcceptPendingRequest
                    // reaches after adding the request, so First is set in this branch.
                    case ClanOperationResult.ClanFull:
                        ShowTimedAlert("msg_guild_invitation_error_clan_is_full");

                        // send declined action to other guy
                        {
                            GameSocialComponent socialComp;
                            ExtraSocialData extraData = operationResult.First.ExtraData;

                            if (GameSocialComponent.GetSocialComponent(out socialComp, Session))
                            {
                                // The rejection names the player as "name:userid" and carries the
                                // localized rejection text with the clan's name. It goes to the
                                // extra data's FedId, or to "-1" when the request carried no extra
                                // data, and passes the requester's custom data back together with
                                // the clan's id.
                                socialComp.SendSocialRequest("clan_reject",
                                    string.Join(":", new string[] {
                                        PlayerProfileComponent.Instance.SocialPlayerName,
                                        PlayerProfileComponent.Instance.UserID
                                    }),
                                    string.Format(World.Localization.Get("msg_guild_invitation_rejected_text"), new System.Object[] {
                                        Clan.Name
                                    }),
                                    extraData != null ? extraData.FedId : "-1",
                                    new ExtraSocialData(null, Clan.Id) { CustomData = extraData != null ? extraData.CustomData : null }
                                );
                            }
                        }
                        break;
                    default:
                        ShowTimedAlert("msg_guild_invitation_setting_error");
                        break;
                }

                response.Error = "Accept failed";

                callback(response);
            }
            else
            {
                // Success also means the request was added, so First is set. The acceptance text
                // is sent, to the request's receiver id, only when the request's extra data set
                // AutoAccept and gave a non-empty AcceptText.
                ExtraSocialData extraData = operationResult.First.ExtraData;
                if (extraData != null && !string.IsNullOrEmpty(extraData.AcceptText) && extraData.AutoAccept)
                {
                    GameSocialComponent socialComp;
                    if (GameSocialComponent.GetSocialComponent(out socialComp, Session))
                    {
                        socialComp.SendSocialRequest("clan_request_accept", extraData.SubString(string.Empty), extraData.AcceptText, operationResult.First.RequestData.receiver_user_id, null);
                    }
                }

                response.Result = ClanOperationResult.Success;
                // forceRefresh is true: past the refresh time this fetches anew, but inside it the
                // answer is the cached PendingRequests, which can still hold the request just
                // accepted. Result stays Success even if that read fails, and PendingRequests is
                // then null.
                GetPendingRequest(Clan.Id, (res) =>
                {
                    response.PendingRequests = res.PendingRequests;
                    callback(response);
                }, true);
            }
        }

        /// <summary>
        /// The result of a clan operation and the social requests it answered (the first one
        /// is the request named by the caller).
        /// </summary>
        public class ClanOperationOutcome
        {
            /// <summary>
            /// Left at the enum default until a path sets it; every return of AcceptPendingRequest
            /// and UpgradeClanLevel sets it.
            /// </summary>
            public ClanOperationResult ClanOperationResult;
            public List<GameSocialRequestObject> Requests = new List<GameSocialRequestObject>();

            public GameSocialRequestObject First
            {
                get
                {
                    // Null when no request was added, e.g. for UpgradeClanLevel or an early
                    // refusal.
                    return Requests.Count > 0 ? Requests[0] : null;
                }
            }
        }

        /// <summary>
        /// Accepts the pending request of that id to join the player's clan (the social request
        /// answered "accept"); the clan is then read anew. The accepted request comes back as First.
        /// </summary>
        async Task<ClanOperationOutcome> AcceptPendingRequest(string id, CancellationToken ct)
        {
            // Refusals come before any call: no session gives LoginNotFound, and an empty id or no
            // clan gives InvalidRequest. The pending list is fetched directly, bypassing the
            // refresh throttle, and an id not among this clan's at most 100 pending requests also
            // gives InvalidRequest.
            var outcome = new ClanOperationOutcome();
            if (Session == null)
            {
                outcome.ClanOperationResult = ClanOperationResult.LoginNotFound;
                return outcome;
            }
            if (string.IsNullOrEmpty(id) || Clan == null)
            {
                outcome.ClanOperationResult = ClanOperationResult.InvalidRequest;
                return outcome;
            }
            List<GameSocialRequestObject> pendings = await GetClanPendingRequests(Clan.Id);
            GameSocialRequestObject pending = pendings == null ? null : pendings.Find(p => p.RequestData != null && p.RequestData.Id == id);
            if (pending == null)
            {
                outcome.ClanOperationResult = ClanOperationResult.InvalidRequest;
                return outcome;
            }
            outcome.Requests.Add(pending);
            // The request is a social request ("clan_request"): it is accepted through the social
            // service, as GameSocialComponent answers a pending request, then the clan is read anew.
            return await SendClanCommand(async token =>
            {
                var answer = await SocialService.Connection.ConfirmOrRejectSocialRequest(token, SocialApi.RequestOperation.accept.ToString(), id);
                if (answer.status != http_code.OK)
                    return null;
                // A refused confirmation and a failed reload both give null, which SendClanCommand
                // turns into Failed.
                GetClanResult reloaded = await ReloadClan(token);
                return reloaded.Result == ClanOperationResult.Success ? reloaded.Clan : null;
            }, outcome, ct);
        }

        /// <summary>
        /// Raises the player's clan one level; the reply is the clan at its new level.
        /// </summary>
        async Task<ClanOperationOutcome> UpgradeClanLevel(CancellationToken ct)
        {
            // The same refusals as AcceptPendingRequest, minus the id: LoginNotFound with no
            // session, InvalidRequest with no clan. The clan returned by the update becomes Clan
            // through SendClanCommand.
            var outcome = new ClanOperationOutcome();
            if (Session == null)
            {
                outcome.ClanOperationResult = ClanOperationResult.LoginNotFound;
                return outcome;
            }
            if (Clan == null)
            {
                outcome.ClanOperationResult = ClanOperationResult.InvalidRequest;
                return outcome;
            }
            // The online platform's clan field increment: the clan's "level" one up.
            return await SendClanCommand(token => ClanService.UpdateClanDataAsync(Clan.Id, LEVEL_PROPNAME, 1, false, token), outcome, ct);
        }

        /// <summary>
        /// Runs one clan operation on the services; send gives the clan as it stands after it, or
        /// null when the service refused it. That clan becomes the player's clan and the outcome
        /// Success; a refusal gives Failed, an error its result.
        /// </summary>
        async Task<ClanOperationOutcome> SendClanCommand(Func<CancellationToken, Task<Clan>> send, ClanOperationOutcome outcome, CancellationToken ct)
        {
            try
            {
                Clan clan = await send(ct);
                if (clan == null)
                {
                    outcome.ClanOperationResult = ClanOperationResult.Failed;
                    return outcome;
                }
                // Clan is replaced only by a clan the command returned; on null or an exception,
                // the player's Clan stays as it was.
                Clan = clan;
                outcome.ClanOperationResult = ClanOperationResult.Success;
            }
            catch (Exception e)
            {
                outcome.ClanOperationResult = ResultOf(e);
            }
            return outcome;
        }

        public void DeclinePendingRequest(string id, Action<ClanOperationRequestResponse> callback)
        {
            DeclinePendingRequestTask(id, callback);
        }

        /// <summary>
        /// Declines through the base class; any failure shows the settings error and sets "Decline
        /// failed".
        /// </summary>
        async void DeclinePendingRequestTask(
            string id,
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();

            if (Session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            ClanOperationResult operationResult = await DeclinePendingRequest(id, ct);
            response.Result = operationResult;

            if (operationResult != ClanOperationResult.Success)
            {
                ShowTimedAlert("msg_guild_invitation_setting_error");
                response.Error = "Decline failed";
                callback(response);
            }
            else
            {
                callback(response);
            }
        }

        public void PromoteMember(string credential, Action<ClanOperationRequestResponse> callback)
        {
            PromoteMemberTask(credential, callback);
        }

        /// <summary>
        /// The rank change's bool becomes Success or Failed. Rank is copied in either case, so a
        /// failed change reports the rank the result was created with.
        /// </summary>
        async void PromoteMemberTask(
            string credential,
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();

            if (Session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            ChangeRankResult promoteResult = await PromoteMemberByCredentials(credential, ct);
            response.Result = promoteResult.Success ? ClanOperationResult.Success : ClanOperationResult.Failed;
            response.Rank = promoteResult.NewRank;

            if (!promoteResult.Success)
            {
                ShowTimedAlert("msg_guild_account_setting_error");
                response.Error = "Promote failed";
                callback(response);
            }
            else
            {
                callback(response);
            }
        }

        public void DemoteMember(string credential, Action<ClanOperationRequestResponse> callback)
        {
            DemoteMemberTask(credential, callback);
        }

        /// <summary>
        /// Works as promotion does, with "demote"; a failure reports the rank the result was
        /// created with.
        /// </summary>
        async void DemoteMemberTask(
            string credential,
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            var response = new ClanOperationRequestResponse();

            if (Session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            ChangeRankResult demoteResult = await DemoteMemberByCredentials(credential, ct);
            response.Result = demoteResult.Success ? ClanOperationResult.Success : ClanOperationResult.Failed;
            response.Rank = demoteResult.NewRank;

            if (!demoteResult.Success)
            {
                ShowTimedAlert("msg_guild_account_setting_error");
                response.Error = "Demote failed";
                callback(response);
            }
            else
            {
                callback(response);
            }
        }

        /// <summary>
        /// Two arguments select the async void overload, which shows the alert and calls the
        /// callback; the Task-returning one-argument overload sends the request.
        /// </summary>
        public void SendGiftToClan(string credential, Action<System.Collections.Generic.List<ClanGiftOperationRequestResponse>> callback)
        {
            SendGiftToClanAsync(credential, callback);
            return;
        }

        /// <summary>
        /// Changes the rank of the member of that credential one step (promote or demote); the
        /// reply's "rank" is the member's new rank.
        /// </summary>
        async Task<ChangeRankResult> ChangeMemberRankAsync(string credential, string operation, CancellationToken ct)
        {
            // No session, no clan or an empty credential returns the result as created, without a
            // request. The credential is escaped into the path: "a b" becomes "a%20b", giving POST
            // clan/{clan id}/members/a%20b/promote.
            var result = new ChangeRankResult();
            if (Session == null || Clan == null || string.IsNullOrEmpty(credential))
                return result;
            try
            {
                var request = new FedRequestMessage(OnlineService.GamePortal, "clan/" + Clan.Id + "/members/" + Uri.EscapeDataString(credential) + "/" + operation, Session) { Method = System.Net.Http.HttpMethod.Post };
                var response = await Session.Federation.SendAsync(Session, request, ct);
                // Any reply that didn't throw counts as a success. An exception is logged and
                // leaves the result's remaining fields as created.
                result.Success = true;
                // The reply's "rank" read as an int, 0 when it is missing or the reply has no
                // content, then cast to ClanHierarchy.
                result.NewRank = (ClanHierarchy)((int?)response.Content?["rank"] ?? 0);
            }
            catch (Exception e)
            {
                Log.Warning("Clan rank change failed: " + e.Message);
            }
            return result;
        }

        Task<ChangeRankResult> PromoteMemberByCredentials(string credential, CancellationToken ct)
        {
            return ChangeMemberRankAsync(credential, "promote", ct);
        }

        Task<ChangeRankResult> DemoteMemberByCredentials(string credential, CancellationToken ct)
        {
            return ChangeMemberRankAsync(credential, "demote", ct);
        }

        /// <summary>
        /// Sends the clan's gift to the member of that credential (null: to every member); one
        /// response, for that credential (the clan's id for all).
        /// </summary>
        async Task<List<ClanGiftOperationRequestResponse>> SendClanGiftAsync(string credential, CancellationToken ct)
        {
            // Credential names the target: a given credential is that member's, and null becomes
            // the clan's id (or stays null with no clan). The list always holds exactly one
            // response.
            var response = new ClanGiftOperationRequestResponse { Credential = credential ?? Clan?.Id };
            if (Session == null || Clan == null)
            {
                response.Result = ClanOperationResult.LoginNotFound;
                return new List<ClanGiftOperationRequestResponse> { response };
            }
            try
            {
                // POST clan/{clan id}/gifts. The "credential" field is added only for a single
                // target, so a request without it is the gift to every member.
                var request = new FedRequestMessage(OnlineService.GamePortal, "clan/" + Clan.Id + "/gifts", Session) { Method = System.Net.Http.HttpMethod.Post };
                if (credential != null)
                    request.AddField("credential", credential);
                await Session.Federation.SendAsync(Session, request, ct);
                // Any reply that didn't throw is a Success; an exception's result comes from
                // ResultOf.
                response.Result = ClanOperationResult.Success;
            }
            catch (Exception e)
            {
                response.Result = ResultOf(e);
            }
            return new List<ClanGiftOperationRequestResponse> { response };
        }

        Task<List<ClanGiftOperationRequestResponse>> SendGiftToClanAsync(string credential)
        {
            return SendClanGiftAsync(credential, CancellationToken.None);
        }

        Task<List<ClanGiftOperationRequestResponse>> SendGiftToAllClanAsync(CancellationToken ct)
        {
            return SendClanGiftAsync(null, ct);
        }

        /// <summary>
        /// The success message shows when any response's result differs from Failed, LoginNotFound
        /// included; when all of them failed, the error message shows.
        /// </summary>
        async void SendGiftToClanAsync(string credential, Action<System.Collections.Generic.List<ClanGiftOperationRequestResponse>> callback)
        {
            var responseList = await SendGiftToClanAsync(credential);

            if (responseList.Exists(x => x.Result != ClanOperationResult.Failed))
            {
                ShowTimedAlert("msg_guild_gift_sent_success");
            }
            else
            {
                ShowTimedAlert("msg_guild_invitation_error");
            }

            callback(responseList);
        }

        public void SendGiftToAllClan(Action<System.Collections.Generic.List<ClanGiftOperationRequestResponse>> callback)
        {
            SendGiftToAllClanAsync(callback);
        }

        /// <summary>
        /// A source kept from an earlier Busy run is reused, so the 60-second deadline counts from
        /// the first attempt: a retry 40 seconds later has 20 seconds left. A new source is made
        /// only when none is kept.
        /// </summary>
        async void SendGiftToAllClanAsync(
            Action<System.Collections.Generic.List<ClanGiftOperationRequestResponse>> callback)
        {
            CancellationTokenSource cancellationToken;

            if (giftCancellationSource != null)
            {
                cancellationToken = giftCancellationSource;
            }
            else
            {
                var cancelTimeout = 60;

                cancellationToken = new CancellationTokenSource();

                cancellationToken.CancelAfter(TimeSpan.FromSeconds(cancelTimeout));
            }

            var responseList = await SendGiftToAllClanAsync(cancellationToken.Token);

            // if at least one request was accepted, send success
            if (responseList.Exists(x => x.Result != ClanOperationResult.Failed))
            {
                // Busy among the results keeps the source for the next try, and a run without Busy
                // drops it. When every result failed, the kept source stays as it was.
                if (responseList.Exists(x => x.Result == ClanOperationResult.Busy))
                {
                    ShowTimedAlert("msg_guild_gift_sent_not_all_success");
                    giftCancellationSource = cancellationToken;
                }
                else
                {
                    ShowTimedAlert("msg_guild_gift_sent_success");
                    giftCancellationSource = null;
                }
            }
            else
            {
                ShowTimedAlert("msg_guild_invitation_error");
            }

            callback(responseList);
        }

        /// <summary>
        /// True while LeaveClanTask's leave and its follow-up steps run.
        /// </summary>
        private bool isLeavingClan;

        private bool disableTracking;

        /// <summary>
        /// default(DateTime) means not read yet; LastClientLoginTime fills it and CheckInAsync
        /// clears it.
        /// </summary>
        DateTime lastClientLoginTime;

        /// <summary>
        /// The server's date at the client's login: the game's server time, taken when it is read
        /// and kept until a check-in consumes it.
        /// </summary>
        DateTime LastClientLoginTime
        {
            get
            {
                // The server time's date at the first read after a clear; later reads return it
                // unchanged.
                if (lastClientLoginTime == default(DateTime))
                    lastClientLoginTime = GameApplication.Instance.ServerTime.Date;
                return lastClientLoginTime;
            }
        }

        System.Threading.CancellationTokenSource giftCancellationSource;

        public void CheckIn(Action<ClanOperationRequestResponse> callback)
        {
            CheckInAsync(callback);
        }


        /// <summary>
        /// The clan's stored count picks the reward list, and a day offset covers a server date
        /// ahead of the device's. The group's last event decides how many past check-ins are
        /// replayed, and the profile handles the check-in before the reward is claimed.
        /// </summary>
        async void CheckInAsync(
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken))
        {
            var response = new ClanOperationRequestResponse();

            if (Session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            int nextCheckIn;

            // Needs a clan, since Clan is dereferenced here; a missing "_nb_check_in" counts as 0.
            if (!Clan.CustomProperties.GetValue("_nb_check_in", out nextCheckIn))
            {
                nextCheckIn = 0;
            }

            // The rewards for the clan's next check-in number, from the balancing table.
            var rewardList = clanCheckInRewardCollection.GetCheckInReward<LevelRewardData>(nextCheckIn);

            int cheat_day_offset = 0;

            // Both values are dates at midnight, the device's local date and the server's date at
            // login, so their difference is a whole number of days: a server 3 days ahead gives
            // diff 3 and an offset of 3.
            var deviceDate = DateTime.Now.Date;
            var serverDate = LastClientLoginTime;
            // Cleared so that the next read takes the server date anew; the read further down for
            // clientLastCheckInTime does so straight away.
            lastClientLoginTime = default;
            if (serverDate > deviceDate)
            {
                var diff = (serverDate - deviceDate).TotalDays;
                var freshInstallFix = new DateTime(2022, 02, 09);
                // An offset applies when the server is a day or more ahead, or when the device
                // date is before a fixed cutoff date.
                if (diff >= 1 || deviceDate < freshInstallFix)
                {
                    cheat_day_offset = (int)System.Math.Ceiling(diff);
                }
                else
                {
                    // if the server date is ahead of the device date by less than a day and this is not a fresh install, check the player profile last login which could be newer

                    var loginProfile = PlayerProfileComponent.Instance;
                    if (loginProfile != null && loginProfile.LastLoginForCalendar != default && loginProfile.LastLoginForCalendar > deviceDate)
                    {
                        var lastLoginDateTime = loginProfile.LastLoginForCalendar;
                        var lastLoginDateTimeUTC = lastLoginDateTime.ToUniversalTime();
                        // The profile's last login, converted to UTC, stands in for the server
                        // date when it is later than the device date.
                        serverDate = lastLoginDateTimeUTC.Date;

                        diff = (serverDate - deviceDate).TotalDays;

                        if (diff >= 1 || deviceDate < freshInstallFix)
                        {
                            cheat_day_offset = (int)System.Math.Ceiling(diff);
                        }
                    }
                    else
                    {
                        response.Result = ClanOperationResult.Failed;
                        response.Error = "LastClientLoginTime < deviceDate for checkIn";
                        callback(response);
                        return;
                    }
                }
            }
            var dbService = DBService.Get();
            var groupId = Clan != null ? Clan.Id : null;
            // The last event of the clan's group, or a NoEvent default when none was recorded.
            var results = await dbService.GetLastEvent(groupId);
            var lastEvent = results.HasLastEvent ? results.LastEvent : DBService.EventEntry.GetDefault();

            int numCheckIn = 0;
            bool gcsrCompatibilityDated = false;

            // Past check-ins are replayed only when a last event exists and either the stored
            // count is 0 or that event was a check-in. A count of 3 after a check-in event gives
            // 3, and a count of 3 after a join's NoEvent gives 0. A count of 0 also passes no
            // event to the profile below.
            if (response.Result != ClanOperationResult.Failed &&
                results != null &&
                results.HasLastEvent &&
                (nextCheckIn == 0 || lastEvent.EvenType == DBService.EventEntry.ClanCheckIn))
            {
                numCheckIn = nextCheckIn;
                gcsrCompatibilityDated = (nextCheckIn == 0);
            }

            var profile = PlayerProfileComponent.Instance;

            // A 5-second budget for the first profile call; the replay calls below use ct, which
            // at its default never cancels.
            var ct2 = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            // Without a loaded player profile, no callback is made at all.
            if (profile != null)
            {
                await profile.LoadPropertiesAsync(ct);

                //registering check in reward
                profile.clientLastCheckInTime = LastClientLoginTime;

                // The result is checked only after the replay loop, so the replays run even when
                // this first call failed.
                var result = await profile.HandleClanCheckInEventichCanUpdateLastLoginTime(gcsrCompatibilityDated ? null : lastEvent, cheat_day_offset, ct2.Token);

                // Each pass handles one more check-in, with no event and a one-day offset,
                // counting down to 1: numCheckIn 3 gives two passes. The first failing pass
                // answers and stops, and no reward is claimed.
                while (numCheckIn >= 2)
                {
                    var res = await profile.HandleClanCheckInEventichCanUpdateLastLoginTime(null, 1, ct);
                    if (res == null || res.ClanOperationResult != ClanOperationResult.Success)
                    {
                        if (res == null)
                        {
                            response.Result = ClanOperationResult.Failed;
                            response.Error = "resulting error i PlayerProfile(HandleClanCheckInEventichCanUpdateLastLoginTime) is null";
                            callback(response);
                            return;
                        }
                        else
                        {
                            response.Result = res.ClanOperationResult;
                            response.Error = "resulting error is " + res.ClanOperationResult;
                            callback(response);
                            return;
                        }
                    }
                    --numCheckIn;
                }

                if (result == null)
                {
                    response.Result = ClanOperationResult.Failed;
                    response.Error = "resulting error in PlayerProfile(HandleClanCheckInEventichCanUpdateLastLoginTime) is null";
                    callback(response);
                    return;
                }
                else if (result.ClanOperationResult != ClanOperationResult.Success)
                {
                    response.Result = result.ClanOperationResult;
                    response.Error = "resulting error is " + result.ClanOperationResult;
                    callback(response);
                    return;
                }

                // A result carrying SerializeAsResult makes the callback get the plain response,
                // whose Result was never set on this path; otherwise the callback gets the
                // profile's result itself.
                if (result.SerializeAsResult != null)
                {
                    callback(response);
                }
                else
                    callback(result);
                // Claimed after the callback. By now numCheckIn is 0 or 1, the loop having counted
                // it down, so with atLeastOnce the reward list is given once.
                SendCheckInReward(profile, UtilCumulativeReward.ClanCheckInRewards(rewardList, numCheckIn, true));
            }
        }

        public void UpgradeClanLevel(Action<ClanOperationRequestResponse> callback)
        {
            UpgradeClanLevelAsync(callback);
        }

        /// <summary>
        /// UpgradeClanLevel can also return LoginNotFound or InvalidRequest. InvalidRequest and
        /// Timeout have their own messages, and the rest, LoginNotFound included, get the general
        /// one.
        /// </summary>
        async void UpgradeClanLevelAsync(
            Action<ClanOperationRequestResponse> callback,
            CancellationToken ct = default(CancellationToken)
        )
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();

            if (Session == null)
            {
                response.Result = ClanOperationResult.Failed;
                response.Error = "No Session";
                callback(response);
                return;
            }

            ClanOperationOutcome operation_result = await UpgradeClanLevel(ct);
            response.Result = operation_result.ClanOperationResult;

            if (operation_result.ClanOperationResult != ClanOperationResult.Success)
            {
                switch (operation_result.ClanOperationResult)
                {
                    case ClanOperationResult.Timeout:
                        ShowTimedAlert("msg_guild_upgrade_error_time_out");
                        break;
                    case ClanOperationResult.InvalidRequest:
                        ShowTimedAlert("msg_guild_upgrade_error_invalid");
                        break;
                    default:
                        ShowTimedAlert("msg_guild_upgrade_error");
                        break;
                }

                response.Error = "Upgrade failed";
                callback(response);

                return;
            }

            callback(response);
        }

        public event EventHandler<GuildInteractionArgs> GuildInteractionEvent;

        /// <summary>
        /// Carries a guild action, with the clan's figures that go with it, to
        /// GuildInteractionEvent's handlers.
        /// </summary>
        public class GuildInteractionArgs : EventArgs
        {
            public int BattleRating;
            public GuildAction GuildAction;
            public int GuildLevel;
            public string GuildName;
            public GuildRank rank;
            public string GuildTag;
            public int CurrentXP;

            public int GuildXpEarned;
            public int GuildXpSpent;
            public int GuildMembers;

            public bool IsPrivate;

            public string SubjectPlayer;
            public GuildRank NewRank;

            public int MinBREdited;
            public int MinLevelPlayerEdited;
        }

        /// <summary>
        /// The clan's members as this client holds them: OrderMembers sorts them, a leave takes the
        /// player out, ResetClanCache empties them.
        /// </summary>
        private List<ClanMember> m_Members = new List<ClanMember>();

        /// <summary>
        /// Returns the live list, not a copy. UpdateMemberInfo replaces the list object on each
        /// reload, so a reference kept across a reload no longer follows the cache.
        /// </summary>
        public List<ClanMember> Members
        {
            get { return m_Members; }
        }

        /// <summary>
        /// A clan member's details: the member of that place in Members.
        /// </summary>
        public class MemberDetailsResponse : UserInterfaceRequestResponse
        {
            public ClanMember Data;
        }

        /// <summary>
        /// Answers the details of the member of that place in Members.
        /// </summary>
        public void QueryMemberDetails(int memberIndex, Action<MemberDetailsResponse> callback)
        {
            // Answers synchronously; an index outside Members throws ArgumentOutOfRangeException
            // before the callback runs.
            callback(new MemberDetailsResponse { Data = Members[memberIndex] });
        }

        /// <summary>
        /// Once the player has left, the groups it was in no longer hold: each group's event log
        /// is reset to no event (so no past check-in is replayed there) and the member leaves the
        /// cached member list.
        /// </summary>
        private Task SetUserGroupsInvalid(bool invalid, ClanMember member)
        {
            // With invalid false nothing happens. Groups reads Clan, so the reset only reaches the
            // clan the player is still recorded in; the returned task is already complete.
            if (invalid)
            {
                foreach (var group in Groups)
                {
                    var entry = DBService.EventEntry.GetDefault();
                    entry.GroupId = group;
                    entry.TimeStamp = DBService.EpochTimeStamp();
                    DBService.Get().CommitEvent(entry);
                }
                m_Members.Remove(member);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Out of the clan, the player has no check-in left to claim.
        /// </summary>
        private void SetMyClaimZero()
        {
            NbCheckIn = 0;
        }

        public void ResetClanCache()
        {
            m_Members.Clear();
        }

        private void ShowTimedAlert(string locId, params object[] paramss)
        {
        }

        /// <summary>
        /// The steps after the awaited GetClan run only once it completes, in this order: check-in
        /// count, member list, clan host, notifications.
        /// </summary>
        private async void GameClanComponent_ClanReloaded(Ixtarex.Engine.ClanComponent sender, Ixtarex.OnlinePlatform.Clan clan)
        {
            // No clan?
            if ((await GetClan("null")).IsValid() && clan.IsValid() && Session != null)
            {
                if (InvitationDataList != null)
                {
                    // The invitation record uses the clan's id as its own id, and the player's id
                    // as both sender and receiver.
                    InvitationDataList.Add(new InvitationData(clan.Id, clan.Id, PlayerProfileComponent.Instance.UserID, PlayerProfileComponent.Instance.UserID));
                }
            }

            RefreshCheckInOnClanReload(sender, clan);

            UpdateMemberInfo(sender, clan);
            UpdateClanInfo(sender, clan);
            UpdatePendingRequest(sender, clan);
        }

        /// <summary>
        /// Sends a "clan_kicked" social request whose text is the player's name followed by the
        /// level in parentheses, e.g. "Name (12)", with the player's own user id as the last
        /// argument.
        /// </summary>
        private void GameClanComponent_ClanKickedMeYouBastard(Ixtarex.Engine.ClanComponent sender, Ixtarex.OnlinePlatform.Clan clan)
        {
            GameSocialComponent comp;
            if (GameSocialComponent.GetSocialComponent(out comp, Session))
            {
                comp.SendSocialRequest(
                    "clan_kicked",
                    PlayerProfileComponent.Instance.SocialPlayerName + " (" + PlayerProfileComponent.Instance.Level + ")",
                    null,
                    PlayerProfileComponent.Instance.UserID
                );
            }
        }

        private void GameClanComponent_ClanJoinRequestAccepted(Ixtarex.Engine.ClanComponent sender, Ixtarex.OnlinePlatform.Clan clan)
        {
            // Stored through the setter, which passes a non-null clan on to the profile.
            NotifyClanJoinRequestAccepted = clan;
        }

        private void GameClanComponent_ClanJoinRequestDeclined(Ixtarex.Engine.ClanComponent sender, Ixtarex.OnlinePlatform.Clan clan)
        {
            NotifyClanJoinRequestDeclined = clan;
        }

        /// <summary>
        /// The profile is told with Clan as it currently stands, not with a clan taken from the
        /// event.
        /// </summary>
        private void GameClanComponent_ClanJoinRequestReceived(object sender, EventArgs e)
        {
            PlayerProfileComponent.Instance.NotifyClanJoinRequest(Clan);
        }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.SET_DIRTY)]
        [Ixtarex.Templates.TemplateIgnore(true)]
        protected Clan NotifyClanJoinRequestAccepted
        {
            set
            {
                _notifyClanJoinRequestAccepted = value;
                // A non-null value needs a loaded player profile. Null only
                // clears the stored clan.
                if (value != null)
                {
                    var profile = PlayerProfileComponent.Instance;
                    profile.NotifyClanJoinAccepted(value);
                }
            }
        }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.SET_DIRTY)]
        [Ixtarex.Templates.TemplateIgnore(true)]
        protected Clan NotifyClanJoinRequestDeclined
        {
            set
            {
                _notifyClanJoinRequestDeclined = value;
                // As for the accepted notice, a non-null clan goes to the profile, which has to be
                // loaded.
                if (value != null)
                {
                    var profile = PlayerProfileComponent.Instance;
                    profile.NotifyClanJoinDeclined(value);
                }
            }
        }

        Clan _notifyClanJoinRequestAccepted;
        Clan _notifyClanJoinRequestDeclined;

        public event EventHandler SendGiftEvent;
        public event EventHandler CheckInEvent;

        #region Balancing

        /// <summary>
        /// Names of the balancing tables that LoadBalancing looks up among the loaded game data; a
        /// name with no loaded table leaves that collection empty.
        /// </summary>
        private const string DatabasePath = "Design/Clan.xlsx";
        private const string GeneralInfoTableName = "ClanGeneralInfo";
        private const string ClanRightsTableName = "ClanMembersRight";
        private const string ClanEditableAmountInfoTableName = "ClanEditableAmount";
        private const string ClanLocationsTableName = "ClanLocation";
        private const string ClanEmblemsTableName = "ClanEmblems";
        private const string ClanEditParamTableName = "ClanEditableParameters";
        private const string ClanUpgradeLimitTableName = "ClanLimitUpgradePrice";
        private const string ClanEnergyConverterTableName = "EnergyGuildBankMoneyConverter";
        private const string ClanStatsBonusTableName = "GuildStats";
        private const string ClanCheckInRewardTableName = "ClanCheckInReward";

        /// <summary>
        /// Filled by LoadBalancing: clanSpecsData is the first ClanGeneralInfo row, and the others
        /// hold the rows of their tables.
        /// </summary>
        private ClanSpecsData clanSpecsData;
        private ClanLocationDataCollection locations;
        private ClanHierarchySpecsCollection hierarchySpecs;
        private ClanUpgradeLimitDataCollection clanUpgradeLimitDataCollection;
        private ClanEditAmountsDataCollection clanEditAmountDataCollection;
        private ClanEnergyConverterDataCollection clanEnergyConverterDataCollection;
        private List<string> emblems;
        private Dictionary<string, bool> editableParameters;

        private ClanSpecsDataCollection clanSpecsDataCollection;

        /// <summary>
        /// The clan rules rows (ClanGeneralInfo), empty before the game data is loaded.
        /// </summary>
        public List<ClanSpecsData> ClanSpecsDataList
        {
            // Before loading, each read gives a new empty list, so adding to it changes nothing;
            // after loading it is the collection's own list.
            get { return clanSpecsDataCollection != null ? clanSpecsDataCollection.Elements : new List<ClanSpecsData>(); }
        }

        /// <summary>
        /// The clan rules: the first ClanGeneralInfo row; null before the game data is loaded.
        /// </summary>
        public ClanSpecsData ClanSpecsData
        {
            get { return clanSpecsData; }
        }

        /// <summary>
        /// Reads the clan's balancing tables from the loaded game data. A table the data does not
        /// hold leaves its rows empty.
        /// </summary>
        private void LoadBalancing()
        {
            // Each collection is made anew before filling, so a second call replaces the data
            // instead of adding to it. clanSpecsData is taken after the creation costs are filled,
            // so it carries its cost.
            Database.Table table;

            clanSpecsDataCollection = new ClanSpecsDataCollection();
            if ((table = Database.FindLoadedTable(GeneralInfoTableName)) != null)
                clanSpecsDataCollection.FillDataWithTable(table);
            foreach (var specs in clanSpecsDataCollection.Elements)
            {
                // The creation cost is the first row (Id, Amount) of the cost table the specs name.
                var costTable = string.IsNullOrEmpty(specs.CreationCostTable) ? null : Database.FindLoadedTable(specs.CreationCostTable);
                // With no table named, or a cost table without rows, CreationCost stays as the row
                // loaded it.
                if (costTable != null && costTable.RowCount > 0)
                    specs.CreationCost = new Database.Entry(costTable.Fields, costTable.Rows[0]).As<CurrencyCost>();
            }
            clanSpecsData = clanSpecsDataCollection.Elements.FirstOrDefault();

            hierarchySpecs = new ClanHierarchySpecsCollection();
            if ((table = Database.FindLoadedTable(ClanRightsTableName)) != null)
                hierarchySpecs.FillDataWithTable(table);

            clanEditAmountDataCollection = new ClanEditAmountsDataCollection();
            if ((table = Database.FindLoadedTable(ClanEditableAmountInfoTableName)) != null)
                clanEditAmountDataCollection.FillDataWithTable(table);

            locations = new ClanLocationDataCollection();
            if ((table = Database.FindLoadedTable(ClanLocationsTableName)) != null)
                locations.FillDataWithTable(table);

            clanUpgradeLimitDataCollection = new ClanUpgradeLimitDataCollection();
            if ((table = Database.FindLoadedTable(ClanUpgradeLimitTableName)) != null)
                clanUpgradeLimitDataCollection.FillDataWithTable(table);

            clanCheckInRewardCollection = new ClanCheckInRewardCollection();
            if ((table = Database.FindLoadedTable(ClanCheckInRewardTableName)) != null)
                clanCheckInRewardCollection.FillDataWithTable(table);

            clanEnergyConverterDataCollection = new ClanEnergyConverterDataCollection();
            if ((table = Database.FindLoadedTable(ClanEnergyConverterTableName)) != null)
                clanEnergyConverterDataCollection.FillDataWithTable(table);

            clanStatsBonusDataList = new List<ClanStatsBonusData>();
            if ((table = Database.FindLoadedTable(ClanStatsBonusTableName)) != null)
            {
                // Rows that don't convert are skipped. A row naming stats tables A and B gets two
                // stat lists, in that order; a name with no loaded table still adds an empty list,
                // keeping the lists in step with the ids.
                for (int i = 0; i < table.RowCount; ++i)
                {
                    var row = new Database.Entry(table.Fields, table.Rows[i]).As<ClanStatsBonusData>();
                    if (row == null)
                        continue;
                    // Each id of the row names a table of stat values (Type, Flat, Percent) that the row's stat list sums.
                    foreach (string statsListId in row.StatsListId)
                    {
                        var statValues = new StatValueCollection();
                        Database.Table statsTable = Database.FindLoadedTable(statsListId);
                        if (statsTable != null)
                            statValues.FillDataWithTable(statsTable);
                        row.AddStatList(statValues.Elements);
                    }
                    clanStatsBonusDataList.Add(row);
                }
            }
        }

        #endregion

        /// <summary>
        /// Completed with the clan component once one is created; a new task waits again after it is destroyed.
        /// </summary>
        private static TaskCompletionSource<GameClanComponent> instanceSource = new TaskCompletionSource<GameClanComponent>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// The clan component, awaited: done once it exists.
        /// </summary>
        public static Task<GameClanComponent> instance
        {
            // The task completes in OnCreate, and RunContinuationsAsynchronously keeps its
            // continuations from running inside OnCreate. After OnDestroy, a new pending task is
            // handed out.
            get { return instanceSource.Task; }
        }

        protected override void OnCreate()
        {
            // Base setup runs first, then the balancing tables, so the reload handlers subscribed
            // next already find the tables. TrySetResult fails when another component completed
            // the task and hasn't been destroyed; only the component that completed it registers
            // its clan bonus.
            base.OnCreate();
            LoadBalancing();
            ClanReloaded += GameClanComponent_ClanReloaded;
            ClanJoinRequestAccepted += GameClanComponent_ClanJoinRequestAccepted;
            ClanJoinRequestDeclined += GameClanComponent_ClanJoinRequestDeclined;
            ClanJoinRequestReceived += GameClanComponent_ClanJoinRequestReceived;
            if (instanceSource.TrySetResult(this))
                GameDatabase.Instance?.RegisterClanBonus(this);
        }

        protected override void OnDestroy()
        {
            // Only the component that completed the task resets it, so destroying any other leaves
            // the published instance alone. Awaiters of the old task keep the destroyed component.
            if (instanceSource.Task.IsCompleted && instanceSource.Task.Result == this)
                instanceSource = new TaskCompletionSource<GameClanComponent>(TaskCreationOptions.RunContinuationsAsynchronously);
            base.OnDestroy();
        }

        /// <summary>
        /// The clan component of that session among the running world's components.
        /// </summary>
        public static bool GetClanComponent(out GameClanComponent comp, Session session)
        {
            // Null when there is no application or world; otherwise the first component whose
            // Session equals the given one.
            comp = GameApplication.Instance?.World?.Components.OfType<GameClanComponent>().FirstOrDefault(c => c.Session == session);
            return comp != null;
        }

        [DebugAttribute("Guild")]
        public static void CreateGuildDebug()
        {
            // The callback ignores the result.
            Action<ClanOperationRequestResponse> callback = (result) =>
            {
            };

            GameClanComponent comp;
            if (GameClanComponent.GetClanComponent(out comp, GameApplication.Instance.World.Authentication.Session))
            {
                // The name takes the first 8 hex digits of a new GUID, e.g. "name_3f2a9c1d".
                ClanCreationData data = new ClanCreationData(
                    "name_" + System.Guid.NewGuid().ToString().Split('-')[0].Substring(0, 8),
                    "category",
                    "description",
                    1,
                    null,
                    5,
                    recommendationScore: 0,
                    recommendationFilter: "",
                    matchmakingScore: 0
                );

                comp.CreateClan(data, callback);
            }
        }

        [DebugAttribute("Guild")]
        public static void SearchAvailableGuildDebug()
        {
            // Logs the result and, on success, each found clan's id and name, as one multi-line
            // message.
            Action<ClanOperationRequestResponse> callback = (result) =>
            {
                List<string> loggingString = new List<string>();
                loggingString.Add("[SearchAvailableGuildDebug]");
                loggingString.Add("Result: " + result.Result + ", Error: " + result.Error);

                if (result.Result == ClanOperationResult.Success)
                {
                    loggingString.Add("--Output--");
                    foreach (var i in result.Clans)
                    {
                        loggingString.Add("ID: " + i.Id + " -Name: " + i.Name);
                    }
                }

                string result_message = string.Join("\n", loggingString);
                Ixtarex.Log.Info(result_message);
            };

            GameClanComponent comp;
            if (GameClanComponent.GetClanComponent(out comp, GameApplication.Instance.World.Authentication.Session))
            {
                // An empty filter, not a null one, goes through the filter path without any key,
                // so the search runs with ClanSearchData's defaults.
                Dictionary<string, object> dict = new Dictionary<string, object>();
                comp.SearchClan(dict, callback);
            }
        }

        [DebugAttribute("Guild")]
        public static void JoinAvailbleGuildDebug()
        {
            Action<ClanOperationRequestResponse> callback = (result) =>
            {
            };

            GameClanComponent comp;
            if (GameClanComponent.GetClanComponent(out comp, GameApplication.Instance.World.Authentication.Session))
            {
                // Joins a fixed clan id, as given.
                comp.JoinClan("clan:2801:2", callback);
            }
        }

        [DebugAttribute("Guild")]
        public static void SendGiftDebug()
        {
            // Logs one line per response, as index:result(error).
            Action<System.Collections.Generic.List<ClanGiftOperationRequestResponse>> callback = (result) =>
            {
                List<string> loggingString = new List<string>();
                loggingString.Add("[SendGiftDebug]");
                for (int i = 0; i < result.Count; ++i)
                {
                    loggingString.Add(i + ":" + result[i].Result + "(" + result[i].Error + ")");
                }

                string result_message = string.Join("\n", loggingString);
                Ixtarex.Log.Info(result_message);
            };

            GameClanComponent comp;
            if (GameClanComponent.GetClanComponent(out comp, GameApplication.Instance.World.Authentication.Session))
            {
                // A null credential sends the gift to every member, reported as one response.
                comp.SendGiftToClan(null, callback);
            }
        }

        [DebugAttribute("Guild")]
        public static void LeaveGuildDebug()
        {
            Action<ClanOperationRequestResponse> callback = (result) =>
            {
            };

            GameClanComponent comp;
            if (GameClanComponent.GetClanComponent(out comp, GameApplication.Instance.World.Authentication.Session))
            {
                comp.LeaveClan(callback);
            }
        }

        [DebugAttribute("Guild")]
        public static void ClaimCheckInGuildDebug()
        {
            Action<ClanOperationRequestResponse> callback = (result) =>
            {
                List<string> loggingString = new List<string>();
                loggingString.Add("[ClaimCheckInGuildDebug]");
                loggingString.Add("Result: " + result.Result + ", Error: " + result.Error);
                string result_message = string.Join("\n", loggingString);
                Ixtarex.Log.Info(result_message);
            };

            GameClanComponent comp;
            if (GameClanComponent.GetClanComponent(out comp, GameApplication.Instance.World.Authentication.Session))
            {
                comp.CheckIn(callback);
            }
        }

        public static Dictionary<string, object> FakeGuildCheckIn_Values
        {
            get
            {
                // Choices for FakeGuildCheckIn's debug parameter, named by the string in its
                // DebugMethodParam: "Reset" is 0 and each "Add n" is n.
                return new Dictionary<string, object>
                {
                    {"Reset", 0},
                    {"Add 1", 1},
                    {"Add 2", 2},
                    {"Add 3", 3},
                    {"Add 4", 4},
                    {"Add 5", 5},
                    {"Add 6", 6},
                    {"Add 7", 7},
                };
            }
        }

        [DebugAttribute("Guild")]
        public static void FakeGuildCheckIn([DebugMethodParam("FakeGuildCheckIn_Values")] int value)
        {
            Ixtarex.Log.Info("debug.fakeguildcheckin : " + value);
            // Stores the count as text under "count" in a GameAsset at "debug.fakeguildcheckin" in
            // the profile, then reads it back and logs it: 3 is stored and logged as "3".
            PlayerProfileComponent.Instance.Set(
                "debug.fakeguildcheckin", new GameAsset().SetValue("count", value)
            );

            var session = GameApplication.Instance.World.Authentication.Session;
            var player = PlayerProfileComponent.Instance;
            var asset = player.Get<GameAsset>("debug.fakeguildcheckin");

            string count;
            if (!asset.TryGetValue("count", out count))
            {
                Ixtarex.Log.Debug("Error:debug.fakeguildcheckin not found");
            }
            else
            {
                Ixtarex.Log.Debug("PlayerId=" + player.UserID + ", count=" + count);
            }
        }


        /// <summary>
        /// The clan of that session's player: the clan of the world's GameClanComponent of that
        /// session; null when there is none (what Session.Clan gave in a static debug verb).
        /// </summary>
        static Clan SessionClan(Session session)
        {
            GameClanComponent comp;
            // The static debug verbs have no instance, so the clan is read through the session's
            // component.
            return GetClanComponent(out comp, session) ? comp.Clan : null;
        }

        [DebugAttribute("Guild")]
        public static void AddGuildBankMoneyDebug([DebugMethodParam("Clan_Currency_Values")] int value)
        {
            Action<ClanOperationRequestResponse> callback = (result) =>
            {
                List<string> loggingString = new List<string>();
                loggingString.Add("[AddGuildBankMoneyDebug]");
                loggingString.Add("Result: " + result.Result + ", Error: " + result.Error);
                string result_message = string.Join("\n", loggingString);
                Ixtarex.Log.Info(result_message);
            };

            Clan gclan = SessionClan(GameApplication.Instance.World.Authentication.Session);

            GameClanComponent comp;
            // Runs only with a component, a clan, a ranked membership of the player in that clan
            // and a loaded profile; otherwise nothing happens and the callback is never called.
            if (GameClanComponent.GetClanComponent(out comp, GameApplication.Instance.World.Authentication.Session) && gclan != null && comp.HasFriendGroupRank(gclan))
            {
                PlayerProfileComponent profile = PlayerProfileComponent.Instance;

                if (profile != null)
                {
                    // Capped by the balancing's bank value: choosing 1000 with a cap of 500 adds
                    // 500. The label's currency name plays no part, since every choice adds bank
                    // money.
                    int amount = System.Math.Min(value, comp.ClanSpecsData.GuildBankMonetValue);

                    comp.ModifyGuildBankMoney(amount, callback);
                }
            }
        }

        [DebugAttribute("Guild")]
        public static void ResetGiftDateDebug()
        {
        }

        [DebugAttribute("Guild")]
        public static void ResetGuildLeaderboardUpdate()
        {
            // The six deletions are started but not awaited, so the timestamps below are cleared
            // before they finish, and any failure of theirs goes unobserved.
            _ = PlayerProfileComponent.Instance.DeleteByPathAsync("_last_hourly_xp_leaderboard_update");
            _ = PlayerProfileComponent.Instance.DeleteByPathAsync("_last_hourly_battlerating_leaderboard_update");
            _ = PlayerProfileComponent.Instance.DeleteByPathAsync("_last_daily_dungeon_leaderboard_update");
            _ = PlayerProfileComponent.Instance.DeleteByPathAsync("_last_daily_moba_leaderboard_update");
            _ = PlayerProfileComponent.Instance.DeleteByPathAsync("_last_weekly_moba_leaderboard_update");
            _ = PlayerProfileComponent.Instance.DeleteByPathAsync("_last_weekly_quest_leaderboard_update");

            GetGuildXPVarInfo().ResetLastUpdateTimestamps();
        }


        /// <summary>
        /// Names of clan and member custom properties: "score" and "level" without an underscore,
        /// the game's own ones with a leading one. LEVEL_PROPNAME is the key that GetPrevSession,
        /// UpgradeClanLevel and the form CreateClan's "level" share.
        /// </summary>
        public const string SCORE_PROPNAME = "score";
        public const string LEVEL_PROPNAME = "level";

        public const string LOCATION_PROPNAME = "location";
        public const string ALIAS_PROPNAME = "alias";
        public const string NAME_PROPNAME = "name";
        public const string ID_PROPNAME = "id";
        public const string LAST_LOGIN = "_last_login";
        public const string MEMBER_SIZE_PROPNAME = "member_size";
        public const string TROPHIES_REQUIREMENT_PROPNAME = "trophies_requirement";

        /// <summary>
        /// "_level" is a different key from LEVEL_PROPNAME's "level"; the clan level code here
        /// reads the latter.
        /// </summary>
        public const string CLAN_LEVEL_PROPNAME = "_level";
        public const string GUILDBANK_MONEY_PROPNAME = "_guildbank_money";
        public const string KICKED_MEMBERS = "_kicked_members";
        public const string LEAGUE_PROPNAME = "_league_id";
        public const string RANK_PROPNAME = "rank";

        #region dev_key

        private const string dev_key = "_dev";
        private const string category_key = "Clan";

        #region PVP/TD

        public const string MOBA_SCORE_PROPNAME = "_mobaScore";
        public const string MOBA_RANK_PROPNAME = "_mobaRank";

        public const string ARENA_SCORE_PROPNAME = "_arenaScore";
        public const string ARENA_RANK_PROPNAME = "_arenaRank";

        public const string GUILDWAR_SCORE_PROPNAME = "_guildwarScore";
        public const string GUILDWAR_RANK_PROPNAME = "_guildwarRank";
        public const string GUILDWAR_READY_PROPNAME = "_guildwarRdy";

        public const string GUILDWAR_DEF_BR_PROPNAME = "_guildwarDefBR";

        public const string CURRENT_SEASON_PROPNAME = "_current_season_id";
        /// <summary>
        /// The key GetClanBattleRating reads.
        /// </summary>
        public const string BATTLE_RATING_PROPNAME = "_battle_rating";
        public const string LAST_BR_UPDATE_PROPNAME = "_last_br_update";
        public const string AVATAR_PROPNAME = "_avatar";
        public const string CONTRIBUTION_PROPNAME = "_contribution";
        public const string MIN_BATTLE_RATING_PROPNAME = "_min_battle_rating";
        public const string MIN_LEVEL_PROPNAME = "_min_level";
        public const string MESSAGE_OF_THE_DAY_PROPNAME = "_message_of_the_day";
        public const string GUILDWAR_PROPNAME = "_guildwar";
        public const string LD_GUILDWAR_LAST_MATCHES = "_lastMatches";
        public const string LD_GUILDWAR_END_MATCH = "_endMatch";
        public const string LD_GUILDWAR_NB_MATCH = "_nbMatch";
        public const string LD_GUILDWAR_GHOST = "_ghost";
        public const string LD_GUILDWAR_VERSION = "_ver";
        public const string LD_GUILDWAR_DEV_VERSION = "_dev_version";

        #endregion

        #endregion

        private void UpdateMemberInfo(Ixtarex.Engine.ClanComponent sender, Ixtarex.OnlinePlatform.Clan clan)
        {
            // The cached members are the (re)loaded clan's, in the chosen order; none without a clan.
            m_Members = clan != null ? new List<ClanMember>(clan.Members) : new List<ClanMember>();
            if (clan != null)
                OrderMembers(clan);
        }

        /// <summary>
        /// Runs its load at most once until the flag is reset. The flag is set before the first
        /// await, so a second call during the load skips straight to the callback, which runs at
        /// the end on every path.
        /// </summary>
        public async void UpdateClanMembersInfo(Action callback)
        {
            if (!sqliteClanMembersLoaded)
            {
                sqliteClanMembersLoaded = true;
                {
                    string clanId = null;
                    var session = Session;
                    if (session != null)
                    {
                        var clan = Clan;
                        clanId = clan != null ? clan.Id : null;
                    }

                    // The member-state store is on only when this flag reads "True" in any case:
                    // "TRUE" enables it, while "yes", an empty value or a missing flag (read as
                    // "False") disable it. An error while reading leaves it enabled.
                    const string FeatureFlagKey = "MemberStateDB_FeatureFlag";

                    var disable_DB_Feature = false;

                    var fedConsumer = this;
                    if (fedConsumer != null)
                    {
                        var commandProvider = fedConsumer.CommandProvider;
                        if (commandProvider != null)
                        {
                            try
                            {
                                var memberStateDB_value_str = await commandProvider.GetFeatureFlag(FeatureFlagKey, false, CancellationToken.None);
                                var memberStateDB_value_bool = false;
                                if (string.IsNullOrEmpty(memberStateDB_value_str))
                                {
                                    // do nothing
                                }
                                else if (memberStateDB_value_str.Equals("False", StringComparison.OrdinalIgnoreCase))
                                {
                                }
                                else if (memberStateDB_value_str.Equals("True", StringComparison.OrdinalIgnoreCase))
                                {
                                    memberStateDB_value_bool = true;
                                }
                                else
                                {
                                }

                                disable_DB_Feature = !memberStateDB_value_bool;
                            }
                            catch (Exception ex)
                            {
                                Log.Debug(" --- memberStateDB_value error" + ex);
                            }
                        }
                    }

                    if (!disable_DB_Feature && !System.String.IsNullOrEmpty(clanId))
                    {
                        var eventEntry = new DBService.EventEntry();
                        eventEntry.GroupId = Clan != null ? Clan.Id : null;
                        eventEntry.EvenType = DBService.EventEntry.NoEvent;
                        eventEntry.TimeStamp = DBService.EpochTimeStamp();
                        eventEntry.Data = 0;
                        // loadData records the player's own state as online, with this entry's
                        // time stamp, then exposes the clan's states.
                        ClanMemberInfo.loadData(clanId, eventEntry);
                        if (ClanMemberInfo.GuildMemberStates != null && ClanMemberInfo.GuildMemberStates.Count > 0)
                        {
                            var dateRecordReceived = DateTime.Now;
                            var props = ClanMemberInfo.toCustomProperties(ClanMemberInfo.GuildMemberStates);
                            foreach (var i in Members)
                            {
                                if (i != null)
                                {
                                    CustomProperties props_i;
                                    // States are matched to members by federated username, and
                                    // each key overwrites or adds a custom property.
                                    if (props.TryGetValue(i.FedId.Username, out props_i) && props_i != null)
                                    {
                                        foreach (var annotation in props_i)
                                        {
                                            if (i.CustomProperties.ContainsKey(annotation.Key))
                                            {
                                                i.CustomProperties.SetValue(annotation.Key, annotation.Value);
                                            }
                                            else
                                            {
                                                i.CustomProperties.Add(annotation.Key, annotation.Value);
                                            }

                                            var keyLastLogin = "_last_login";

                                            if (annotation.Key.Equals(keyLastLogin))
                                            {
                                                long lastLogin;
                                                // The state values were turned into invariant text,
                                                // so a numeric _last_login parses back.
                                                // "_last_login_received" then holds, as text, the
                                                // ticks of the receipt time plus that value taken as
                                                // ticks.
                                                if (long.TryParse(annotation.Value as string, out lastLogin))
                                                {
                                                    i.CustomProperties.SetValue(keyLastLogin + "_received", dateRecordReceived.AddTicks(lastLogin).Ticks.ToString());
                                                    if (i.Profile != null && i.Profile.ClanCommunityData != null)
                                                    {
                                                        i.Profile.ClanCommunityData.LastCommunityLogin = lastLogin;
                                                        i.Profile.ClanCommunityData.LastCommunityLoginReceived = dateRecordReceived;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        {
                                            // A member with no stored state loses its profile.
                                            // loadData stores only the loading player's state, so
                                            // the other members end up without one here.
                                            i.Profile = null;
                                        }
                                    }
                                }
                                else
                                {
                                    Log.Debug(" --- clan member is null");
                                }
                            }
                        }
                    }
                    else
                    {
                        // the clan was not initialised yet (in case of no clan this is not an error state) reset the flag to try again because we dont have the data
                        Log.Debug(" --- The clan was part from the initial context create new flag - disable_DB_Feature=" + disable_DB_Feature + " clanId=" + clanId);
                        // Both steps clear the flag, so the next call tries the load again,
                        // whether the clan id was missing or the feature was off.
                        if (string.IsNullOrEmpty(clanId))
                        {
                            sqliteClanMembersLoaded = false;
                        }
                        {
                            sqliteClanMembersLoaded = false;
                        }
                    }
                }
            }

            callback();
        }

        private void SortMembers(Ixtarex.Engine.ClanComponent sender, Ixtarex.OnlinePlatform.Clan clan)
        {
            // Order all members
            OrderMembers(clan);
        }

        private void UpdateClanInfo(Ixtarex.Engine.ClanComponent sender, Ixtarex.OnlinePlatform.Clan clan)
        {
            // Only the scheme and host of the gateway's service path are kept, dropping port and
            // path; a relative path makes new Uri throw UriFormatException. Nothing is set without
            // a path or without a clan.
            var client = string.IsNullOrEmpty(ClanGatewaySettings.Full.ServicePath) ? null : new Uri(ClanGatewaySettings.Full.ServicePath);

            if (client != null && clan != null)
                clan.CustomProperties.SetValue("_db_host", client.Scheme + "://" + client.Host);
        }

        private void UpdatePendingRequest(Ixtarex.Engine.ClanComponent sender, Ixtarex.OnlinePlatform.Clan clan)
        {
            {
                // NotificationList is replayed in full on every reload and isn't cleared. The
                // accept and deny maps are turned into notifications with localized text and then
                // emptied, so each of those is raised once.
                for (var i = 0; i < NotificationList.Count; i++)
                {
                    var item = NotificationList[i];
                    ProcessNotification(item);
                }

                foreach (var pair in AcceptInvitations)
                {
                    ProcessNotification(new Notification(pair.Key, new ExtraSocialData(World.Localization.Get(pair.Value))));
                }

                AcceptInvitations.Clear();

                foreach (var pair in DenyInvitations)
                {
                    ProcessNotification(new Notification(pair.Key, new ExtraSocialData(World.Localization.Get(pair.Value))));
                }

                DenyInvitations.Clear();
            }
        }

        private bool sqliteClanMembersLoaded;

        [Ixtarex.Engine.RemoteAttribute(Ixtarex.Engine.RemoteAttribute.Permission.FED, Ixtarex.Engine.RemoteAttribute.Permission.OWNER, true, false)]
        private void SendAlertToClient(Ixtarex.OnlinePlatform.ClanWallPost wall)
        {
            // A ModifyCheckIn post opens a check-in (count 1) before the post is passed on to
            // ClanWallPostUpdate listeners.
            if (wall.ExtraFields != null && wall.ExtraFields.Type == ClanNotificationType.ModifyCheckIn)
            {
                NbCheckIn = 1;
            }

            if (ClanWallPostUpdate != null)
                ClanWallPostUpdate(this, wall);
        }

        public event Ixtarex.Engine.ClanComponent.ClanEventHandler<Ixtarex.OnlinePlatform.ClanWallPost> ClanWallPostUpdate;

        protected void GameClanComponent_ClanWallPostReceived(Ixtarex.Engine.ClanComponent sender, Ixtarex.OnlinePlatform.ClanWallPost wall)
        {

        }

        /// <summary>
        /// Send chat notification for the whole clan.
        /// </summary>
        protected void SendChatNotificationServer(
            Ixtarex.Engine.ClanOperationResult result,
            string message,
            ClanMember sender = null,
            string[] formatArgs = null,
            string redirection = null,
            string[] redirectionArgs = null
        )
        {

        }

        public enum ClanChatMemberEvent
        {
            guild_joined,
            guild_kicked_chat,
            guild_left,
        }

        /// <summary>
        /// Composes one chat line for a join, kick or leave and sends it with the clan name as
        /// title; nothing is sent without a clan chat component. Having no await, it runs
        /// synchronously.
        /// </summary>
        public async Task ReportClanMemberEvent(
            ClanChatMemberEvent member_event,
            string clan_name,
            string affected_id,
            string affected_name,
            string source_name,
            string rep_hero_id)
        {
            string text = null;
            string title = null;

            switch (member_event)
            {
                case ClanChatMemberEvent.guild_joined:
                    {
                        var awakenedText = "";
                        var level = rep_hero_id;
                        // Clan is read without a null check, so the event needs a current clan.
                        var custom_prop = this.Clan.CustomProperties;
                        string awakened;
                        if (custom_prop.GetValue("_awakened", out awakened))
                        {
                            // rep_hero_id is read as a level, and being above 10 by 1 to 3 picks
                            // the awakened text: "12" gives RES_CHAT_AWAKENED_2. Other values look
                            // up an empty id, and non-numeric text throws FormatException, but
                            // only when the clan has "_awakened".
                            var amount = int.Parse(level) - 10;
                            var awakened_text = "";
                            switch (amount)
                            {
                                case 1:
                                    awakened_text = "RES_CHAT_AWAKENED_1";
                                    break;
                                case 2:
                                    awakened_text = "RES_CHAT_AWAKENED_2";
                                    break;
                                case 3:
                                    awakened_text = "RES_CHAT_AWAKENED_3";
                                    break;
                            }
                            awakenedText = "(" + World.Localization.Get(awakened_text) + ")";
                            // When the lookup gives exactly "(%RES_CHAT_AWAKENED_1%)", the suffix
                            // is dropped.
                            if (awakenedText.Equals("(%RES_CHAT_AWAKENED_1%)"))
                                awakenedText = "";
                        }
                        // The joined line carries its tag as literal text in angle brackets, while
                        // the kick and leave lines localize theirs.
                        text = source_name + " " + "<RES_GUILD_CHAT_MEMBER_JOINED> " + awakenedText;
                        title = clan_name;
                        break;
                    }
                case ClanChatMemberEvent.guild_kicked_chat:
                    {
                        // No space is added between the localized kick text and the affected name.
                        text = source_name + " " + World.Localization.Get("RES_GUILD_CHAT_MEMBER_KICKED") + affected_name;
                        title = clan_name;
                        break;
                    }
                case ClanChatMemberEvent.guild_left:
                    {
                        var awakenedText = "";
                        var level = rep_hero_id;
                        var custom_prop = this.Clan.CustomProperties;
                        string awakened;
                        if (custom_prop.GetValue("_awakened", out awakened))
                        {
                            var amount = int.Parse(level) - 10;
                            var awakened_text = "";
                            switch (amount)
                            {
                                case 1:
                                    awakened_text = "RES_CHAT_AWAKENED_1";
                                    break;
                                case 2:
                                    awakened_text = "RES_CHAT_AWAKENED_2";
                                    break;
                                case 3:
                                    awakened_text = "RES_CHAT_AWAKENED_3";
                                    break;
                            }
                            awakenedText = "(" + World.Localization.Get(awakened_text) + ")";
                            if (awakenedText.Equals("(%RES_CHAT_AWAKENED_1%)"))
                                awakenedText = "";
                        }

                        text = source_name + " " + World.Localization.Get("RES_GUILD_CHAT_MEMBER_LEFT") + " " + awakenedText;
                        title = clan_name;
                        break;
                    }
            }

            // Sent to the clan's chat room through the game's clan chat, the title with it.
            GameClanChatComponent chat = World.Components.OfType<GameClanChatComponent>().FirstOrDefault();
            if (chat != null && text != null)
            {
                var customParams = new Ixtarex.OnlinePlatform.CustomProperties();
                customParams.SetValue("title", title);
                chat.OnSendMessage(text, customParams);
            }
        }

        public event EventHandler<JoinClanEventData> JoinClanEvent;
        /// <summary>
        /// Write-only properties: listeners can't read the clan or the profile back from the
        /// object.
        /// </summary>
        public class JoinClanEventData
        {
            Clan clan;
            public Clan Clan { set { clan = value; } }
            PlayerProfileComponent profile;
            public PlayerProfileComponent Profile { set { profile = value; } }
            public JoinClanEventData(Clan clan, PlayerProfileComponent profile)
            {
                Clan = clan;
                Profile = profile;
            }
        }

        /// <summary>
        /// Sorts the cached member list in place with the given comparison; List.Sort isn't stable,
        /// so equal members may change places.
        /// </summary>
        void OrderMembers(Clan clan, Func<ClanMember, ClanMember, int> filter)
        {
            m_Members.Sort(new Comparison<ClanMember>(filter));
        }

        /// <summary>
        /// get the updated clan memebers info 
        /// </summary>
        public void RefreshOnlineStatus()
        {
            // For each member, builds a status token "status###dd/MM/yyyy###dd/MM/yyyy hh:mm
            // tt###time" into its "_status" property and has the profile update its clan view. A
            // member with no stored state keeps the bare "clan_status_offline" unless its own
            // "_status" is set.
            if (ClanMemberInfo != null && ClanMemberInfo.GuildMemberStates != null)
            {
                const string clan_status_online = "clan_status_online";
                const string clan_status_afk = "clan_status_afk";
                const string clan_status_offline = "clan_status_offline";

                foreach (var clan_member in Members)
                {
                    var onlineToken = clan_status_offline;

                    const string status_key = "_status";
                    const string lastlogin_key = "_last_login";

                    string status = null;
                    var login_time_stamp = clan_member.LastLogin;

                    bool matched_foundmember = false;

                    var client = ClanMemberInfo.GuildMemberStates;
                    if (client != null)
                    {
                        GuildMemberState data;
                        foreach (var person in client)
                        {
                            var found = person.TryGetValue(clan_member.FedId.Username, out data);
                            if (found)
                            {
                                matched_foundmember = true;
                                // A status other than online, afk or offline is replaced by
                                // offline and logged.
                                if (!data.TryGetValue(status_key, out status))
                                {
                                    status = onlineToken;
                                    Log.Debug(string.Format("clan refresh of online status error: player {0} does not have a status value in sqlite", clan_member.FedId.Username));
                                }
                                else
                                {
                                    switch (status)
                                    {
                                        case clan_status_offline:
                                        case clan_status_online:
                                        case clan_status_afk:
                                            break;
                                        default:
                                            status = onlineToken;
                                            Log.Debug(string.Format("clan refresh of online status error: player {0} with status which does not exist on cache (online, offline, afk)", clan_member.FedId.Username));
                                            break;
                                    }
                                }

                                long value;
                                // A stored last login replaces the member's own LastLogin for the
                                // time part.
                                if (!data.TryGetValue(lastlogin_key, out value))
                                {
                                    Log.Debug(string.Format("clan refresh of online status error: player {0} does not have a last login value in sqlite", clan_member.FedId.Username));
                                }
                                else
                                {
                                    login_time_stamp = value;
                                }
                            }
                        }
                    }

                    if (matched_foundmember)
                    {
                        var ts = TimeUtils.TimestampToDateTime(login_time_stamp);
                        // Example: "clan_status_afk###dd/MM/yyyy###dd/MM/yyyy hh:mm tt###"
                        // followed by the login time as MM/dd/yyyy hh:mm tt; the two middle parts
                        // are the literal patterns, not dates.
                        onlineToken =
                            status + "###" + "dd/MM/yyyy" + "###" + "dd/MM/yyyy hh:mm tt" + "###" + ts.ToString("MM/dd/yyyy hh:mm tt");
                    }

                    PlayerProfileComponent profile = PlayerProfileComponent.Instance;

                    var player_properies = clan_member.CustomProperties;
                    // A "_status" already on the member wins: its whole value becomes the first
                    // part, and the time is written in the current culture's "G" format instead.
                    if (player_properies.GetValue(status_key, out status))
                    {
                        onlineToken =
                            status + "###" + "dd/MM/yyyy" + "###" + "dd/MM/yyyy hh:mm tt" + "###" + TimeUtils.TimestampToDateTime(login_time_stamp).ToString("G");
                    }
                    else
                    {
                        Log.Debug(string.Format(" player={0} does not have status registered in the database", clan_member.FedId.Username));
                    }
                    player_properies.SetValue(status_key, onlineToken);

                    // The player profile must be loaded here. It is dereferenced
                    // without a check.
                    profile.UpdateProfileClan();
                }
            }
        }

        /// <summary>
        /// Reorders at once when there is a clan; the filter also holds for later reloads through
        /// OrderMembers.
        /// </summary>
        public void SelectFilter(Func<ClanMember, ClanMember, int> filter)
        {
            ClanFilter = filter;

            if (Clan != null)
                OrderMembers(Clan);
        }

        public void OrderMembers(Clan clan)
        {
            // Without a chosen filter, members are ordered by clan rank.
            if (ClanFilter == null)
                OrderMembers(clan, (aMember, bMember) => { return ClanMemberComparator(aMember, bMember); });
            else
                OrderMembers(clan, ClanFilter);
        }

        /// <summary>
        /// One comparator, shared by all components and built over the ClanHierarchy enum.
        /// </summary>
        private static readonly SortMembersByClanRank clanRankOrder = new SortMembersByClanRank(typeof(ClanHierarchy));

        /// <summary>
        /// The default member order: by clan rank, the leader first.
        /// </summary>
        private int ClanMemberComparator(ClanMember aMember, ClanMember bMember)
        {
            return clanRankOrder.Compare(aMember, bMember);
        }

        /// <summary>
        /// Null until SelectFilter is called; SelectFilter(null) goes back to rank order.
        /// </summary>
        private Func<ClanMember, ClanMember, int> ClanFilter;

        #region DebugScale

        public static Dictionary<string, object> Clan_Currency_Values
        {
            get
            {
                // Choices for AddGuildBankMoneyDebug's parameter, named by its DebugMethodParam
                // string. The labels name currencies, but every value is added to bank money.
                return new Dictionary<string, object>
                {
                    {"Cash Money 1", 1},
                    {"Cash Money 10", 10},
                    {"Cash Money 100", 100},
                    {"Cash Money 1000", 1000},
                    {"Energy 10", 10},
                    {"Energy 100", 100},
                    {"Energy 1000", 1000},
                    {"Energy 5000", 5000},
                    {"Soft 10000", 10000},
                    {"Soft 100000", 100000},
                    {"Soft 1000000", 1000000},
                    {"Hard 10", 10},
                    {"Hard 100", 100},
                    {"Hard 1000", 1000},
                    {"Hard 10000", 10000},
                };
            }
        }

        #endregion

        public const string ClanGiftType = "clan_gift";

        #region Leaderboards

        public const string ClanBattleRatingLeaderboardId = "clan_battle_rating";

        #endregion

        #region Notifications

        #region Member_Notifications

        public const string ClanMemberEventMsgTag = "GuildMemEvent";

        #endregion

        #region Reputation_Notifications

        private async Task<bool> NotifyReputationChange(Ixtarex.OnlinePlatform.CustomProperties customProperties)
        {
            // Without a federation client nothing is sent and false is returned. Otherwise the
            // clan's properties go out through SetClan with a 5-second token; the reply isn't
            // read, and an exception from the send reaches the caller.
            var client = Session.Federation;
            if (client == null)
            {
                return false;
            }
            var setclm_props = SetClan(PlayerProfileComponent.Instance.UserID, Clan.Id, customProperties);
            var ct1 = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            var result = await client.SendAsync(Session, setclm_props, ct1.Token);

            return true;
        }

        protected async Task UpdateClanPropertiesAndNotify(Ixtarex.OnlinePlatform.CustomProperties customProperties, bool notify = false)
        {
            // The properties are merged into the local clan first; with notify, the clan's whole
            // property set is sent, not only the changed keys.
            var clanProps = Clan.CustomProperties;
            foreach (var i in customProperties)
            {
                if (clanProps.ContainsKey(i.Key))
                {
                    clanProps.SetValue(i.Key, i.Value);
                }
                else
                {
                    clanProps.Add(i.Key, i.Value);
                }
            }

            if (notify)
                await NotifyReputationChange(clanProps);
        }

        #endregion

        #endregion

        #region Session_Lists

        /// <summary>
        /// The clan invitations of the player's session.
        /// </summary>
        public List<InvitationData> InvitationDataList { get; } = new List<InvitationData>();

        /// <summary>
        /// The clan notifications of the player's session, handled on each clan reload.
        /// </summary>
        public List<Notification> NotificationList { get; } = new List<Notification>();

        /// <summary>
        /// Invitations answered "accept" / "deny" since the last reload: the invitation id and the
        /// localization id of the answer's text.
        /// </summary>
        public Dictionary<string, string> AcceptInvitations { get; } = new Dictionary<string, string>();
        public Dictionary<string, string> DenyInvitations { get; } = new Dictionary<string, string>();

        /// <summary>
        /// A clan notification: its id and the social data it carries.
        /// </summary>
        public class Notification
        {
            public string Id { get; private set; }
            public ExtraSocialData Data { get; private set; }

            public Notification(string id, ExtraSocialData data)
            {
                Id = id;
                Data = data;
            }
        }

        /// <summary>
        /// Raised for each clan notification handled (the interface shows it).
        /// </summary>
        public event Action<Notification> NotificationProcessed;

        private void ProcessNotification(Notification notification)
        {
            // Handlers run synchronously, in subscription order; with none subscribed, the
            // notification is dropped.
            if (NotificationProcessed != null)
                NotificationProcessed(notification);
        }

        #endregion

        /// <summary>
        /// The member states of the player's clan.
        /// </summary>
        public ClanMemberInfo ClanMemberInfo { get; } = new ClanMemberInfo();

        /// <summary>
        /// The game's feature flags (set by the template); the member-state store reads its own.
        /// </summary>
        public FeatureFlagProvider CommandProvider { get; set; } = new FeatureFlagProvider();

        /// <summary>
        /// The player is a member of that clan with a rank.
        /// </summary>
        public bool HasFriendGroupRank(Clan clan)
        {
            var player = PlayerProfileComponent.Instance;
            // True only for a member entry with the player's user id and a non-empty rank; false
            // without a clan or a profile.
            return clan != null && player != null && clan.Members.Any(member => member.FedId.Username == player.UserID && !string.IsNullOrEmpty(member.Rank));
        }

        /// <summary>
        /// Adds that amount to the guild bank of the player's clan (its "_guildbank_money"
        /// property), sent to the clan's members.
        /// </summary>
        public async void ModifyGuildBankMoney(int amount, Action<ClanOperationRequestResponse> callback)
        {
            // Reads the bank's current value (0 when missing), adds the amount and writes the sum:
            // 200 plus 50 sends 250. The local clan changes before the send, and Success follows
            // once the send has returned.
            var response = new ClanOperationRequestResponse();
            if (Session == null || Clan == null)
            {
                response.Result = ClanOperationResult.InvalidRequest;
                response.Error = "No Clan";
                callback(response);
                return;
            }

            int money;
            if (!Clan.CustomProperties.GetValue(GUILDBANK_MONEY_PROPNAME, out money))
                money = 0;
            var props = new Ixtarex.OnlinePlatform.CustomProperties();
            props.SetValue(GUILDBANK_MONEY_PROPNAME, money + amount);
            await UpdateClanPropertiesAndNotify(props, true);

            response.Result = ClanOperationResult.Success;
            callback(response);
        }

        /// <summary>
        /// One instance, shared by all components.
        /// </summary>
        private static readonly GuildXPVarInfo guildXPVarInfo = new GuildXPVarInfo();

        static GuildXPVarInfo GetGuildXPVarInfo()
        {
            return guildXPVarInfo;
        }

        /// <summary>
        /// The request that sets the clan's custom properties (POST clan/{id} on the game portal,
        /// as EditClan); the portal knows the player from the session.
        /// </summary>
        FedRequestMessage SetClan(string playerId, string clanId, Ixtarex.OnlinePlatform.CustomProperties customProperties)
        {
            // customParams holds the properties as one JSON object of keys and values, e.g. a bank
            // value of 250 under "_guildbank_money".
            var request = new FedRequestMessage(OnlineService.GamePortal, "clan/" + clanId, Session) { Method = System.Net.Http.HttpMethod.Post };
            request.AddField("customParams", JsonConvert.SerializeObject(customProperties.ToDictionary(pair => pair.Key, pair => pair.Value)));
            return request;
        }

        /// <summary>
        /// The outcome of a clan check-in: the clan operation's result, and the event recorded.
        /// </summary>
        public class ClanCheckInResponse : ClanOperationRequestResponse
        {
            /// <summary>
            /// Hides the inherited member of that name with a property over Result, so both names
            /// read and write the same value.
            /// </summary>
            public new Ixtarex.Engine.ClanOperationResult ClanOperationResult
            {
                get { return Result; }
                set { Result = value; }
            }

            /// <summary>
            /// When set, CheckInAsync hands its own response to the callback instead of this
            /// object.
            /// </summary>
            public object SerializeAsResult { get; set; }
        }
    }

    /// <summary>
    /// The game's log of clan events, kept per group (the clan's id): the last event of each
    /// group, held in the player's profile values under "ClanEvents" and saved with the profile.
    /// </summary>
    public class DBService
    {
        /// <summary>
        /// Profile key of the JSON object that maps each group id to its last event.
        /// </summary>
        private const string EventsKey = "ClanEvents";

        private static DBService instance;

        public static DBService Get()
        {
            // One instance, created on the first Get.
            return instance ?? (instance = new DBService());
        }

        /// <summary>
        /// Now, in seconds since the Unix epoch (UTC), the time stamp of an event.
        /// </summary>
        public static long EpochTimeStamp()
        {
            // Whole seconds: one minute after the epoch gives 60.
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// One event of a group: its kind, when it happened and its value.
        /// </summary>
        public class EventEntry
        {
            /// <summary>
            /// NoEvent is also what GetDefault gives. CheckInAsync replays past check-ins only
            /// after a ClanCheckIn, or with a stored count of 0.
            /// </summary>
            public const int NoEvent = 0;
            public const int ClanCheckIn = 1;

            /// <summary>
            /// GroupId keys the entry in the profile, and TimeStamp holds epoch seconds from
            /// EpochTimeStamp.
            /// </summary>
            public string GroupId;
            public int EvenType;
            public long TimeStamp;
            public int Data;

            /// <summary>
            /// The entry of a group with no event yet.
            /// </summary>
            public static EventEntry GetDefault()
            {
                return new EventEntry { EvenType = NoEvent };
            }
        }

        public class LastEventResult
        {
            public bool HasLastEvent;
            public EventEntry LastEvent;
        }

        /// <summary>
        /// Records the event as its group's last one.
        /// </summary>
        public void CommitEvent(EventEntry entry)
        {
            // Nothing is stored without a profile, an entry or a group id. The group's previous
            // entry is replaced and the whole object written back: entries for groups a and b stay
            // side by side, and a second commit for a replaces only a's.
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            if (profile == null || entry == null || string.IsNullOrEmpty(entry.GroupId))
                return;
            JObject events = profile.Get<JObject>(EventsKey) ?? new JObject();
            events[entry.GroupId] = JObject.FromObject(entry);
            profile.Set(EventsKey, events);
        }

        /// <summary>
        /// The last event recorded for that group, if any.
        /// </summary>
        public Task<LastEventResult> GetLastEvent(string groupId)
        {
            // Runs synchronously and hands back a completed task. No profile, no events or an
            // empty group id give HasLastEvent false, with LastEvent null.
            var result = new LastEventResult();
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            JObject events = profile != null ? profile.Get<JObject>(EventsKey) : null;
            JToken entry;
            if (events != null && !string.IsNullOrEmpty(groupId) && events.TryGetValue(groupId, out entry))
            {
                result.HasLastEvent = true;
                result.LastEvent = entry.ToObject<EventEntry>();
            }
            return Task.FromResult(result);
        }
    }

    /// <summary>
    /// The game's feature flags by name, set by the template.
    /// </summary>
    public class FeatureFlagProvider
    {
        public Dictionary<string, string> Flags { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// The flag's text; the default's ("True" / "False") when the flag is not set.
        /// </summary>
        public Task<string> GetFeatureFlag(string key, bool defaultValue, CancellationToken ct)
        {
            // bool.ToString gives "True" or "False", so a missing flag reads as that text; a null
            // Flags map counts as none set.
            string value;
            if (Flags == null || !Flags.TryGetValue(key, out value))
                value = defaultValue.ToString();
            return Task.FromResult(value);
        }
    }

    /// <summary>
    /// The last update time stamps of the guild's XP values, by value name.
    /// </summary>
    public class GuildXPVarInfo
    {
        public Dictionary<string, long> LastUpdateTimestamps { get; } = new Dictionary<string, long>();

        public void ResetLastUpdateTimestamps()
        {
            LastUpdateTimestamps.Clear();
        }
    }

    /// <summary>
    /// A clan invitation of the session: its id, the clan's id, who sent it and who received it.
    /// </summary>
    public class InvitationData
    {
        public string Id { get; private set; }
        public string GroupId { get; private set; }
        public string SenderId { get; private set; }
        public string ReceiverId { get; private set; }

        public InvitationData(string id, string groupId, string senderId, string receiverId)
        {
            Id = id;
            GroupId = groupId;
            SenderId = senderId;
            ReceiverId = receiverId;
        }
    }

    /// <summary>
    /// A named set of values of the player (text by key), kept in the player's profile.
    /// </summary>
    public class GameAsset : Dictionary<string, string>
    {
        public GameAsset SetValue(string key, object value)
        {
            // Stored as invariant text, e.g. 1.5 as "1.5" whatever the culture and null as empty
            // text; returns the asset for chaining.
            this[key] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            return this;
        }
    }

    /// <summary>
    /// One clan member's state (status, last login ...) by key.
    /// </summary>
    public class GuildMemberState
    {
        public Dictionary<string, object> Values { get; set; } = new Dictionary<string, object>();

        public bool TryGetValue<T>(string key, out T value)
        {
            object stored;
            // A null map, a missing key or a null stored value give false and the type's default.
            // A stored value goes through Convert.ChangeType: a long 42 asked for as a string
            // gives "42", while text "abc" asked for as a long throws FormatException.
            if (Values != null && Values.TryGetValue(key, out stored) && stored != null)
            {
                value = (T)Convert.ChangeType(stored, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            value = default(T);
            return false;
        }
    }

    /// <summary>
    /// The states of the clans' members, kept per clan by player id. Loading a clan's states
    /// records the player's own: online, logged in at the load's time stamp.
    /// </summary>
    public class ClanMemberInfo
    {
        /// <summary>
        /// Shared by every ClanMemberInfo for the life of the process, keyed by clan id.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, GuildMemberState>> clans = new Dictionary<string, Dictionary<string, GuildMemberState>>();

        /// <summary>
        /// The states of the clan loaded last, by player id.
        /// </summary>
        public List<Dictionary<string, GuildMemberState>> GuildMemberStates { get; private set; }

        public void loadData(string clanId, DBService.EventEntry eventEntry)
        {
            Dictionary<string, GuildMemberState> states;
            // A clan seen for the first time gets an empty state set; a null clan id throws
            // ArgumentNullException.
            if (!clans.TryGetValue(clanId, out states))
                clans.Add(clanId, states = new Dictionary<string, GuildMemberState>());

            var player = PlayerProfileComponent.Instance;
            if (player != null && !string.IsNullOrEmpty(player.UserID))
            {
                var own = new GuildMemberState();
                // The player's own state is rewritten on each load, so its last login follows the
                // latest entry's stamp.
                own.Values["_status"] = "clan_status_online";
                own.Values["_last_login"] = eventEntry.TimeStamp;
                states[player.UserID] = own;
            }

            // A one-element list holding the clan's live state set, not a copy.
            GuildMemberStates = new List<Dictionary<string, GuildMemberState>> { states };
        }

        /// <summary>
        /// Each player's states as custom properties (a later set's value replaces an earlier one).
        /// </summary>
        public static Dictionary<string, CustomProperties> toCustomProperties(List<Dictionary<string, GuildMemberState>> states)
        {
            var result = new Dictionary<string, CustomProperties>();
            // Values become invariant text, and a key in a later set overwrites the same key from
            // an earlier one for that player.
            foreach (var set in states)
            {
                foreach (var member in set)
                {
                    CustomProperties props;
                    if (!result.TryGetValue(member.Key, out props))
                        result.Add(member.Key, props = new CustomProperties());
                    foreach (var value in member.Value.Values)
                        props.SetValue(value.Key, Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            return result;
        }
    }

    /// <summary>
    /// What the player's clan community knows of the player's logins.
    /// </summary>
    public class ClanCommunityData
    {
        public long LastCommunityLogin { get; set; }
        public DateTime LastCommunityLoginReceived { get; set; }
    }

    /// <summary>
    /// The profile a clan member was given by the game (the online platform's ClanMember can't name the game's
    /// profile); null when none.
    /// </summary>
    public static class ClanMemberProfiles
    {
        /// <summary>
        /// Entries don't keep a member alive; when a member is collected, its profile link goes
        /// with it.
        /// </summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<ClanMember, PlayerProfileComponent> profiles = new System.Runtime.CompilerServices.ConditionalWeakTable<ClanMember, PlayerProfileComponent>();

        extension(ClanMember member)
        {
            public PlayerProfileComponent Profile
            {
                get
                {
                    PlayerProfileComponent profile;
                    return profiles.TryGetValue(member, out profile) ? profile : null;
                }
                set
                {
                    // Null removes the link, so a later read gives null; any other value adds or
                    // replaces it.
                    if (value == null)
                        profiles.Remove(member);
                    else
                        profiles.AddOrUpdate(member, value);
                }
            }
        }
    }

    /// <summary>
    /// Why a profile change is made, as analytics tell it.
    /// </summary>
    public enum AnalyticTransactionContext
    {
        TutorialReward,
    }

    /// <summary>
    /// The activity feed's entries.
    /// </summary>
    public enum ActivityFeed
    {
        RewardReceived,
    }

    /// <summary>
    /// Relays an activity feed entry to its listeners (the interface shows it).
    /// </summary>
    public static class ActivityFeeds
    {
        public static event Action<ActivityFeed> Transferred;

        /// <summary>
        /// Listeners run synchronously; with none, the entry is dropped.
        /// </summary>
        public static void Transfer(ActivityFeed feed)
        {
            if (Transferred != null)
                Transferred(feed);
        }
    }

    /// <summary>
    /// The outcome of a profile change set.
    /// </summary>
    public class ProfileChangeSetResult
    {
        public bool Success { get; set; }
    }

    /// <summary>
    /// One change a change set makes to the profile.
    /// </summary>
    public abstract class ProfileChangeSetComponent
    {
        public abstract void Apply(PlayerProfileComponent profile);
    }

    /// <summary>
    /// The clan check-in's rewards, each given to the player.
    /// </summary>
    public class ClanCheckInRewardProfileChangeSetComponent : ProfileChangeSetComponent
    {
        public List<LevelRewardData> Rewards { get; private set; }
        public AnalyticTransactionContext Context { get; private set; }

        public ClanCheckInRewardProfileChangeSetComponent(List<LevelRewardData> rewards, AnalyticTransactionContext context)
        {
            Rewards = rewards;
            Context = context;
        }

        /// <summary>
        /// Gives each reward to the profile in list order, so repeated entries, as
        /// ClanCheckInRewards makes them, are each given.
        /// </summary>
        public override void Apply(PlayerProfileComponent profile)
        {
            foreach (var reward in Rewards)
                reward.Give(profile);
        }
    }

    /// <summary>
    /// Changes claimed on the profile at once: the changes, who is told the outcome, and the
    /// indicator of the profile refresh it asks for.
    /// </summary>
    public class ProfileChangeSet
    {
        private readonly ProfileChangeSetComponent component;
        private readonly Action<ProfileChangeSetResult> callback;

        public string RefreshIndicator { get; private set; }

        public ProfileChangeSet(ProfileChangeSetComponent component, Action<ProfileChangeSetResult> callback, string refreshIndicator)
        {
            this.component = component;
            this.callback = callback;
            RefreshIndicator = refreshIndicator;
        }

        /// <summary>
        /// Applying the changes doesn't call the callback; Done does that separately.
        /// </summary>
        public void Apply(PlayerProfileComponent profile)
        {
            component.Apply(profile);
        }

        public void Done(ProfileChangeSetResult result)
        {
            if (callback != null)
                callback(result);
        }
    }

    /// <summary>
    /// Reward lists of the clan check-in.
    /// </summary>
    public static class UtilCumulativeReward
    {
        /// <summary>
        /// The list holds a currency reward: the first one's currency and amount.
        /// </summary>
        public static bool LevelDiffApplyCurrency(List<LevelRewardData> rewards, out CurrencyCost currency)
        {
            // Only the first currency reward counts: with two, the first one's id and amount are
            // taken. A list with none gives false and null, and a null list throws.
            var reward = rewards.OfType<CurrencyReward>().FirstOrDefault();
            currency = reward != null ? new CurrencyCost { Id = reward.Id, Amount = reward.Amount } : null;
            return reward != null;
        }

        /// <summary>
        /// The rewards of that many check-ins: the list given once per check-in (once at least
        /// when atLeastOnce is set).
        /// </summary>
        public static List<LevelRewardData> ClanCheckInRewards(List<LevelRewardData> rewards, int checkIns, bool atLeastOnce)
        {
            var result = new List<LevelRewardData>();
            // Example: 3 check-ins give the list three times over, and 0 gives it once with
            // atLeastOnce and not at all without. The same reward objects are repeated, not
            // copied.
            int times = atLeastOnce ? System.Math.Max(checkIns, 1) : checkIns;
            for (int i = 0; i < times; ++i)
                result.AddRange(rewards);
            return result;
        }
    }
}
