/*
 * Keeps the player's leaderboard scores in step with the online platform and answers the UI's
 * leaderboard reads. Leaderboard definitions come from the "Leaderboards" database table.
 * RegisterAllListener runs at create, at start and on every update. It attaches the profile's load
 * handler, the score-change event and each definition's matcher to the current player profile,
 * then runs ProfileLoaded, which sends stored unrewarded event scores and opens the post gate.
 * Changed scores from the profile's leaderboard section are posted one at a time through
 * PostScore, and OnUpdate posts flagged leaderboards together once the gate is open. Read requests
 * go to the platform asynchronously and hand a UILeaderboardRequestResponse to the caller's
 * callback on the world's context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game.Util;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.Leaderboard;
using Newtonsoft.Json;

namespace Game
{
    [Component("Game Specific/MetaGame/Leaderboards")]
    [KeepInHeadlessMode(true)]
    public partial class LeaderboardsComponent : Component, IFastAccess
    {
        /// <summary>
        /// The members' numeric values go into cache keys: RemoveFromCache writes (int)method, so
        /// Top gives "0", AroundMe "1" and Friends "5". Reordering or inserting members changes the
        /// keys of entries already cached.
        /// </summary>
        public enum RequestMethod
        {
            Top,
            AroundMe,
            Rank,
            TopLocal,
            AroundMeLocal,
            Friends
        }

        private PlayerProfileComponent playerProfile;

        private PlayerProfileComponent Profile
        {
            set { playerProfile = value; }
            get { return playerProfile; }
        }

        /// <summary>
        /// Rewardable events keyed by event id. LocalRewardableEvent looks events up here, and an
        /// id missing from this map makes NativeGetEventRank send no answer.
        /// </summary>
        private readonly Dictionary<string, RewardableEvent> rewardableMap =
            new Dictionary<string, RewardableEvent>();

        public Dictionary<string, RewardableEvent> RewardableMap
        {
            get { return rewardableMap; }
        }

        private bool readyToPost = false;

        /// <summary>
        /// Write-only gate for OnUpdate's batch post. Setting it true also writes PostScore = true
        /// into the ExtensionData of every event in RewardableMap. Setting it false only closes the
        /// gate and leaves those marks in place.
        /// </summary>
        private bool ReadyToPost
        {
            set
            {
                if (value)
                {
                    foreach (var pair in RewardableMap)
                    {
                        pair.Value.ExtensionData["PostScore"] = true;
                    }
                }
                readyToPost = value;
            }
        }

        private int cacheSeconds;

        public int CacheSeconds
        {
            set { cacheSeconds = value; }
        }

        /// <summary>
        /// Count of entries GetLeaderboard requests, starting from offset 0; it stays 0 until set.
        /// </summary>
        private int defaultLeaderboardSize;

        public int DefaultLeaderboardSize
        {
            set { defaultLeaderboardSize = value; }
        }

        private int defaultAroundMeSize;

        private int metrixEventNumber;

        /// <summary>
        /// Number of the leaderboard that ranks the events' rewarded scores.
        /// </summary>
        public int MetrixEventNumber
        {
            set { metrixEventNumber = value; }
        }

        public int DefaultAroundMeSize
        {
            set { defaultAroundMeSize = value; }
        }

        /// <summary>
        /// Result handed to every UI callback. Success answers carry Data. Failure answers carry
        /// only the error text and leave Data null, so callers check Status before reading Data.
        /// SetTimeout gives an empty dictionary instead.
        /// </summary>
        public class UILeaderboardRequestResponse
        {
            public enum RequestStatus
            {
                Success,
                Failure,
                Timeout
            }

            private RequestStatus status;

            public RequestStatus Status
            {
                get { return status; }
                set { status = value; }
            }

            private string errorMessage;

            public string ErrorMessage
            {
                set { errorMessage = value; }
            }

            public void SetTimeout()
            {
                this.Status = RequestStatus.Timeout;
                this.ErrorMessage = string.Empty;
                this.Data = new Dictionary<string, object>();
            }

            private Dictionary<string, object> data;

            public Dictionary<string, object> Data
            {
                get { return data; }
                set { data = value; }
            }
        }

        [Remote(RemoteAttribute.Permission.Everyone, RemoteAttribute.Permission.Server, true, false)]
        public void InvalidateCache()
        {
            // Empties the platform cache and closes the post gate, then redoes registration.
            // RegisterAllListener ends in ProfileLoaded, so the gate is open again by the time
            // this returns.
            OnlinePlatformManager.Instance.Leaderboard.EmptyCache();
            ReadyToPost = false;
            RegisterAllListener();
        }
        
        /// <summary>
        /// A rewardable event's leaderboard settings. When LeaderboardHeader is non-empty, it is a
        /// localization key that AddLeaderboardOperationInfo resolves into the reply's "header".
        /// </summary>
        public class RewardableEvent
        {
            private string leaderboardId;

            public string LeaderboardId
            {
                set { leaderboardId = value; }
            }

            private string leaderboardHeader;

            public string LeaderboardHeader
            {
                get { return leaderboardHeader; }
                set { leaderboardHeader = value; }
            }

            public RewardableEvent()
            {
            }

            /// <summary>
            /// Values set on the event by name (PostScore: its score may be posted).
            /// </summary>
            public Dictionary<string, object> ExtensionData { get; } = new Dictionary<string, object>();
        }


        /// <summary>
        /// Built from one row of the leaderboardDefinitions table by entry.As. RegisterAllListener
        /// registers its Matcher against the profile under LeaderboardId.
        /// </summary>
        public class LeaderboardDefinition
        {
            private string leaderboardId;

            public string LeaderboardId
            {
                get { return leaderboardId; }
                private set { leaderboardId = value; }
            }

            private string tabStringId;

            public string TabStringId
            {
                get { return tabStringId; }
                private set { tabStringId = value; }
            }

            private string titleStringId;

            public string TitleStringId
            {
                get { return titleStringId; }
                private set { titleStringId = value; }
            }

            private LeaderboardMatcher matcher;

            public LeaderboardMatcher Matcher
            {
                get { return matcher; }
                set { matcher = value; }
            }

            private bool displayScore;

            public bool DisplayScore
            {
                get { return displayScore; }
                set { displayScore = value; }
            }
        }

        private List<LeaderboardDefinition> leaderboards;

        public List<LeaderboardDefinition> Leaderboards
        {
            get { return leaderboards; }
        }

        /// <summary>
        /// RegisterAllListener runs here before leaderboards exists, so its null check skips the
        /// matcher loop; matchers first register at OnStart or a later update. The handler is
        /// attached before Load, so a table delivered during Load still reaches it.
        /// </summary>
        protected override void OnCreate()
        {
            RegisterAllListener();
            leaderboards = new List<LeaderboardDefinition>();
            leaderboardsDatabaseLoader = new DatabaseLoader();
            leaderboardsDatabaseLoader.TablesChanged += LeaderboardsDatabaseChanged;
            leaderboardsDatabaseLoader.Load("Leaderboards", World);
        }

        public override void OnStart()
        {
            RegisterAllListener();
        }

        private DatabaseLoader leaderboardsDatabaseLoader;

        private void LeaderboardsDatabaseChanged(Database database)
        {
            // The list is rebuilt from scratch on each table change. A null database leaves it
            // empty, and rows that do not map to a definition are skipped. Matchers of new
            // definitions register on the next RegisterAllListener call.
            leaderboards.Clear();
            if (database != null)
            {
                foreach (var entry in database.Entries("leaderboardDefinitions"))
                {
                    var lDefinition = entry.As<LeaderboardDefinition>();
                    if (lDefinition != null)
                    {
                        leaderboards.Add(lDefinition);
                    }
                }
            }
        }

        /// <summary>
        /// For each unrewarded event whose primitives hold a number under UnrewardedBucket, the
        /// score is passed on and the platform's custom rewarded event of that id is deleted; for
        /// example "250" gives 250. Entries with no value or a non-numeric one are left as they
        /// are. Besides handling profile loads, this runs from RegisterAllListener with null
        /// arguments on every update.
        /// </summary>
        private void ProfileLoaded(object sender, EventArgs e)
        {
            var profile = playerProfile;
            if (profile != null)
            {
                foreach (var entry in profile.UnrewardedEvent)
                {
                    string outValue;
                    if (entry.Primitives.TryGetValue(Constants.UnrewardedBucket, out outValue))
                    {
                        int scoreValue;
                        if (int.TryParse(outValue, out scoreValue))
                        {
                            PostEventScore(profile, scoreValue, entry.EventId);
                            OnlinePlatformManager.Instance.Leaderboard.DeleteCustomRewardedEvent(entry.EventId);
                        }
                    }
                }
            }
            // Opens the post gate even when there is no profile.
            ReadyToPost = true;
        }

        private void RegisterAllListener()
        {
            // The profile is read again on each call, and every handler is removed before it is
            // added. Repeated calls therefore keep one subscription per handler and follow a
            // profile that has been replaced.
            Profile = PlayerProfileComponent.Instance;
            if (Profile != null)
            {
                Profile.RemoveHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
                Profile.AddHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
                // The section the profile holds now tells its changed scores (a profile read again holds a new one).
                Profile.LeaderboardSection?.LeaderboardDataChangedEvent -= OnLeaderboardScoreChanged;
                Profile.LeaderboardSection?.LeaderboardDataChangedEvent += OnLeaderboardScoreChanged;

                // Each leaderboard's matcher counts the profile's events it listens to into the
                // leaderboard's score (the profile's leaderboard section, once it has one),
                // registered once the same way.
                if (leaderboards != null && Profile.LeaderboardSection != null)
                    foreach (LeaderboardDefinition leaderboard in leaderboards)
                    {
                        leaderboard.Matcher?.Unregister(Profile);
                        leaderboard.Matcher?.Register(Profile, leaderboard.LeaderboardId);
                    }
            }

            // Runs whether or not a profile exists; with none, ProfileLoaded skips its event loop
            // and only opens the gate.
            ProfileLoaded(null, null);
        }

        public override void OnUpdate()
        {
            // Registration is redone every frame, so a profile or leaderboard section that appears
            // later is picked up without any other hook.
            RegisterAllListener();
            // Once ready to post, the profile's changed scores go to their leaderboards (a post when one is marked).
            LeaderboardProfile section = Profile?.LeaderboardSection;
            if (readyToPost && section?.DirtyFlag != null && section.DirtyFlag.ContainsValue(true))
                section.PostDirtyLeaderboard();
        }

        protected override void OnDestroy()
        {
            // Detaches from the current singleton's section and unregisters the matchers from the
            // profile last stored. The loader is disposed only after its handler has been removed.
            PlayerProfileComponent.Instance?.LeaderboardSection?.LeaderboardDataChangedEvent -= OnLeaderboardScoreChanged;
            if (Profile != null)
                leaderboards.ForEach(leaderboard => leaderboard.Matcher?.Unregister(Profile));
            leaderboardsDatabaseLoader.TablesChanged -= LeaderboardsDatabaseChanged;
            leaderboardsDatabaseLoader.Dispose();
        }

        /// <summary>
        /// A score of the profile's leaderboard section changed (key: the leaderboard's id): it is
        /// posted to that leaderboard.
        /// </summary>
        private void OnLeaderboardScoreChanged(object key, object value)
        {
            // The value arrives as an object. Convert.ToInt32 turns, for example, a long 1500 or
            // the string "1500" into 1500, and throws for non-numeric or out-of-range values. The
            // singleton profile is used when none has been stored yet.
            PostScore(Profile ?? PlayerProfileComponent.Instance, Convert.ToInt32(value), Convert.ToString(key));
        }

        private void PostEventScore(PlayerProfileComponent profile, int score, string eventId)
        {
        }

        /// <summary>
        /// Posts the player's score to the leaderboard of that id through the player's open session
        /// (the world's login, else the profile's; nothing without one); a failed post is logged.
        /// </summary>
        private async void PostScore(PlayerProfileComponent profile, int score, string leaderboardId)
        {
            // Prefers the world's authenticated session when World, its Authentication and its
            // Session are all present, then the profile's session. With neither, nothing is
            // posted.
            Session session = World != null && World.Authentication != null && World.Authentication.Session != null ? World.Authentication.Session : profile != null ? profile.Session : null;
            if (session == null)
                return;
            try
            {
                // Errors from the post, including those raised after the await, are caught and
                // logged here. The method is async void, so an exception that escaped it would
                // reach no caller.
                await new Leaderboard(session, leaderboardId).SetScoreAsync(score);
            }
            catch (Exception e)
            {
                Ixtarex.Log.Error("PostScore " + leaderboardId + ": " + e.Message, "LeaderboardsComponent");
            }
        }

        /// <summary>
        /// Reads the top DefaultLeaderboardSize entries of the leaderboard of that id through the
        /// player's session and answers on the main thread: Data holds the entries ("entries"), the
        /// player's own ("you") and the count ("totalEntries"); a failed read answers Failure.
        /// </summary>
        public async void GetLeaderboard(string leaderboardId, Action<UILeaderboardRequestResponse> callback)
        {
            var response = new UILeaderboardRequestResponse();
            try
            {
                Session session = World.Authentication != null && World.Authentication.Session != null ? World.Authentication.Session : Profile != null ? Profile.Session : null;
                // Requests entries from offset 0, with defaultLeaderboardSize as the count. The
                // entries, the player's own entry and the total are copied into Data as the
                // platform returns them.
                var list = await new Leaderboard(session, leaderboardId).GetEntryListAsync(0, defaultLeaderboardSize);
                response.Status = UILeaderboardRequestResponse.RequestStatus.Success;
                response.ErrorMessage = "";
                response.Data = new Dictionary<string, object> { { "entries", list.entries }, { "you", list.myEntry }, { "totalEntries", list.totalEntries } };
            }
            catch (Exception e)
            {
                response.Status = UILeaderboardRequestResponse.RequestStatus.Failure;
                // A failure carries the full exception text and leaves Data null.
                response.ErrorMessage = e.ToString();
            }
            // A component taken out of its world meanwhile answers no one.
            if (World != null)
                InvokeMethod(() => callback(response));
        }

        private void AddLeaderboardOperationInfo(RewardableEvent tle, LeaderboardData leaderboardData,
            Dictionary<string, object> data)
        {
            // "leaderboardId" holds the numeric LeaderboardIndex, not a string id. Dictionary.Add
            // throws on a key that already exists, so each data dictionary passes through here
            // once.
            data.Add("leaderboardId", leaderboardData.LeaderboardIndex);
            if (!string.IsNullOrEmpty(tle.LeaderboardHeader))
            {
                data.Add("header", World.Localization.Get(tle.LeaderboardHeader));
            }
        }

        private async void NativeGetEventRank(Action<UILeaderboardRequestResponse> callback, string eventId)
        {
            // An answer is sent only when callback is non-null and the event id is in
            // rewardableMap; otherwise the callback never runs. leaderboardData only supplies the
            // reply's leaderboardId (metrixEventNumber), while the entry is read from the
            // leaderboard named by eventId.
            if (callback != null)
            {
                var tle = await LocalRewardableEvent(eventId);
                if (tle != null)
                {
                    var leaderboardData = new LeaderboardData
                    {
                        LeaderboardIndex = metrixEventNumber,
                        EventRewardable = true,
                        AroundMe = false
                    };
                    var keyValue = await UserLeaderboardEntry(leaderboardData, eventId);

                    var data = new Dictionary<string, object>();
                    // The rank is sent as text, or "-" when no entry came back, as happens without
                    // a platform session.
                    data.Add("you", keyValue != null ? Convert.ToString(keyValue.Rank) : "-");
                    AddLeaderboardOperationInfo(tle, leaderboardData, data);

                    var response = new UILeaderboardRequestResponse();
                    response.Status = UILeaderboardRequestResponse.RequestStatus.Success;
                    response.ErrorMessage = "";
                    response.Data = data;

                    InvokeMethod(() =>
                    {
                        // Invoking callback on the main thread.
                        callback(response);
                    });
                }
            }
        }

        private async void NativeGetEventRankedRewards(Action<UILeaderboardRequestResponse> callback, string eventId)
        {
            try
            {
                var data = new Dictionary<string, object>();
                // The page descriptor asks for Top 1000 and Bottom 0 with reward data. Each
                // provider's achieved rankings are flattened into two lists that stay aligned by
                // index: scoreRange[i] is a ranking's interval length, and reward[i] is its reward
                // as "amount:<n> | pid:<id>".
                var leaderboardData = new LeaderboardPageDescriptor
                {
                    Eventrewardable = true,
                    Aroundme = false,
                    Top = 1000,
                    Bottom = 0
                };

                var deleteTask = OnlinePlatformManager.Instance.Leaderboard.GetLeaderboardEntries(leaderboardData, eventId);
                await deleteTask;
                var eventRewardRanking = deleteTask.Result;
                // A null result sends no answer. Any exception in the loop below, including
                // ElementAt(0) on a package with no rewards, sends a Failure answer instead.
                if (eventRewardRanking != null)
                {
                    List<object> scoreRange = new List<object>();
                    List<object> reward = new List<object>();
                    foreach (var eventRewardProvider in eventRewardRanking)
                    {
                        foreach (var achievedRanking in eventRewardProvider.EventRewardDescriptor.AchievedRankings)
                        {
                            scoreRange.Add(achievedRanking.RankIntervalLength);
                            // Only the first reward of each package is reported.
                            var rewardInfo = achievedRanking.RewardPackage.GetRewards().ElementAt(0).RewardInfo;
                            reward.Add("amount:" + rewardInfo.GetAmount().ToString() + " | " + "pid:" + rewardInfo.GetPID());
                        }
                    }

                    data.Add("scoreRange", scoreRange);
                    data.Add("reward", reward);

                    var response = new UILeaderboardRequestResponse
                    {
                        Status = UILeaderboardRequestResponse.RequestStatus.Success,
                        ErrorMessage = "",
                        Data = data
                    };

                    InvokeMethod(() =>
                    {
                        callback(response);
                    });
                }
            }
            catch (Exception e)
            {
                var response = new UILeaderboardRequestResponse();
                response.Status = UILeaderboardRequestResponse.RequestStatus.Failure;
                response.ErrorMessage = e.ToString();
                InvokeMethod(() =>
                {
                    // Invoking callback on the main thread.
                    callback(response);
                });
            }
        }

        /// <summary>
        /// The rewardable event of that id, null when none is known.
        /// </summary>
        private Task<RewardableEvent> LocalRewardableEvent(string eventId)
        {
            RewardableEvent tle;
            // TryGetValue leaves tle null on a miss, and a null eventId throws from the
            // dictionary. The task is already completed, so awaiting it does not yield.
            rewardableMap.TryGetValue(eventId, out tle);
            return Task.FromResult(tle);
        }

        /// <summary>
        /// The player's entry in the event's leaderboard, null without a session.
        /// </summary>
        private async Task<LeaderboardEntry> UserLeaderboardEntry(LeaderboardData leaderboardData, string eventId)
        {
            // Uses the platform manager's session, not the world's or profile's session that
            // PostScore chooses.
            Session session = OnlinePlatformManager.Instance.Session;
            if (session == null)
                return null;
            return await new Leaderboard(session, eventId).GetEntryAsync();
        }

        /// <summary>
        /// Runs the action on the component's world thread.
        /// </summary>
        private void InvokeMethod(Action action)
        {
            // Queues the action on the world's context instead of running it on the thread where
            // the awaited platform call resumed.
            World.Context.Post(_ => action(), null);
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
        public void RemoveFromCache(string leaderboardId, RequestMethod method, bool isDeveloper)
        {
            // The key is built from the id, the method's number and a developer flag. For example,
            // "weekly", AroundMe and true give the parts "weekly", "1" and "1", which must match
            // the parts used when the entry was cached.
            var key = StringUtils.CacheString(
                leaderboardId,
                ((int) method).ToString(),
                isDeveloper ? "1" : "0");
            OnlinePlatformManager.Instance.Leaderboard.RemoveCacheEntry(key);
        }
    }
}
