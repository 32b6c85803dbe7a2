using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Ixtarex.Templates;
using Game.Tracking;
using System.Threading;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Connection = Ixtarex.Engine.Connection;

namespace Game
{
    [Component("Game Specific/Multiplayer/Matchmaking Component", false)]
    public partial class GameMatchmakingComponent : MatchmakingComponent
    {
        private int maxOpenTimeInSeconds;
        private int minPlayers;
        private int maxPlayers;
        private List<string> levels;
        private List<string> developerLevels;
        private string matchmakingDistributionCategory;
        private string matchmakingQualityCategory;
        private string logCategory;
        private bool dynamicScoreRangeEnabled;
        private bool dynamicScoreRangeExtrapolate;
        private int minDynamicScoreRange;
        private int maxDynamicScoreRange;
        private int minDynamicLobbyTimeInSeconds;
        private int maxDynamicLobbyTimeInSeconds;
        private int dynamicScoreRangeStep;
        private int scoreBucketSize;
        private string dispatchInfosCallback;
        private TimeSpan getLobbyInfoRecurringDelay;
        private Dictionary<int, float> playersPerSecondDistribution;
        private float displayedExpectedLobbyTimeFactor;
        private int maxDisplayedExpectedLobbyTimeInSeconds;
        private TimeSpan teamReviewDuration;
        private object teamReviewEndTime;
        private object inLobbySince;
        private bool trackHeroSelection;
        private GameClientComponent gameClientComponent;
        /// <summary>
        /// While set, the group play team room keeps its capacity whatever the mode asks.
        /// </summary>
        public static bool DisableTeamCapberraSystem { get; set; }
        /// <summary>
        /// The server this matchmaking runs in: the level's ServerComponent (null outside a server).
        /// </summary>
        private ServerComponent Server => World?.Root?.GetComponent<ServerComponent>(true);
        private TimeSpan lastMatchmakingTime;
        private DateTime matchmakingStartedTime;
        private UserLobbyState _myLobbyState;
        private bool multiplayerGameInfoSent;
        private MultiplayerLobbyState currentLobbyState;

        public int MaxOpenTimeInSeconds { set => maxOpenTimeInSeconds = value; }
        public int MinPlayers { set => minPlayers = value; }
        public int MaxPlayers { set => maxPlayers = value; }
        public List<string> Levels { set => levels = value; }
        public List<string> DeveloperLevels { set => developerLevels = value; }
        private string MatchmakingDistributionCategory { set => matchmakingDistributionCategory = value; }
        private string MatchmakingQualityCategory { set => matchmakingQualityCategory = value; }
        private string LogCategory { set => logCategory = value; }
        public bool DynamicScoreRangeEnabled { set => dynamicScoreRangeEnabled = value; }
        public bool DynamicScoreRangeExtrapolate { set => dynamicScoreRangeExtrapolate = value; }
        public int MinDynamicScoreRange { set => minDynamicScoreRange = value; }
        public int MaxDynamicScoreRange { set => maxDynamicScoreRange = value; }
        public int MinDynamicLobbyTimeInSeconds { set => minDynamicLobbyTimeInSeconds = value; }
        public int MaxDynamicLobbyTimeInSeconds { set => maxDynamicLobbyTimeInSeconds = value; }
        public int DynamicScoreRangeStep { set => dynamicScoreRangeStep = value; }
        public int ScoreBucketSize { set => scoreBucketSize = value; }
        public string DispatchInfosCallback { set => dispatchInfosCallback = value; }
        public TimeSpan GetLobbyInfoRecurringDelay { set => getLobbyInfoRecurringDelay = value; }
        public float DisplayedExpectedLobbyTimeFactor { set => displayedExpectedLobbyTimeFactor = value; }
        public int MaxDisplayedExpectedLobbyTimeInSeconds { set => maxDisplayedExpectedLobbyTimeInSeconds = value; }
        public TimeSpan TeamReviewDuration { set => teamReviewDuration = value; }
        public object TeamReviewEndTime { set => teamReviewEndTime = value; }
        public object InLobbySince { set => inLobbySince = value; }
        public TimeSpan LastMatchmakingTime { get => lastMatchmakingTime; private set => lastMatchmakingTime = value; }

        public UserLobbyState MyLobbyState {
            get {
                return _myLobbyState;
            }
            set {
                // Assigning the current value again raises nothing, so UserLobbyStateChanged fires
                // only on a real change.
                if (value != _myLobbyState) {
                    _myLobbyState = value;
                    if (UserLobbyStateChanged != null) UserLobbyStateChanged(this, _myLobbyState);
                }
            }
        }

        public event EventHandler<UserLobbyState> UserLobbyStateChanged;
        public event EventHandler<LobbyPlayerInfo> LobbyPlayerAdded;
        public event EventHandler<LobbyPlayerInfo> LobbyPlayerChanged;
        public event EventHandler<Credential> LobbyPlayerRemoved;
        public event EventHandler<LobbyRoomInfo> LobbyRoomChanged;
        public event EventHandler<MultiplayerLobbyState> LobbyStateChanged;
        public event EventHandler<object> OnLobbyInfoUpdated;
        public event EventHandler MatchmakingCancelled;
        /// <summary>
        /// Raised with the match room the matchmaker found or made for the player.
        /// </summary>
        public event EventHandler<Room> matchingResultReceived;
        /// <summary>
        /// Raised with the node whose coop reward the group play earned as sender.
        /// </summary>
        public event EventHandler GroupPlayCoopRewardEarned;
        /// <summary>
        /// Raised when the player's group play slot is given up: its team room is left.
        /// </summary>
        public event Action UnlockGroupPlaySlot;

        /// <summary>
        /// The multiplayer mode matchmaking works for.
        /// </summary>
        public MultiplayerModes Mode { get; set; }

        /// <summary>
        /// The replayed team a team or coop replay automatch plays against (null: none).
        /// </summary>
        public string FakeTeamId { get; set; }

        /// <summary>
        /// While set the player cannot cancel the matchmaking: from a match found to the start of
        /// its server connection.
        /// </summary>
        public bool EnableMatchmakingBlocker { get; set; }

        /// <summary>
        /// The search as the lobby shows it: the time it should take, the time it took so far and
        /// when the player was queued.
        /// </summary>
        public TimeSpan EstimatedTimeSpanForMatch { get; set; }
        public TimeSpan ElapsedTimeSpanForMatch { get; set; }
        public DateTime QueuedTime { get; set; }

        /// <summary>
        /// Whether the player leads its party: it created the team room, or comes first in it.
        /// </summary>
        public bool IsPartyLeader { get; private set; }

        /// <summary>
        /// The members of the player's team room, as the room last gave them.
        /// </summary>
        private List<RoomUser> localAccountTeam;

        /// <summary>
        /// The answers to a group play invitation, and the text each is sent as.
        /// </summary>
        public enum GroupPlayAnswerType
        {
            Accepted,
            Declined
        }

        public static readonly Dictionary<GroupPlayAnswerType, string> StringAnswerByGroupPlayAnswerType = new Dictionary<GroupPlayAnswerType, string>
        {
            { GroupPlayAnswerType.Accepted, "accepted" },
            { GroupPlayAnswerType.Declined, "declined" }
        };

        /// <summary>
        /// Assigning the lobby state here raises no event.
        /// </summary>
        /// <summary>
        /// The group play team room the player is in, or null.
        /// </summary>
        public string CurrentGroupPlayTeamID { get; set; }

        public MultiplayerLobbyState CurrentLobbyState {
            get {
                return this.currentLobbyState;
            }
            set {
                this.PreviousLobbyState = this.currentLobbyState;
                this.currentLobbyState = value;
            }
        }

        /// <summary>
        /// The lobby state CurrentLobbyState held before its last assignment.
        /// </summary>
        public MultiplayerLobbyState PreviousLobbyState { get; private set; }

        /// <summary>
        /// The lobby goes into the countdown before its game starts: true when it may (it does not count
        /// down nor load the game yet).
        /// </summary>
        public bool CheckCountdown()
        {
            if (currentLobbyState == MultiplayerLobbyState.StartGameCountdown || currentLobbyState == MultiplayerLobbyState.StartGameLoading)
                return false;
            CurrentLobbyState = MultiplayerLobbyState.StartGameCountdown;
            return true;
        }

        /// <summary>
        /// The world's matchmaking component, from its creation to its destruction, or null.
        /// </summary>
        public static GameMatchmakingComponent Instance { get; private set; }

        private readonly Dictionary<int, bool> networkPlayersOntoAI = new Dictionary<int, bool>();

        /// <summary>
        /// By team slot: whether the network player of that slot is played by the AI, as last set.
        /// </summary>
        public IReadOnlyDictionary<int, bool> NetworkPlayersOntoAI { get { return networkPlayersOntoAI; } }

        /// <summary>
        /// Sets whether the network player of that team slot is played by the AI.
        /// </summary>
        public void SetNetworkPlayerOntoAI(int teamId, bool onAI)
        {
            networkPlayersOntoAI[teamId] = onAI;
        }

        protected override void OnCreate()
        {
            Instance = this;
            // Either failed check below returns early, leaving the server connection handlers
            // unsubscribed and the distribution table unbuilt.
            gameClientComponent = GameObject.GetComponent<GameClientComponent>();
            if (gameClientComponent == null)
            {
                Log.Error("GameMatchmakingComponent is missing a reference for GameClientComponent");
                return;
            }
            
            if (levels == null || levels.Count == 0)
            {
                Log.Error(this.Name + ".Levels must contain at least one level!");
                return;
            }

            // Parsed once at creation; setting the category afterwards does not rebuild the table.
            playersPerSecondDistribution = ConvertStringToDictionary(this.matchmakingDistributionCategory);

            lastMatchmakingTime = TimeSpan.Zero;

            // Every new connection's client component is pointed back at this component and
            // unlinked when the connection closes.
            Server.ConnectionAdded += Server_ConnectionAdded;
            Server.ConnectionClosed += Server_ConnectionClosed;
        }

        private void Server_ConnectionAdded(object sender, Connection e)
        {
            GameClientComponent client = ClientOf(e);
            if (client != null)
            {
                client.GameMatchmaking = this;
            }
        }

        private void Server_ConnectionClosed(object sender, Connection e)
        {
            GameClientComponent client = ClientOf(e);
            if (client != null)
            {
                client.GameMatchmaking = null;
            }
        }

        protected override void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
            // Server may already be gone at teardown, so unsubscribing is guarded.
            if (Server != null)
            {
                Server.ConnectionAdded -= Server_ConnectionAdded;
                Server.ConnectionClosed -= Server_ConnectionClosed;
            }
        }

        public override void OnStart()
        {
            // Running outside a dedicated server is only logged; the component keeps running.
            if (GameApplication.Instance?.Args?.Server != true)
            {
                Log.Error("GameMatchmakingComponent should only be activated in a dedicated server!");
            }
        }

        public override void OnStop()
        {
        }

        /// <summary>
        /// The client component of the world whose session belongs to the connection's player.
        /// </summary>
        private GameClientComponent ClientOf(Connection connection)
        {
            foreach (GameClientComponent client in World.Root.GetComponentsInChildren<GameClientComponent>(true))
            {
                if (client.Authentication?.Session != null && client.Authentication.Session.FedId.Equals(connection.FedId))
                    return client;
            }
            return null;
        }

        /// <summary>
        /// Reads the players-per-second distribution: "count:rate" pairs separated by ',' or ';'
        /// (e.g. "1:0.5,2:0.25"); a malformed pair is skipped.
        /// </summary>
        private static Dictionary<int, float> ConvertStringToDictionary(string text)
        {
            Dictionary<int, float> result = new Dictionary<int, float>();
            if (string.IsNullOrEmpty(text))
                return result;
            foreach (string pair in text.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(':');
                if (parts.Length == 2
                    && int.TryParse(parts[0].Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int count)
                    && float.TryParse(parts[1].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float rate))
                {
                    result[count] = rate;
                }
            }
            return result;
        }

        /// <summary>
        /// Resets the matchmaking of the player: lobby updates stopped, no lobby state or room,
        /// the search time counted from now.
        /// </summary>
        public void InitMatchmaking()
        {
            if (updateLobbyCancellationTokenSource != null)
                updateLobbyCancellationTokenSource.Cancel();
            this.currentLobbyState = MultiplayerLobbyState.None;
            this.CurrentLobbyRoomInfo = null;
            this.multiplayerGameInfoSent = false;
            this.matchmakingStartedTime = DateTime.UtcNow;
        }

        /// <summary>
        /// The match starts: the lobby updates stop, the time the search took is kept and the
        /// lobby is loading the game.
        /// </summary>
        public void OnStartMatch()
        {
            if (updateLobbyCancellationTokenSource != null)
                updateLobbyCancellationTokenSource.Cancel();
            this.LastMatchmakingTime = DateTime.UtcNow - this.matchmakingStartedTime;
            this.currentLobbyState = MultiplayerLobbyState.StartGameLoading;
        }

        /// <summary>
        /// Tells the match server the champion the player picked for the MOBA match.
        /// </summary>
        public void NativeSetMobaChampion(int uniqueId, string heroId)
        {
            JObject req = new JObject();
            req["uniqueId"] = uniqueId;
            req["heroId"] = heroId;
            _ = MultiplayerComponent.Get()?.SendRequestAsync(req, "setMobaChampion");
        }

        /// <summary>
        /// Starts the team's automatch against a replayed team: its id, a placeholder hero for each
        /// of its slots and the player's team go to the match server first.
        /// </summary>
        public void StartGroupPlayTeamAutomatch(string teamReplayId, string[] fakeHeroIds, List<int> teamChampionIds)
        {
            FakeTeamId = teamReplayId;
            JObject req = new JObject();
            req["fakeTeamId"] = teamReplayId;
            req["fakeHeroIds"] = JArray.FromObject(fakeHeroIds);
            req["team"] = JArray.FromObject(teamChampionIds);
            _ = MultiplayerComponent.Get()?.SendRequestAsync(req, "setTeamReplay");
            gameClientComponent.StartTeamAutomatch(CurrentGroupPlayTeamID);
        }

        /// <summary>
        /// Starts the team's automatch to replay a coop level at that difficulty.
        /// </summary>
        public void StartGroupPlayCoopReplayAutomatch(string teamReplayId, Difficulty difficulty)
        {
            FakeTeamId = teamReplayId;
            gameClientComponent.MultiplayerDifficulty = difficulty;
            gameClientComponent.StartCoopReplayAutomatch(CurrentGroupPlayTeamID);
        }

        /// <summary>
        /// The team room's match is found: the match server is told the mode, the lobby, the
        /// player's champion and team, the room and its players (ids joined with ';').
        /// </summary>
        public void HandleMatchFound(GameMode mode, LobbyType lobbyType, int championUniqueId, List<int> teamChampionIds, string roomId, string clientPlayerIds)
        {
            currentGameMode = mode;
            JObject req = new JObject();
            req["gameMode"] = (int)mode;
            req["lobbyType"] = (int)lobbyType;
            req["uniqueId"] = championUniqueId;
            req["team"] = JArray.FromObject(teamChampionIds);
            req["roomId"] = roomId;
            req["playerIds"] = clientPlayerIds;
            _ = MultiplayerComponent.Get()?.SendRequestAsync(req, "matchFound");
        }

        /// <summary>
        /// Keeps the members of the player's team room.
        /// </summary>
        public void UpdateLocalAccountTeam(List<RoomUser> members)
        {
            localAccountTeam = members;
        }

        /// <summary>
        /// The player leads the party when it is alone or first in its team room.
        /// </summary>
        public void RefreshLocalAccountInfo()
        {
            IsPartyLeader = localAccountTeam == null || localAccountTeam.Count == 0 || localAccountTeam[0].FedId.IsMe;
        }

        /// <summary>
        /// Creates the player's team room for that many players (unless DisableTeamCapberraSystem
        /// keeps the capacity); its creator leads the party.
        /// </summary>
        public void CreateTeamRoom(DisplayType displayType, int capacity = 2, bool isPartyLeader = true)
        {
            IsPartyLeader = isPartyLeader;
            gameClientComponent.GroupPlayTeamRoomCapacity = capacity;
            gameClientComponent.CreateGroupPlayTeamRoom();
        }

        /// <summary>
        /// Tells the match server the champion the player now plays in the coop room.
        /// </summary>
        public void SwapCoopPlayerChampion(string heroId)
        {
            JObject req = new JObject();
            req["heroId"] = heroId;
            _ = MultiplayerComponent.Get()?.SendRequestAsync(req, "swapCoopPlayerChampion");
        }

        /// <summary>
        /// Asks the lobby for its info over the link as long as the lobby is searching or waiting
        /// (every GetLobbyInfoRecurringDelay, one second if unset), raising OnLobbyInfoUpdated and,
        /// when the reply holds the room, the room's player events.
        /// </summary>
        private async void StartUpdateLobbyInfoRoutine(ClientLink link, CancellationToken ct)
        {
            TimeSpan delay = getLobbyInfoRecurringDelay > TimeSpan.Zero ? getLobbyInfoRecurringDelay : TimeSpan.FromSeconds(1);
            while (!ct.IsCancellationRequested && ShouldUpdateLobby)
            {
                try
                {
                    JObject info = await link.Connection.SendRequestAsync("getLobbyInfo", currentTeamRoomInfo ?? new JObject(), ct);
                    if (info != null)
                    {
                        OnLobbyInfoUpdated?.Invoke(this, info);
                        if (info["room"] is JObject room)
                            DispatchAnubisLobbyUpdatedEvent(new Room(room));
                    }
                    await System.Threading.Tasks.Task.Delay(delay, ct);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception e)
                {
                    Log.Warning("Lobby info update failed: " + e.Message);
                    return;
                }
            }
        }

        #region LOBBY GETTERS

        public void StartUpdateLobby(ClientLink link, JObject teamRoomInfo, GameMode mode)
        {
            // The state is set before the routine starts so that ShouldUpdateLobby already holds
            // when the routine first checks it.
            this.currentLobbyState = MultiplayerLobbyState.SearchingForMatch;
            this.currentTeamRoomInfo = teamRoomInfo;
            this.currentGameMode = mode;
            // Each call creates a new token source; StopUpdateLobby and CancelMatchmaking cancel
            // only the one stored last.
            updateLobbyCancellationTokenSource = new CancellationTokenSource();
            StartUpdateLobbyInfoRoutine(link, updateLobbyCancellationTokenSource.Token);
        }

        public void StopUpdateLobby()
        {
            // With no update ever started there is nothing to cancel and no event is raised.
            if (updateLobbyCancellationTokenSource != null)
                CancelMatchmaking();
        }

        public void CancelMatchmaking(bool isUserAction = false)
        {
            // The source is kept after cancelling, so a later StopUpdateLobby cancels it again,
            // which has no further effect.
            if (updateLobbyCancellationTokenSource != null)
                updateLobbyCancellationTokenSource.Cancel();

            // Only a user-initiated cancel notifies listeners; StopUpdateLobby passes false and
            // stays silent.
            if (isUserAction && MatchmakingCancelled != null)
                MatchmakingCancelled(this, new EventArgs());
        }

        /// <summary>
        /// Lobby info keeps updating only while searching or waiting for players.
        /// </summary>
        private bool ShouldUpdateLobby => this.currentLobbyState == MultiplayerLobbyState.SearchingForMatch ||
                                          this.currentLobbyState == MultiplayerLobbyState.PendingWaitingForPlayers ||
                                          this.currentLobbyState == MultiplayerLobbyState.WaitingForPlayers;
        #endregion

        private JObject currentTeamRoomInfo;
        private GameMode currentGameMode;
        private CancellationTokenSource updateLobbyCancellationTokenSource;

        public event EventHandler<ClientMobaInteractionEventArgs> ClientMobaInteractionEvent;

        public class ClientMobaInteractionEventArgs : EventArgs
        {
            public string MatchGUID { set; get; }
            public MobaAction MobaAction { set; get; }
            public Result Result { set; get; }
            public T_GameMode GameMode { set; get; }
        }

        public enum ChampionSelectionState
        {
            Invalid,
            Valid,
            MobaInvalid,
            Error
        }

        public enum MultiplayerLobbyState
        {
            None,
            SearchingForMatch,
            PendingWaitingForPlayers,
            WaitingForPlayers,
            WaitingForReady,
            MOBACustomMatchLobby,
            PendingCharacterSelection,
            CharacterSelection,
            WaitingForPlayersConnection,
            StartGameCountdown,
            StartGameLoading,
            /// <summary>
            /// The lobby of each kind of match the player can be in.
            /// </summary>
            Assault,
            BotAssault,
            Moba,
            BotMoba,
            MobaReplay,
            GameCoop,
            CoopReplay,
            Treasure,
            Sixlegacy
        }

        #region Matchmaking

        LobbyRoomInfo currentLobbyRoomInfo;
        public LobbyRoomInfo CurrentLobbyRoomInfo {
            get => currentLobbyRoomInfo;
            private set { currentLobbyRoomInfo = value; }
        }

        public void DispatchAnubisLobbyUpdatedEvent(Room room)
        {
            LobbyRoomInfo lriNew = new LobbyRoomInfo(room);

            // Player events are raised only when a previous snapshot exists, so the first update
            // after start raises no LobbyPlayerAdded for anyone and reports the whole room through
            // LobbyRoomChanged only.
            if (CurrentLobbyRoomInfo != null)
            {
                // Manage added/changed/removed players
                foreach (var kvp in lriNew.PlayerInfos)
                {
                    Credential cred = kvp.Key;
                    LobbyPlayerInfo lpiNew = kvp.Value;
                    // A credential missing from the old snapshot yields null here, which marks the
                    // player as newly added; players present in both are reported only when their
                    // info differs.
                    LobbyPlayerInfo lpiOld = CurrentLobbyRoomInfo.PlayerInfos.GetValueOrDefault(cred);
                    if (lpiOld == null)
                    { // added
                        LobbyPlayerAdded?.Invoke(this, lpiNew);
                    }
                    else if (!lpiNew.Equals(lpiOld))
                    { // changed
                        LobbyPlayerChanged?.Invoke(this, lpiNew);
                    }
                }
                // A second pass over the old snapshot is needed because the first loop only visits
                // players still in the room; anyone absent from the new one is reported as
                // removed, by credential only.
                foreach (var kvp in CurrentLobbyRoomInfo.PlayerInfos)
                {
                    Credential cred = kvp.Key;
                    LobbyPlayerInfo lpiOld = kvp.Value;
                    LobbyPlayerInfo lpiNew = lriNew.PlayerInfos.GetValueOrDefault(cred);
                    if (lpiNew == null)
                    { // removed
                        LobbyPlayerRemoved?.Invoke(this, lpiOld.PlayerCredential);
                    }
                }
            }

            // Manage RoomChanged
            if (!lriNew.Equals(CurrentLobbyRoomInfo))
            {
                // Per-player events all fire before this one and before the snapshot is replaced,
                // so their handlers still read the old room from CurrentLobbyRoomInfo. When the
                // new snapshot equals the old one, nothing is raised and the stored snapshot is
                // kept.
                LobbyRoomChanged?.Invoke(this, lriNew);
                CurrentLobbyRoomInfo = lriNew;
            }
        }
        public bool HasEnoughPlayerToStartMatch
        {
            get
            {
                // With no room snapshot yet this is always false. MOBA and RAID also need every
                // player ready; other modes only need the lobby count to reach the required count,
                // e.g. 4 of 4 starts and 3 of 4 does not.
                return CurrentLobbyRoomInfo != null &&
                       ((currentGameMode == GameMode.MOBA || currentGameMode == GameMode.COOP)
                       ? CurrentLobbyRoomInfo.AllReady &&
                         CurrentLobbyRoomInfo.PlayerCountInLobby >= CurrentLobbyRoomInfo.PlayerCountRequired
                       : CurrentLobbyRoomInfo.PlayerCountInLobby >= CurrentLobbyRoomInfo.PlayerCountRequired);
            }
        }

        #endregion
    }
}
