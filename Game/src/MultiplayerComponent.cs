using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Connection = Ixtarex.Engine.Connection;

namespace Game
{
    [Scriptable]
    [Component("Multiplayer/Multiplayer", false)]
    public class MultiplayerComponent : Component
    {
        /// <summary>
        /// Pairs a faction with a player count (its places in the match). The faction can only be
        /// written.
        /// </summary>
        public class TeamInfos
        {
            FactionComponent teamFaction;

            public FactionComponent TeamFaction
            {
                set { teamFaction = value; }
                get { return teamFaction; }
            }

            int numOfPlayers;

            public int NumberOfPlayers
            {
                set { numOfPlayers = value; }
                get { return numOfPlayers; }
            }
        }

        private GameDatabase gameDatabase;
        /// <summary>
        /// Until it is assigned this is DateTime.MinValue, so any check against the current time
        /// treats the lobby state as already over.
        /// </summary>
        public DateTime CurrentLobbyStateEndTime;
        private int currentWaitForPlayerCount;

#pragma warning disable 649
        private List<FactionComponent> factions;
#pragma warning restore 649

        public List<FactionComponent> Factions
        {
            set { factions = value; }
        }

        private GameSynchronizationComponent multiSync;
        private FightManagerComponent fightManager;
        private MOBADataComponent mobaData;
        private GameplayComponent gameplayComp;
        private GameMatchmakingComponent matchmakingComp;

        private Dictionary<string, string> MOBAHeroID_StringValues
        {
            // NoInlining keeps this member, like every member marked the same way, as a separate
            // call that the JIT never folds into its caller.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
        }

        /// <summary>
        /// Static, so this debug flag is shared by every MultiplayerComponent in the process, and
        /// not set per instance.
        /// </summary>
        private static bool useDebugRemoteServerFlow;

        [Debug("Multiplayer")]
        public static bool UseDebugRemoteServerFlow
        {
            set { useDebugRemoteServerFlow = value; }
        }

        private static bool reduceBotFillingWait;

        [Debug("Multiplayer")]
        public static bool ReduceBotFillingWait
        {
            set { reduceBotFillingWait = value; }
        }

        /// <summary>
        /// The Force and modifier values below are static and start at 0 until set. A change
        /// affects every instance at once.
        /// </summary>
        private static int forceChampionStars;

        public static int ForceChampionStars
        {
            set { forceChampionStars = value; }
        }

        private static int forceChampionLevel;

        public static int ForceChampionLevel
        {
            set { forceChampionLevel = value; }
        }

        private static float championHealthModifier;

        public static float ChampionHealthModifier
        {
            set { championHealthModifier = value; }
        }

        private static float championAttackModifier;

        public static float ChampionAttackModifier
        {
            set { championAttackModifier = value; }
        }

        private static float championDefenseModifier;

        public static float ChampionDefenseModifier
        {
            set { championDefenseModifier = value; }
        }

        private string playerCameraTemplate;

        [FileName("*tx", "*.*")]
        public string PlayerCameraTemplate
        {
            set { playerCameraTemplate = value; }
        }

        private string defaultCharacterTemplate;

        /// <summary>
        /// The attribute names the MOBAHeroID_StringValues property by a string. Renaming that
        /// property without changing this text leaves the attribute pointing at a name that no
        /// longer exists, and the compiler will not catch it.
        /// </summary>
        [Choice("MOBAHeroID_StringValues")]
        public string DefaultCharacterTemplate
        {
            get { return defaultCharacterTemplate; }
            set { defaultCharacterTemplate = value; }
        }

        private string defaultFactionName;

        public string DefaultFactionName
        {
            set { defaultFactionName = value; }
        }

        private string playerVisualTemplate;

        [FileName("*tx", "*.*")]
        public string PlayerVisualTemplate
        {
            set { playerVisualTemplate = value; }
        }

        private string playerTemplate;

        [FileName("*.tx", "*.*")]
        public string PlayerTemplate
        {
            set { playerTemplate = value; }
        }

        /// <summary>
        /// One TeamInfos entry for each configured team. The list is set through the write-only
        /// property below.
        /// </summary>
        private List<TeamInfos> multiplayerTeamsInfo;

        public List<TeamInfos> MultiplayerTeamsInfo
        {
            set { multiplayerTeamsInfo = value; }
        }

        private bool useVisionRangeForVisibility;

        public bool UseVisionRangeForVisibility
        {
            set { useVisionRangeForVisibility = value; }
        }

        private List<string> playerAINames;

        public List<string> PlayerAINames
        {
            set { playerAINames = value; }
        }

        #region EXPOSE UI VARIABLES

        /// <summary>
        /// The place of a team's last player (places count from 0) in the running match: one less
        /// than its largest team's number of players; -1 without a match.
        /// </summary>
        public static int IndexPlayerLast
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return current == null || current.multiplayerTeamsInfo == null || current.multiplayerTeamsInfo.Count == 0 ? -1 : current.multiplayerTeamsInfo.Max(team => team.NumberOfPlayers) - 1; }
        }

        public int TotalNumberOfPlayers
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return multiplayerTeamsInfo == null ? 0 : multiplayerTeamsInfo.Sum(team => team.NumberOfPlayers); }
        }
        
        public bool IsGameFull
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Players.Count() >= TotalNumberOfPlayers; }
        }

        /// <summary>
        /// Browsable(false) is the System.ComponentModel flag that hides this property from
        /// property grids and designers.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
        public bool IsGameStarted { get; private set; }
        public bool IsPreGameStarted { get; private set; }

        [Ixtarex.Templates.TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public bool IsGameFinished { get; private set; }

        #endregion

        private int playerMinCount;

        public int PlayerMinCount
        {
            set { playerMinCount = value; }
        }

        private int playerMinCountToStartGame;

        public int PlayerMinCountToStartGame
        {
            set { playerMinCountToStartGame = value; }
        }

        private bool fillGameWithBots;

        public bool FillGameWithBots
        {
            set { fillGameWithBots = value; }
        }

        private bool canPlayerMidJoin;

        public bool CanPlayerMidJoin
        {
            set { canPlayerMidJoin = value; }
        }

        private bool isInBeginnerMode;

        public bool IsInBeginnerMode
        {
            get { return isInBeginnerMode; }
            set { isInBeginnerMode = value; }
        }

        private int beginnerModeMaxGameCount;

        public int BeginnerModeMaxGameCount
        {
            set { beginnerModeMaxGameCount = value; }
        }

        private float beginnerModeAllyStatModifier;

        public float BeginnerModeAllyStatModifier
        {
            set { beginnerModeAllyStatModifier = value; }
        }

        private float beginnerModeEnemyStatModifier;

        public float BeginnerModeEnemyStatModifier
        {
            set { beginnerModeEnemyStatModifier = value; }
        }

        private float beginnerModeNeutralStatModifier;

        public float BeginnerModeNeutralStatModifier
        {
            set { beginnerModeNeutralStatModifier = value; }
        }

        private string mobaRecallSkillTemplate;

        [FileName("All", "*.tx")]
        public string MOBARecallSkillTemplate
        {
            set { mobaRecallSkillTemplate = value; }
        }

        private string coopReviveSkillTemplate;

        [FileName("All", "*.tx")]
        public string COOPReviveSkillTemplate
        {
            set { coopReviveSkillTemplate = value; }
        }

        private List<string> BotFakeNames;

        private string botFakeNamesFile;

        public string BotFakeNamesFile
        {
            set { botFakeNamesFile = value; }
        }

        private bool simulateOnline;

        public bool SimulateOnline
        {
            set { simulateOnline = value; }
        }

        private bool UsingDebugMobaLevel;

        private int pingGoodThreshold;

        public int PingGoodThreshold
        {
            set { pingGoodThreshold = value; }
        }

        private int pingAverageThreshold;

        public int PingAverageThreshold
        {
            set { pingAverageThreshold = value; }
        }

        private float pingInterval;

        public float PingInterval
        {
            set { pingInterval = value; }
        }

        bool wonSent;

        /// <summary>
        /// The latency to the server, in milliseconds.
        /// </summary>
        public int PingValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return pingValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { pingValue = value; }
        }

        public int PingSampleCount
        {
            set { pingSampleCount = value; }
        }

        int winningTeam;
        string winningTeamName;
        string backupRoomId;

        /// <summary>
        /// Declared best to worst, so the underlying values are Good = 0, Average = 1 and Bad = 2,
        /// and a larger value always means worse latency. Reordering the members changes every
        /// comparison or stored number that depends on this order.
        /// </summary>
        public enum LatencyCondition
        {
            Good,
            Average,
            Bad
        }

        /// <summary>
        /// Starts as Good, the zero member, until something assigns it. The setter is private, so
        /// only this class can change the condition.
        /// </summary>
        public LatencyCondition LatencyConditionValue { get; private set; }

        public FactionComponent WinningFaction;

        private static int LabelId;

        private float pingTimer;

        /// <summary>
        /// Starts at DateTime.MinValue, so the first time gap measured from it is very large and
        /// not a real round trip.
        /// </summary>
        DateTime previousPingTime;

        private int pingValue;
        private int pingSampleCount;
        /// <summary>
        /// Null until it is allocated. The array and pingSampleIndex must both be set up before any
        /// sample is written.
        /// </summary>
        private int[] pingSamples;
        private int pingSampleIndex;

        /// <summary>
        /// Private setter: only this class decides which player is the local one.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public PlayerComponent MyPlayer { get; private set; }

        private List<string> availableHeroesUniqueId;

        public List<string> AvailableHeroesUniqueId
        {
            set { availableHeroesUniqueId = value; }
        }

        public bool OwnCharacter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
        }

        /// <summary>
        /// Holds default(DateTime) until the private setter runs. Code reading it before then must
        /// not treat that value as a real start time.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// Same rule as StartTime: default(DateTime) until set, and only this class can set it.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public DateTime EndTime { get; private set; }

        private Ixtarex.Engine.Time offsetTime;

        private Ixtarex.Engine.Time OffsetTime
        {
            set { offsetTime = value; }
        }

        private int delayForReadycheckingMS;

        public int DelayForReadycheckingMS
        {
            set { delayForReadycheckingMS = value; }
        }

        private int delayForHeroSelectionMS;

        public int DelayForHeroSelectionMS
        {
            set { delayForHeroSelectionMS = value; }
        }

        private int graceDelayTimeToJoinRoom;

        public int GraceDelayTimeToJoinRoom
        {
            set { graceDelayTimeToJoinRoom = value; }
        }

        private int forcePreStartDelay;

        public int ForcePreStartDelay
        {
            set { forcePreStartDelay = value; }
        }

        private int countdownBeforeStartingMS;

        public int CountdownBeforeStartingMS
        {
            set { countdownBeforeStartingMS = value; }
        }

        private int clientTimeoutDelay;

        public int ClientTimeoutDelay
        {
            set { clientTimeoutDelay = value; }
        }

        private Ixtarex.Engine.Time delayForBotInput;

        public Ixtarex.Engine.Time DelayForBotInput
        {
            set { delayForBotInput = value; }
        }

        private bool automaticRespawn;

        private float respawnHealthPercentage;

        public bool AutomaticRespawn
        {
            set { automaticRespawn = value; }
        }

        public float RespawnHealthPercentage
        {
            set { respawnHealthPercentage = value; }
        }

        #region Multiplayer MOBA Settings

        /// <summary>
        /// Private setter: only this class assigns the local character.
        /// </summary>
        public GameObject MyCharacter { get; private set; }

        private bool isChampionSpawned;
        private bool myCharacterRequested;
        #endregion Multiplayer MOBA Settings

        public bool IsJoinableOverride
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
        }

        GameObject playersGameObjectContainer;

        /// <summary>
        /// Public to read but private to write, so other components cannot replace the container.
        /// </summary>
        public GameObject PlayersGameObjectContainer
        {
            get { return playersGameObjectContainer; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { playersGameObjectContainer = value; }
        }

        private List<PlayerComponent> players;

        /// <summary>
        /// The running match's data (a MOBAMatchData once initialized); null before.
        /// </summary>
        public object MatchData { get; set; }

        /// <summary>
        /// The number of heroes each player brings to the match, set by the template.
        /// </summary>
        public int NumberOfHeroes { get; set; }

        /// <summary>
        /// The match's players: those under the players' container (made there on the server, synchronized there on a client).
        /// </summary>
        public IEnumerable<PlayerComponent> Players
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return PlayersGameObjectContainer == null ? Enumerable.Empty<PlayerComponent>() : PlayersGameObjectContainer.Children.SelectMany(child => child.GetComponents<PlayerComponent>()); }
        }

        /// <summary>
        /// Never null: callers can enumerate the result without a null check. An empty result is a
        /// valid answer, not a failure.
        /// </summary>
        public IEnumerable<PlayerComponent> ConnectedPlayers
        {
            get
            {
                return Enumerable.Empty<PlayerComponent>();
            }
        }

        /// <summary>
        /// Same rule as ConnectedPlayers: the result is always an enumerable, possibly empty, and
        /// never null.
        /// </summary>
        public IEnumerable<PlayerComponent> BotPlayers
        {
            get
            {
                return Players.Where(player => player.IsBot);
            }
        }

        /// <summary>
        /// Both tracking flags start as false, the same as the default for a bool field.
        /// </summary>
        bool trackClientStart = false;
        bool trackClientEnd = false;
        
        public event EventHandler<GameInteractionEventArgs> OnTrackCharacterDeathEvent;
        public event EventHandler<GameInteractionEventArgs> OnTrackProgressionDeathEvent;
        public event EventHandler<GameInteractionEventArgs> OnTrackProgressionDisconnectEvent;
        private bool isReconnect;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTrackProgressionDeath(object sender, CharacterComponent.TrackProgressionDeathEventArgs args)
        {
            
        }

        /// <summary>
        /// Gets fired when a player is ready
        /// </summary>
        public event EventHandler OnPlayerReady;

        /// <summary>
        /// Gets fired when a all connectedPlayer are ready
        /// </summary>
        public event EventHandler OnAllPlayersRunning;

        /// <summary>
        /// Gets fired when the level is loaded.
        /// </summary>
        [Scriptable]
        public event EventHandler OnLevelLoaded;

        [Scriptable]
        public event EventHandler OnStartMultiplayerGame;
        [Scriptable]
        public event EventHandler OnClientReconnection;

        [Scriptable]
        public event EventHandler OnPreStartMultiplayerGame;

        [Scriptable]
        public event EventHandler OnEndMultiplayerGame;

        [Scriptable]
        public event EventHandler<CountdownUpdateEvent> OnCountdownUpdate;
        
        public event EventHandler OnEnterMobaBeginnerMode;

        [Scriptable]
        public event EventHandler<GenericMessageEvent> OnGenericMultiplayerEvent;

        public event EventHandler<PlayerActivityState> OnPlayerActivityStateChangedEvent;

        /// <summary>
        /// Declared as a plain Action rather than EventHandler. Subscribers get the sync type and
        /// the requesting source, but no sender object.
        /// </summary>
        public event System.Action<InitialSynchronizationType, RemoteSource> InitialSynchronizationRequested;

        public event EventHandler OnMultiplayerFirstFrameProcessed;
        public event EventHandler OnMultiplayerServerStartReconnection;

        private bool canProcessSynchronizationPacket;
        private DateTime lastSyncPacketReceived;

        /// <summary>
        /// The multiplayer component that is running, set from its creation to its stop.
        /// </summary>
        private static MultiplayerComponent current;

        /// <summary>
        /// Debug switches of the match flow, set from the client component's debug panel: the
        /// transaction server kept out of matchmaking, a local remote server, an overridden
        /// matchmaking server id, and the room-not-found popup.
        /// </summary>
        public static bool PrivatelyExcludeTransactionServer { get; set; }
        public static bool UseLocalRemoteServer { get; set; }
        public static bool OverrideMatchmakingServerId { get; set; }
        public static bool EnableRoomNotFoundPopup { get; set; }

        /// <summary>
        /// Whether the player is a human still connected to the match.
        /// </summary>
        public bool HumanPlayersConnected(PlayerComponent player)
        {
            return player != null && !player.IsBot && player.IsConnected;
        }

        /// <summary>
        /// Whether a player has won the match: winner is the first player of the winning faction,
        /// null before the match has a winner.
        /// </summary>
        public bool HasPlayerWonTheMatch(out PlayerComponent winner)
        {
            winner = WinningFaction == null ? null : Players.FirstOrDefault(player => player.Faction == WinningFaction);
            return winner != null;
        }

        /// <summary>
        /// The running multiplayer component, or null when none was created.
        /// </summary>
        public static MultiplayerComponent Get()
        {
            return current;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            current = this;
            PlayersGameObjectContainer = GameObject;
        }

        /// <summary>
        /// Sends a request and its data to the match server over the running client's link and
        /// answers the reply's data; Connection.SendRequestAsync tells how a refusal, a timeout or
        /// a lost connection ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Threading.Tasks.Task<JObject> SendRequestAsync(JObject data, string action, CancellationToken ct = default(CancellationToken))
        {
            return GameClientComponent.Get().CurrentClientLink.Connection.SendRequestAsync(action, data, ct);
        }

        /// <summary>
        /// Server-side reconnection: the character is given back to its player.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreatePlayerCharacter(GameObject character)
        {
            AssignPlayerCharacter(character);
        }

        /// <summary>
        /// The side and the source the next remote call is meant for alone (set by
        /// SetFilteredRemote, cleared by ClearFilteredRemote); none by default.
        /// </summary>
        public RemoteAttribute.Permission? FilteredRemoteSide { get; private set; }
        public RemoteSource FilteredRemoteSource { get; private set; }

        /// <summary>
        /// The following remote call is sent only to that source, on that side.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFilteredRemote(RemoteAttribute.Permission side, RemoteSource source)
        {
            FilteredRemoteSide = side;
            FilteredRemoteSource = source;
        }

        /// <summary>
        /// The remote calls go to every source again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearFilteredRemote()
        {
            FilteredRemoteSide = null;
            FilteredRemoteSource = null;
        }

        /// <summary>
        /// Joins the match room of that id for the mode and difficulty through the match server
        /// and answers its reply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Threading.Tasks.Task<JObject> JoinRoom(string roomId, GameMode gameMode, Difficulty difficulty)
        {
            JObject req = new JObject();
            req["roomId"] = roomId;
            req["gameMode"] = (int)gameMode;
            req["difficulty"] = (int)difficulty;
            return SendRequestAsync(req, "joinRoom");
        }

        /// <summary>
        /// Tells the match server the hero the player's avatar shows in the MOBA lobby.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NativeSetMobaAvatarHero(string heroId)
        {
            JObject req = new JObject();
            req["heroId"] = heroId;
            _ = SendRequestAsync(req, "setMobaAvatarHero");
        }

        /// <summary>
        /// On the server: a player for each connection, the fight's end heard, and the match waits for its players; on a
        /// client, the first synchronization frame awaited.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            if (World.Server == null)
            {
                // A client asks its synchronization for the first frame it reads: the match's objects are then in step.
                multiSync = World.Root.GetComponent<GameSynchronizationComponent>(true);
                if (multiSync != null)
                {
                    LevelStreamerEvents.RaiseFirstSynchronizationRequested();
                    multiSync.MultiplayerFirstSynchronizationProcessed += MultiSync_Synchronized;
                    multiSync.OnMOBAFirstSyncFrameRequested();
                }
                return;
            }
            fightManager = World.Root.GetComponent<FightManagerComponent>(true);
            if (fightManager != null)
                fightManager.FightOverEvent += MultiplayerGameFinished;
            InitWaitingForPlayersState();
            World.Server.ConnectionAdded += Server_ConnectionOpened;
            foreach (Connection connection in World.Server.Connections ?? Enumerable.Empty<Connection>())
                Server_ConnectionOpened(World.Server, connection);
            InitQuickChat();
        }

        /// <summary>
        /// The phase of the match the server runs (None before it starts, StartGameLoading once the game is on).
        /// </summary>
        private GameMatchmakingComponent.MultiplayerLobbyState matchState;

        /// <summary>
        /// The client's first synchronization frame is processed: told once, to the level's streaming and to the match's listeners.
        /// </summary>
        private void MultiSync_Synchronized()
        {
            multiSync.MultiplayerFirstSynchronizationProcessed -= MultiSync_Synchronized;
            LevelStreamerEvents.RaiseFirstSynchronizationProcessed();
            OnMultiplayerFirstFrameProcessed?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GameplayServerLink_Disconnected(object sender, EventArgs e)
        {
            
        }

        public bool CanProcessSynchronizationPacket
        {
            set { canProcessSynchronizationPacket = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPlayerCreated(Ixtarex.Util.IRoutedEventNode sender, PlayerEventArgs e)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPlayerDestroyed(Ixtarex.Util.IRoutedEventNode sender, PlayerEventArgs e)
        {
            
        }

        /// <summary>
        /// Shared argument type for the tracking events. Which members hold values depends on the
        /// constructor used. Every setter is private, so a payload cannot change after it is built.
        /// </summary>
        public class GameInteractionEventArgs : EventArgs
        {
            public DamageReceivedEventArgs Attacker { get; private set; }

            public HealthComponent Killed { get; private set; }

            public IEnumerable<PlayerComponent> Players { get; private set; }

            public string ClientId { get; private set; }

            public string RoomId { get; private set; }

            public Ixtarex.Engine.Time TotalTime { get; private set; }

            public string Reason { get; private set; }

            public PlayerComponent Player { get; private set; }

            /// <summary>
            /// Payload for kill events: sets Attacker and Killed and leaves Player and Reason null.
            /// Handlers that get both kinds of payload must check which pair is filled before
            /// reading it.
            /// </summary>
            public GameInteractionEventArgs(DamageReceivedEventArgs attacker, HealthComponent killed, IEnumerable<PlayerComponent> players, string clientId, string roomId, Ixtarex.Engine.Time totalTime)
            {
                Attacker = attacker;
                Killed = killed;
                Players = players;
                ClientId = clientId;
                RoomId = roomId;
                TotalTime = totalTime;
            }

            /// <summary>
            /// Payload for player events: sets Player and Reason and leaves Attacker and Killed
            /// null. Both constructors set Players, ClientId, RoomId and TotalTime.
            /// </summary>
            public GameInteractionEventArgs(PlayerComponent player, IEnumerable<PlayerComponent> players, string reason, string clientId, string roomId, Ixtarex.Engine.Time totalTime)
            {
                Player = player;
                Players = players;
                Reason = reason;
                ClientId = clientId;
                RoomId = roomId;
                TotalTime = totalTime;
            }
        }

        /// <summary>
        /// Counts come in pairs with A and B suffixes, one value for each side. The properties can
        /// only be written, so consumers of the event cannot read them back through these members.
        /// </summary>
        public class StartGSMatchMakingEventArgs : EventArgs
        {
            string clientIDField;
            string matchGUIDField;
            int nbBotsAField;
            int nbBotsBField;
            int nbUserAField;
            int nbUserBField;
            int nbAvgAField;
            int nbAvgBField;

            public string ClientID
            {
                set { clientIDField = value; }
            }

            public string MatchGUID
            {
                set { matchGUIDField = value; }
            }

            public int NbBotsA
            {
                set { nbBotsAField = value; }
            }

            public int NbBotsB
            {
                set { nbBotsBField= value; }
            }

            public int NbUserA
            {
                set { nbUserAField= value; }
            }

            public int NbUserB
            {
                set { nbUserBField= value; }
            }

            public int NbAvgA
            {
                set { nbAvgAField = value; }
            }

            public int NbAvgB
            {
                set { nbAvgBField = value; }
            }

            public StartGSMatchMakingEventArgs(string cId, string mUid) { }
            public StartGSMatchMakingEventArgs() { }
        }

        public event EventHandler<StartGSMatchMakingEventArgs> StartGSMatchMakingEvent;

        /// <summary>
        /// A CancellationTokenSource cannot be reset once it is cancelled. Each new pending state
        /// change needs a fresh source, or it will be seen as cancelled from the start.
        /// </summary>
        CancellationTokenSource pendingWaitingForPlayersStateChangeTokenSource;
        bool isRollingBackToWaitingForPlayers;
        bool isForcePreStartPending;
        bool isFinalisingMatchmaking;
        bool isMatchmakingFinalised;

        /// <summary>
        /// The server runs the match's phases: waiting for players (bots then fill the empty places), character
        /// selection, the countdown, then the game; each phase lasts its template-set delay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            if (World.Server == null || DateTime.UtcNow < CurrentLobbyStateEndTime && !(matchState == GameMatchmakingComponent.MultiplayerLobbyState.WaitingForPlayers && IsGameFull))
            {
                if (matchState == GameMatchmakingComponent.MultiplayerLobbyState.StartGameCountdown)
                    SetGameCountdownState();
                return;
            }
            switch (matchState)
            {
                case GameMatchmakingComponent.MultiplayerLobbyState.WaitingForPlayers:
                    for (int place = Players.Count(); fillGameWithBots && place < TotalNumberOfPlayers; place++)
                        AddBot();
                    SwitchToCharacterSelectionScreen();
                    break;
                case GameMatchmakingComponent.MultiplayerLobbyState.CharacterSelection:
                    foreach (PlayerComponent player in Players.Where(HumanPlayersConnected))
                        SelectDefaultHeroForPlayer(player);
                    SelectBotsHero();
                    PreStartGame();
                    break;
                case GameMatchmakingComponent.MultiplayerLobbyState.StartGameCountdown:
                    StartMultiplayerGame();
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SwitchToCharacterSelectionScreen()
        {
            matchState = GameMatchmakingComponent.MultiplayerLobbyState.CharacterSelection;
            CurrentLobbyStateEndTime = DateTime.UtcNow.AddMilliseconds(delayForHeroSelectionMS);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMobaCharacterSelectionScreen()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMobaCustomMatchCharacterSelectionScreen()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateCoopCharacterSelectionScreen()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopPingOnAllConnection() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopPingOnConnection(Connection connection) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartPingOnAllConnection(bool isLoadingPing = false) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartPingOnConnection(Connection connection, bool isLoadingPing = false) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitWaitingForPlayersState()
        {
            matchState = GameMatchmakingComponent.MultiplayerLobbyState.WaitingForPlayers;
            CurrentLobbyStateEndTime = DateTime.UtcNow.AddMilliseconds(graceDelayTimeToJoinRoom);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitCustomMobaMatch()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitCoopMode()
        {
            
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckTimeout()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckClientTimeOut()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdatePlayersActivity()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetPlayerAFKActivity(RemoteSource peer) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetPlayerOOAActivity(RemoteSource peer) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateLastSyncPacketTime()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdatePing()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            if (current == this)
                current = null;
            if (multiSync != null)
                multiSync.MultiplayerFirstSynchronizationProcessed -= MultiSync_Synchronized;
            if (fightManager != null)
                fightManager.FightOverEvent -= MultiplayerGameFinished;
            if (World.Server != null)
                World.Server.ConnectionAdded -= Server_ConnectionOpened;
        }

        /// <summary>
        /// The RemoteSource parameter comes last and defaults to null, so local callers can leave
        /// it out. The remote methods below follow the same pattern.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.CLIENT, RemoteAttribute.Permission.BOTH, false, false)]
        public void PingServer(RemoteSource source = null) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.CLIENT, RemoteAttribute.Permission.BOTH, true, false)]
        public void RequestInitialSynchronization(InitialSynchronizationType syncType, bool connectPlayer = false, RemoteSource source = null) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestClearCache() { }

        /// <summary>
        /// All is the zero member, so an unassigned or default InitialSynchronizationType means All.
        /// Reordering the members changes that default.
        /// </summary>
        public enum InitialSynchronizationType { All, PropertyOnly, CurrentStateOnly }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConnectPlayer(PlayerComponent player)
        {
            player.ConnectPlayer();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddSummonerSkills(CharacterComponent character) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCharacterDeath(object sender, DamageReceivedEventArgs e)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.SERVER, RemoteAttribute.Permission.CLIENT, true, false)]
        public void BroadcastPlayerCharacterDeath(GameObject deadCharacter, Ixtarex.Engine.Time respawnDelay) { }

        /// <summary>
        /// The character made for its player (the one whose character it is) becomes the player's:
        /// a player's champion in the player's faction, synchronized to the clients.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitialAssignPlayerCharacter(GameObject character)
        {
            PlayerComponent player = Players.First(p => p.CharacterObject == character);
            CharacterComponent champion = character.GetComponent<CharacterComponent>();
            champion.IsPlayer = true;
            champion.CharacterType = CharacterType.Champion;
            if (player.Faction != null)
            {
                champion.SetFaction(player, player.Faction);
                // Started in its spawn with no faction, the champion tells its spawn again: its faction takes it.
                champion.BroadcastCharacterSpawnedEvent();
            }
            // The champion goes to the clients with the skills it was given below it.
            SynchronizationComponent synchronization = World.Root.GetComponent<SynchronizationComponent>(true);
            foreach (GameObject part in new[] { character }.Concat(character.Children))
                synchronization?.AllowSynchronization(part, true);
        }

        /// <summary>
        /// The server makes the player's champion (the match's player template, else its selected
        /// hero's: a hero of the champions table as the game's base character taking the hero's id, any
        /// other id as its template) where the player's faction stands, at the hero's level, and gives it
        /// to the player.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SpawnPlayerCharacter(PlayerComponent player)
        {
            GameObject place = player.Faction != null ? player.Faction.GameObject : GameObject;
            GameManager.Gameplay gameplay = new GameManager.Gameplay(World);
            int zeroBasedLevel = System.Math.Max(player.SelectedHeroLevel - 1, 0);
            CharacterComponent character = playerTemplate != null ? gameplay.SpawnCharacter(player.SelectedHeroId, playerTemplate, place.WorldPosition, place.WorldRotation, zeroBasedLevel, null)
                : gameplay.SpawnHero(player.SelectedHeroId, place.WorldPosition, place.WorldRotation, 0, zeroBasedLevel, null);
            if (character == null)
            {
                Log.Error("Could not spawn the champion " + player.SelectedHeroId + " of " + player.GameObject.Name, "Multiplayer");
                return;
            }
            player.CharacterObject = character.GameObject;
            InitialAssignPlayerCharacter(character.GameObject);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPlayerActivityStateChanged(object sender, PlayerActivityState e)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssignPlayerCharacter(GameObject character)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MyPlayerCharacterChangedEvent(object sender, GameObject newCharacter)
        {
            // The player plays its champion: the level's main character, which the player's camera (made once from
            // the match's camera template) follows.
            if (newCharacter == null)
                return;
            World.Root.GetComponent<MainCharacterManagerComponent>(true)?.Attach(newCharacter.GetComponent<CharacterComponent>());
            string file = playerCamera == null && playerCameraTemplate != null ? GameApplication.FindDataFile(playerCameraTemplate) : null;
            if (file != null)
            {
                using (var stream = TemplateReader.FileOpenRead(file))
                    playerCamera = World.Instantiate(World.ReadTemplate(stream, file), null);
                playerCamera.GetComponent<TopDownCameraComponent>(true).MainTopDownCamera = true;
                playerCamera.Parent = GameObject;
            }
        }

        /// <summary>
        /// The player's camera, made from the match's camera template once the player plays its champion.
        /// </summary>
        private GameObject playerCamera;

        /// <summary>
        /// A client hears which of the match's players (by its object's name) is its own (the synchronization never
        /// sends a player's federation id): the match's own player (MyPlayer), whose champion it plays once the champion
        /// is synchronized.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.SERVER, RemoteAttribute.Permission.CLIENT, true, false)]
        public void SetMyPlayer(string playerName)
        {
            MyPlayer = Players.First(player => player.GameObject.Name == playerName);
            MyPlayer.CharacterChangedEvent += MyPlayerCharacterChangedEvent;
            MyPlayerCharacterChangedEvent(MyPlayer, MyPlayer.CharacterObject);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PreStartGame()
        {
            IsPreGameStarted = true;
            matchState = GameMatchmakingComponent.MultiplayerLobbyState.StartGameCountdown;
            CurrentLobbyStateEndTime = DateTime.UtcNow.AddMilliseconds(countdownBeforeStartingMS);
            new RemoteCallContext(this, false, "MultiplayerComponent.BroadcastPreStartMultiplayerGame").Invoke(isInBeginnerMode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.CLIENT, RemoteAttribute.Permission.SERVER, true, false)]
        public void GetGamePendingResult(RemoteSource source = null)
        {
            
        }

        /// <summary>
        /// The end of the match goes to that client (null: every client).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BroadcastEndFightToClient(RemoteSource source)
        {
            new RemoteCallContext(this, false, "MultiplayerComponent.BroadcastEndMultiplayerGame").InvokeFor(source);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReconnectToInProgressGame()
        {
            
        }

        /// <summary>
        /// The clients are told each whole second left of the countdown, once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetGameCountdownState()
        {
            int secondsLeft = (int)System.Math.Ceiling((CurrentLobbyStateEndTime - DateTime.UtcNow).TotalSeconds);
            if (secondsLeft == lastCountdownSent)
                return;
            lastCountdownSent = secondsLeft;
            new RemoteCallContext(this, false, "MultiplayerComponent.BroadcastCountdownUpdate").Invoke(secondsLeft);
        }

        private int lastCountdownSent;

#pragma warning disable 67
        /// <summary>
        /// Every member can only be written, so instances are built with the parameterless
        /// constructor and then filled in through the setters.
        /// </summary>
        public class ClientMobaInteractionEventArgs : EventArgs
        {
            int afkTime;
            public int AFKTime { set { afkTime = value; } }

            IEnumerable<PlayerComponent> players;
            public IEnumerable<PlayerComponent> Players { set { players = value; } }

            int joinEvent;
            public int JoinEvent { set { joinEvent = value; } }

            Ixtarex.Engine.Time loadingTime;
            public Ixtarex.Engine.Time LoadingTime { set { loadingTime = value; } }

            int lobby;
            public int Lobby { set { lobby = value; } }

            string matchGUID;
            public string MatchGUID { set { matchGUID = value; } }

            Game.Tracking.MobaAction mobaAction;
            public Game.Tracking.MobaAction MobaAction { set { mobaAction = value; } }

            Game.Tracking.Result result;
            public Game.Tracking.Result Result { set { result = value; } }

            Ixtarex.Engine.Time timeSpentSec;
            public Ixtarex.Engine.Time TimeSpent { set { timeSpentSec = value; } }

            Game.Tracking.T_GameMode gameMode;
            public Game.Tracking.T_GameMode GameMode { set { gameMode = value; } }

            Difficulty difficulty;
            public Difficulty Difficulty { set { difficulty = value; } }

            string talentList;
            public string TalentList { set { talentList = value; } }

            string coopBossId;
            public string CoopBossId { set { coopBossId = value; } }

            public ClientMobaInteractionEventArgs() { }
        }
#pragma warning restore 67
        
        public event EventHandler<ClientMobaInteractionEventArgs> ClientMobaInteractionEvent;

        /// <summary>
        /// Allow the server to throw a prestart to all player
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.SERVER, RemoteAttribute.Permission.CLIENT, true, false)]
        public void BroadcastPreStartMultiplayerGame(bool isBeginnerMode)
        {
            IsPreGameStarted = true;
            OnPreStartMultiplayerGame?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Seeds the level's shared random source (GameplayComponent.globalRandom) with the match's seed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMatchSeed(int seed)
        {
            World.Root.GetComponent<GameplayComponent>(true)?.globalRandom.Reinitialize(seed);
        }

        /// <summary>
        /// The server starts the game, here and on every client.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void StartMultiplayerGame()
        {
            matchState = GameMatchmakingComponent.MultiplayerLobbyState.StartGameLoading;
            IsGameStarted = true;
            StartTime = DateTime.UtcNow;
            AssignFactionToPlayers();
            foreach (PlayerComponent player in Players.ToList())
                SpawnPlayerCharacter(player);
            // Each human player's program hears which player is its own before the game starts there.
            foreach (PlayerComponent player in Players.Where(player => HumanPlayersConnected(player) && player.Connection != null).ToList())
                new RemoteCallContext(this, false, "MultiplayerComponent.SetMyPlayer").InvokeFor(new RemoteSource(player.Connection.ControlChannel), player.GameObject.Name);
            SendBroadcastStartMultiplayerGame();
            OnStartMultiplayerGame?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void UpdateCountdown(int value)
        {
            OnCountdownUpdate?.Invoke(this, new CountdownUpdateEvent { NewValue = value });
        }

        /// <summary>
        /// The start of the game goes to that client (null: every client).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendBroadcastStartMultiplayerGame(RemoteSource source = null)
        {
            new RemoteCallContext(this, false, "MultiplayerComponent.BroadcastStartMultiplayerGame").InvokeFor(source);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.SERVER, RemoteAttribute.Permission.CLIENT, true, false)]
        public void BroadcastStartMultiplayerGame()
        {
            Log.Info("The match starts with " + Players.Count() + " players", "Multiplayer");
            IsGameStarted = true;
            StartTime = DateTime.UtcNow;
            OnStartMultiplayerGame?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.SERVER, RemoteAttribute.Permission.CLIENT, true, false)]
        public void BroadcastEndMultiplayerGame()
        {
            Log.Info("The match is over", "Multiplayer");
            IsGameFinished = true;
            EndTime = DateTime.UtcNow;
            OnEndMultiplayerGame?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.SERVER, RemoteAttribute.Permission.CLIENT, true, false)]
        public void BroadcastCountdownUpdate(int value)
        {
            UpdateCountdown(value);
        }

        /// <summary>
        /// NewValue can only be written, so whoever raises the event sets it after construction.
        /// </summary>
        [Scriptable]
        /// <summary>
        /// Whether the match's countdown shows on the HUD.
        /// </summary>
        public enum MultiplayerCountdownState
        {
            Inactive,
            Visible
        }

        public MultiplayerCountdownState CountdownState { get; set; }

        /// <summary>
        /// The place of the player's skill the match opened last.
        /// </summary>
        public SkillComponent.SkillHudPositionId SkillHudPos { get; private set; }

        public void SetSkillHudPos(SkillComponent.SkillHudPositionId hudPosition)
        {
            SkillHudPos = hudPosition;
        }

        /// <summary>
        /// Whether this component runs on the match's authority (the server).
        /// </summary>
        public bool IsTriggeredOnAuthority
        {
            get { return World != null && World.Server != null; }
        }

        public class CountdownUpdateEvent : EventArgs
        {
            int newValue;

            public int NewValue { set { newValue = value; } get { return newValue; } }

            /// <summary>
            /// The round's countdown has run out.
            /// </summary>
            public bool RoundCountdownEnded { get { return newValue <= 0; } }

            public CountdownUpdateEvent() { }
        }

        /// <summary>
        /// Message can only be written, so the raiser sets it after construction, the same way as
        /// CountdownUpdateEvent.
        /// </summary>
        [Scriptable]
        public class GenericMessageEvent : EventArgs
        {
            string messageField;

            public string Message { set { messageField = value; } }

            public GenericMessageEvent() { }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void GenericMultiplayerEvent(string message)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.SERVER, RemoteAttribute.Permission.CLIENT, true, false)]
        public void BroadcastGenericMultiplayerEvent(string message)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.CLIENT, RemoteAttribute.Permission.BOTH, true, false)]
        public void GetGameTimeServer(RemoteSource source = null)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.SERVER, RemoteAttribute.Permission.BOTH, false, false)]
        public void SendGameTimeServer(float gameTime)
        { }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Connection_StateChanged(object connectionObj, Connection.ConnectionState previousState, Connection.ConnectionState newState)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Server_ConnectionClosed(object sender, Connection connection)
        { }

        /// <summary>
        /// A connection is a human player of the match, made under the players' container and initialized with the
        /// connection's federation id and its profile: on a server that is played on (not headless) the program's own
        /// profile, when the connection is its player's, makes that player the match's own (MyPlayer). The match's
        /// character selection gives it its default hero, and its room's user info its name. A connection is taken only while
        /// the match waits for its players and has a place left: one that comes later is closed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Server_ConnectionOpened(object sender, Connection connection)
        {
            if (matchState != GameMatchmakingComponent.MultiplayerLobbyState.WaitingForPlayers || IsGameFull)
            {
                Log.Info("The match has no place left: the client at " + connection.RemoteEndPoint + " is not taken", "Multiplayer");
                connection.Close();
                return;
            }
            PlayerComponent player = new PlayerComponent { Connection = connection };
            new GameObject("Player" + Players.Count(), player) { Parent = PlayersGameObjectContainer };
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            player.InitHumanPlayer(connection.FedId, !World.Headless && profile != null && profile.FedId.Equals(connection.FedId) ? profile : null, GameManager.GameMode, connection, false);
            SetPlayerInfoFromRoomUserInfo(player);
            if (player.IsLocalPlayer)
                MyPlayer = player;
            ConnectPlayer(player);
        }

        /// <summary>
        /// A human player takes the name its program joined the match's room with and the champion it picked there
        /// (none when the server does not know the room's user of its connection: the match's default hero then).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPlayerInfoFromRoomUserInfo(PlayerComponent player)
        {
            Ixtarex.OnlinePlatform.RoomUser roomUser = ServerManager.GetRoomUser(World, player.Connection.FedId);
            if (roomUser != null)
            {
                player.PlayerName = roomUser.Name;
                player.SelectedHeroId = (string)(roomUser["selected_hero_id"] as JToken);
            }
        }

        private bool startMatchWarningTriggered;
        private bool isBroadcastingStartMatchError;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BroadcastStartMatchError()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadBotFakeNames()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddGenericBot(bool readyConfirm) { }

        /// <summary>
        /// botInfo is a Newtonsoft JToken. The other overload, which takes only readyConfirm, is
        /// chosen when there is no JSON node to pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddGenericBot(JToken botInfo, bool isMobaBot) { }

        /// <summary>
        /// A bot takes an empty place of the match, named from PlayerAINames when it has one for that place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddBot()
        {
            int place = Players.Count();
            PlayerComponent bot = new PlayerComponent { IsBot = true };
            new GameObject("Player" + place, bot) { Parent = PlayersGameObjectContainer };
            bot.PlayerName = playerAINames != null && place < playerAINames.Count ? playerAINames[place] : null;
            bot.InitBotPlayer();
        }

        /// <summary>
        /// The bot takes the default hero; marked as ready, its readiness is told.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectHeroForBot(PlayerComponent botPlayer, bool markAsReady)
        {
            SelectDefaultHeroForPlayer(botPlayer);
            if (markAsReady)
                OnPlayerReady?.Invoke(botPlayer, EventArgs.Empty);
        }

        /// <summary>
        /// A player who chose no hero takes the match's default one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectDefaultHeroForPlayer(PlayerComponent player)
        {
            if (string.IsNullOrEmpty(player.SelectedHeroId))
                player.SelectedHeroId = defaultCharacterTemplate;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MakeChampionSelectionForPlayer(PlayerComponent player)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void SelectBotsHero()
        {
            foreach (PlayerComponent bot in BotPlayers)
                SelectHeroForBot(bot, true);
        }

        /// <summary>
        /// Each human player still connected gets its result on its own program: a win or a loss, and what its team's
        /// score moves by (GetTeamEloScore), go to its connection as ApplyMobaMatchResult of the game definition's
        /// profile, which on that program is its player's own. A profile the match holds here (the program's own on a
        /// server played on) also ends its MOBA match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseOnEachProfile(object sender, FightOverEventArgs e)
        {
            int capReduction = (World.Server as GameServerComponent)?.MOBAEloScoreCapReduction ?? 0;
            foreach (PlayerComponent player in Players.Where(HumanPlayersConnected).ToList())
            {
                GetTeamEloScore(player.Faction, out int winningScore, out int loosingScore, capReduction);
                bool won = player.Faction == WinningFaction;
                World.Synchronization.SendRPC(new RPC("PlayerProfileComponent.ApplyMobaMatchResult", PlayerProfileComponent.Instance, null, won, won ? winningScore : loosingScore, player.UniqueID), new RemoteSource(player.Connection.ControlChannel));
                if (player.Profile != null)
                    player.Profile.MOBAGameFinished(won);
            }
        }

        /// <summary>
        /// Uses the same A/B pairs as StartGSMatchMakingEventArgs, plus kill counts per side and
        /// the winning team. WinnigTeam is the property name as declared and must be spelled that
        /// way.
        /// </summary>
        public class EndGSEndFightEventArgs : EventArgs
        {
            string clientID;
            string matchGUID;
            int nbBotsAField;
            int nbBotsBField;
            int nbUserAField;
            int nbUserBField;
            int nbAvgAField;
            int nbAvgBField;
            int killsAField;
            int killsBField;
            int winningTeamField;

            public string ClientID
            {
                set { clientID = value; }
            }

            public string MatchGUID
            {
                set { matchGUID = value; }
            }

            public int NbBotsA
            {
                set { nbBotsAField = value; }
            }

            public int NbBotsB
            {
                set { nbBotsBField= value; }
            }

            public int NbUserA
            {
                set { nbUserAField= value; }
            }

            public int NbUserB
            {
                set { nbUserBField= value; }
            }

            public int NbAvgA
            {
                set { nbAvgAField = value; }
            }

            public int NbAvgB
            {
                set { nbAvgBField = value; }
            }

            public int KillsA
            {
                set { killsAField= value; }
            }

            public int KillsB
            {
                set { killsBField= value; }
            }

            public int WinnigTeam
            {
                set { winningTeamField= value; }
            }

            public EndGSEndFightEventArgs(string cId, string mUid) { }

            public EndGSEndFightEventArgs() { }
        }

        public event EventHandler<EndGSEndFightEventArgs> EndGSEndFightEvent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MultiplayerGameFinished(object sender, FightOverEventArgs e)
        {
            // The fight's end is the match's: its winner is kept and every client told.
            WinningFaction = e.WinningFaction;
            IsGameFinished = true;
            EndTime = DateTime.UtcNow;
            BroadcastEndFightToClient(null);
            OnEndMultiplayerGame?.Invoke(this, EventArgs.Empty);
            RaiseOnEachProfile(sender, e);
        }

        /// <summary>
        /// The player plays for the level's faction of that name (none when the level has none).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AssignFactionToPlayer(PlayerComponent player, string factionName)
        {
            player.Faction = World.Root.GetComponentInChildren<FactionComponent>(factionName);
        }

        /// <summary>
        /// The players take the teams' places in the order they joined, each the faction of its
        /// team (the default faction when its team names none).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AssignFactionToPlayers()
        {
            List<PlayerComponent> players = Players.ToList();
            int place = 0;
            foreach (TeamInfos team in multiplayerTeamsInfo ?? new List<TeamInfos>())
                for (int i = 0; i < team.NumberOfPlayers && place < players.Count; i++)
                    AssignFactionToPlayer(players[place++], team.TeamFaction != null ? team.TeamFaction.GameObject.Name : defaultFactionName);
        }

        /// <summary>
        /// What the faction's players' scores move by when it wins (winningScore) and when it loses (loosingScore, negative):
        /// the rating code's (Glicko) update of the team's mean score against its foes' at the default deviation, each change
        /// less capReduction (none below zero).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetTeamEloScore(FactionComponent faction, out int winningScore, out int loosingScore, int capReduction)
        {
            // Out parameters must be assigned on every path out of the method. Both scores start
            // at zero here, so a caller always gets defined values.
            winningScore = 0;
            loosingScore = 0;
            float team = (float)Players.Where(player => player.Faction == faction).Average(player => player.EloScore);
            float foes = (float)Players.Where(player => player.Faction != faction).Average(player => player.EloScore);
            var glicko = new Matchmaking.Glicko();
            glicko.UpdateStats(team, Matchmaking.Glicko.DefaultDeviation, foes, Matchmaking.Glicko.DefaultDeviation, Matchmaking.MatchResult.Win, Matchmaking.Glicko.MinDeviation, out float won, out float wonDeviation);
            glicko.UpdateStats(team, Matchmaking.Glicko.DefaultDeviation, foes, Matchmaking.Glicko.DefaultDeviation, Matchmaking.MatchResult.Lose, Matchmaking.Glicko.MinDeviation, out float lost, out float lostDeviation);
            winningScore = System.Math.Max(0, (int)System.Math.Round(won - team) - capReduction);
            loosingScore = System.Math.Min(0, (int)System.Math.Round(lost - team) + capReduction);
        }

        /// <summary>
        /// The server's quick chat: a list of messages for each team's faction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitQuickChat()
        {
            QuickChatMessages = new Dictionary<FactionComponent, List<ChatMessageInfo>>();
            ResetQuickChat();
        }

        /// <summary>
        /// Stores a message id, not the message text, together with the sender.
        /// </summary>
        public class ChatMessageInfo
        {
            PlayerComponent sender;
            public PlayerComponent Sender { set { sender = value; } get { return sender; } }

            string messageId;
            public string MessageId { set { messageId = value; } get { return messageId; } }
        }

        /// <summary>
        /// A quick-chat message of the player's side reached this program (its sender and its string id).
        /// </summary>
        public event EventHandler<ChatMessageInfo> OnQuickChatMessageReceived;

        /// <summary>
        /// Keyed by faction, so each team's messages are kept in a separate list and one team's
        /// list never holds another team's entries.
        /// </summary>
        Dictionary<FactionComponent, List<ChatMessageInfo>> QuickChatMessages;

        /// <summary>
        /// Each team's faction holds no message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetQuickChat()
        {
            QuickChatMessages.Clear();
            foreach (TeamInfos team in multiplayerTeamsInfo ?? new List<TeamInfos>())
                if (team.TeamFaction != null)
                    QuickChatMessages[team.TeamFaction] = new List<ChatMessageInfo>();
        }

        /// <summary>
        /// The player's quick-chat message (its string id) goes to the match server, which hands it to the player's side.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendQuickChatMessage(string messageId)
        {
            InvokeRemote(nameof(BroadcastQuickChatMessage), Player.Server, messageId);
        }

        /// <summary>
        /// On the server: the message of the player whose connection sent it goes to that player's side.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.CLIENT, RemoteAttribute.Permission.SERVER, true, false)]
        private void BroadcastQuickChatMessage(string messageId, RemoteSource source = null)
        {
            SendQuickChatMessageToFactionPlayers(Players.First(player => player.Connection == source.Connection), messageId);
        }

        /// <summary>
        /// The sender's faction keeps the message, and each player of that faction with a program (not a bot) is sent it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendQuickChatMessageToFactionPlayers(PlayerComponent from, string messageId)
        {
            QuickChatMessages[from.Faction].Add(new ChatMessageInfo { Sender = from, MessageId = messageId });
            foreach (PlayerComponent player in Players.Where(player => player.Faction == from.Faction && player.Connection != null).ToList())
                SendQuickChatMessageToPlayer(from, messageId, player.Connection);
        }

        /// <summary>
        /// Overload that takes an explicit Connection. Calls that pass a Connection bind here and
        /// not to the public remote overload below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendQuickChatMessageToPlayer(PlayerComponent from, string messageId, Connection connection)
        {
            new RemoteCallContext(this, false, "MultiplayerComponent.SendQuickChatMessageToPlayer").InvokeFor(new RemoteSource(connection.ControlChannel), from, messageId);
        }

        /// <summary>
        /// Same name as the private overload above. Only the Connection parameter tells them apart,
        /// so adding or removing that parameter silently changes which overload a call binds to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.SERVER, RemoteAttribute.Permission.CLIENT, true, false)]
        public void SendQuickChatMessageToPlayer(PlayerComponent from, string messageId)
        {
            OnQuickChatMessageReceived?.Invoke(this, new ChatMessageInfo { Sender = from, MessageId = messageId });
        }

        /// <summary>
        /// Static debug command with no instance of its own. Any component state it needs must be
        /// found some other way, not through this.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void SendQuickChatMessageCheat()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowMultiplayerDebugInfos()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void DisplayLatencyInfos()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void PlayerGodMode()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void PlayerDamageCheat()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void PlayerAutoMode()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void ChampionsLevelUpCheat()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void SkipTimeCheat()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void ResetBeginnerModeMOBAFlag()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void SkipBeginnerModeMOBA()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void DebugFakeRequest()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void FakeClientTimeout()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void TriggerCrashManaged()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void TriggerCrashNative()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void TriggerCrashMorpheme()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.CLIENT, RemoteAttribute.Permission.SERVER, true, false)]
        public void SendPlayerGodModeCheat(RemoteSource source = null)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.CLIENT, RemoteAttribute.Permission.SERVER, true, false)]
        public void SendPlayerDamageCheat(RemoteSource source = null)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.CLIENT, RemoteAttribute.Permission.SERVER, true, false)]
        public void SendPlayerAutoModeCheat(RemoteSource source = null)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToggleAutoModeForPlayer(PlayerComponent player)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.CLIENT, RemoteAttribute.Permission.SERVER, true, false)]
        public void SendChampionsLevelUpCheat(RemoteSource source = null)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.CLIENT, RemoteAttribute.Permission.SERVER, true, false)]
        public void SendSkipTimeCheat(RemoteSource source = null)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.CLIENT, RemoteAttribute.Permission.SERVER, true, false)]
        public void SendFakeClientTimeout(RemoteSource source = null)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.CLIENT, RemoteAttribute.Permission.SERVER, true, false)]
        public void WinMultiplayerCheat(FactionComponent clientFaction, bool win, RemoteSource source = null)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Remote(RemoteAttribute.Permission.CLIENT, RemoteAttribute.Permission.SERVER, true, false)]
        public void SendTriggerCrash(int mode, RemoteSource source = null)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void Win()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void Lose()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void ActivateLocalMultiplayer()
        {
            
        }

        /// <summary>
        /// Static debug flag. It is shared across all instances and keeps its value until it is set
        /// again.
        /// </summary>
        private static bool usePlayerPartySpawner;

        [Debug("Multiplayer")]
        public static bool UsePlayerPartySpawner
        {
            set { usePlayerPartySpawner = value; }
        }

        /// <summary>
        /// Static with a private setter: one level index for the whole process, and only this class
        /// can change it.
        /// </summary>
        public static int DebugLevelIndex { get; private set; }

        [Debug("Multiplayer")]
        public static Dictionary<string, object> DebugLevelIndexValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Debug("Multiplayer")]
        public static void DebugMobaLevel([DebugMethodParam("DebugLevelIndexValue")]int id)
        {
            
        }
    }
}
