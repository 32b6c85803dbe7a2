/*
 * Holds one match participant's state: its credential, profile, character object, faction,
 * counters such as XP, gold, kills and deaths, hero choice and a set of activity flags.
 * InitHumanPlayer or InitBotPlayer sets identity and connection, while DisconnectPlayer and
 * ReplacePlayerByBot end a human's link, the latter keeping the name under a game credential.
 * UpdatePlayerActivity, given a time step on each call, grows the AFK and out-of-area timers. When
 * isMOBA is set and the character is flagged active, it adds AFK or OOA flags through
 * AddPlayerActivityFlag, which fires PlayerActivityStateChangedEvent; the Reset methods restart a
 * timer and drop its flag. Creation and destruction are published as routed events carrying a
 * PlayerEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Credential = Ixtarex.OnlinePlatform.Credential;

namespace Game
{
    [Component("Multiplayer/Player", false)]
    public partial class PlayerComponent : Component, IFastAccess
    {
        /// <summary>
        /// ReplacePlayerByBot and InitBotPlayer swap this for a game credential (a bot is played by
        /// the game). Log lines in IsInAutoMode and SelectDefaultHeroForPlayer call
        /// FedId.Username, so those paths read it.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public Credential FedId { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        // Player profile (ie name, ...)
        private PlayerProfileComponent playerProfile;
        /// <summary>
        /// The setter is private and InitHumanPlayer is the only caller shown. DisconnectPlayer
        /// reads Profile.DebugInfo without a null check, so a player never given a profile throws
        /// there.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public PlayerProfileComponent Profile { [MethodImpl(MethodImplOptions.NoInlining)] private set { playerProfile = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return playerProfile; } }

        // The player name
        private string name;

        // The player id 
        private int id;

        // Chanel the player is playing in
        private int teamId;

        // Does it actually belong to current player?
        private bool isLocalPlayer = false;

        /// <summary>
        /// Read-only from outside: only InitHumanPlayer sets it, from the profile's IS_LOCAL
        /// attribute. Until then it is false, which also makes the IsInAutoMode setter refuse the
        /// player.
        /// </summary>
        public bool IsLocalPlayer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isLocalPlayer; }
        }

        /// <summary>
        /// The name of the local player's character object in the running world (what
        /// GameManager.GetCharacterWithName finds it by); null without a local player.
        /// </summary>
        public static string NickName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // No application instance, or no world yet, gives null instead of throwing.
                World world = GameApplication.Instance?.World;
                if (world == null)
                    return null;
                // Returns the name from the first local player found that has a character object.
                // A local player whose CharacterObject is null is skipped, and null comes back
                // when none qualifies.
                foreach (PlayerComponent player in world.Root.GetComponentsInChildren<PlayerComponent>(true))
                    if (player.IsLocalPlayer && player.CharacterObject != null)
                        return player.CharacterObject.Name;
                return null;
            }
        }

        // Hero Id
        private string selectedHeroId;

        /// <summary>
        /// Null or empty means no hero was chosen, which is what lets SelectDefaultHeroForPlayer
        /// put the default template here. SetupStatsCalculator passes it to the calculator.
        /// </summary>
        public string SelectedHeroId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { selectedHeroId = value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return selectedHeroId; }
        }

        // Hero Level
        private int selectedHeroLevel;

        /// <summary>
        /// Counted from one: SetupStatsCalculator subtracts one, so level 1 reaches the calculator
        /// as 0 and an unset level of 0 as -1.
        /// </summary>
        public int SelectedHeroLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { selectedHeroLevel = value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return selectedHeroLevel; }
        }

        // Hero Star
        private int selectedHeroStar;

        /// <summary>
        /// Set-only; the field is read by SetupStatsCalculator, which also subtracts one (star 3
        /// becomes 2).
        /// </summary>
        public int SelectedHeroStar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { selectedHeroStar = value; }
        }

        // Avatar hero Id
        private string m_avatarHeroId;

        public string AvatarHeroId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_avatarHeroId = value; }
        }

        // Leaderboard Id
        private string leaderboardId;

        public string LeaderboardId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { leaderboardId = value; }
        }

        // Leaderboard flag
        private bool leaderboardEnable;
        public bool IsLeaderboardEnable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { leaderboardEnable = value; }
        }

        // Is profile already released from Teamsheet ?
        private bool isProfileReleaseFromTS;
        public bool IsProfileReleaseFromTS
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isProfileReleaseFromTS = value; }
        }

        // Room Id of the team
        private string teamRoomId;

        public string TeamRoomId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { teamRoomId = value; }
        }

        // Player count of the team
        private int teamPlayerCount;

        public int TeamPlayerCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { teamPlayerCount = value; }
        }

        /// <summary>
        /// Setting CharacterObject stamps Timestamp with the world's total seconds (0 when the
        /// component has no world) before CharacterChangedEvent fires, so handlers already see the
        /// new time. Assigning the same object again still restamps and fires.
        /// </summary>
        private GameObject characterObject;
        // Another synchronized object: it travels as its network id, no player's template holds it
        [Ixtarex.Templates.TemplateIgnore(true)]
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public GameObject CharacterObject { [MethodImpl(MethodImplOptions.NoInlining)] set { characterObject = value; Timestamp = World != null ? World.TotalTime.Seconds : 0f; CharacterChangedEvent?.Invoke(this, value); } [MethodImpl(MethodImplOptions.NoInlining)] get { return characterObject; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Character_CharacterFactionChangedEvent(PlayerComponent source, FactionComponent newFaction)
        {
        }

        [Remote(RemoteAttribute.Permission.SERVER_ONLY, RemoteAttribute.Permission.LOCAL_ONLY, true, false)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PlayerCharacterRespawned()
        {
        }

        /// <summary>
        /// The setter stores nothing. The getter returns this field when it is non-null; otherwise
        /// it looks up the CharacterComponent on CharacterObject on every call, giving null when
        /// there is no character object.
        /// </summary>
        private CharacterComponent character;
        // The character object's: no player's template holds it
        [Ixtarex.Templates.TemplateIgnore(true)]
        public CharacterComponent Character { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return character ?? characterObject?.GetComponent<CharacterComponent>(); } }

        private int uniqueID;
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public int UniqueID { [MethodImpl(MethodImplOptions.NoInlining)] set { uniqueID = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return uniqueID; } }

        private FactionComponent faction;
        // The faction object's: no player's template holds it; synchronized, it travels as its object's network id
        [Ixtarex.Templates.TemplateIgnore(true)]
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public FactionComponent Faction { [MethodImpl(MethodImplOptions.NoInlining)] set { faction = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return faction; } }

        public delegate void FactionChangedDelegate(PlayerComponent player, FactionComponent oldFaction, FactionComponent newFaction);
        FactionChangedDelegate factionChangedEvent;
        public event FactionChangedDelegate FactionChangedEvent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { }
        }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public int XP { [MethodImpl(MethodImplOptions.NoInlining)] set { _xp = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return _xp; } }
        private int _xp = 0;

        public float XPRatioToNextLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return -1;
            }
        }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public int Level { [MethodImpl(MethodImplOptions.NoInlining)] internal set { _level = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return _level; } }
        private int _level = 0;

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public int Gold { [MethodImpl(MethodImplOptions.NoInlining)] set { _gold = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return _gold; } }
        private int _gold = 0;

        /// <summary>
        /// Kills, Deaths, Assists, Revives and MVP are synchronized with the AUTO dirty mode and
        /// have internal setters, unlike the MANUAL members above.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.AUTO)]
        public int Kills { [MethodImpl(MethodImplOptions.NoInlining)] get { return _kills; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { _kills = value; } }
        private int _kills = 0;

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.AUTO)]
        public int Deaths { [MethodImpl(MethodImplOptions.NoInlining)] get { return _deaths; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { _deaths = value; } }
        private int _deaths = 0;

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.AUTO)]
        public int Assists { [MethodImpl(MethodImplOptions.NoInlining)] get { return _assists; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { _assists = value; } }
        private int _assists = 0;

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.AUTO)]
        public int Revives { [MethodImpl(MethodImplOptions.NoInlining)] get { return _revives; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { _revives = value; } }
        private int _revives = 0;

        public float Score { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.AUTO)]
        public bool MVP { [MethodImpl(MethodImplOptions.NoInlining)] get { return _mvp; } [MethodImpl(MethodImplOptions.NoInlining)] internal set { _mvp = value; } }
        private bool _mvp = false;



        /// <summary>
        /// Starts ALIVE, so IsAlive holds and UpdatePlayerActivity runs its timers until State is
        /// set to another value.
        /// </summary>
        private PlayerState _playerState = PlayerState.ALIVE; 
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public PlayerState State { [MethodImpl(MethodImplOptions.NoInlining)] set { _playerState = value; } }
         
        private PlayerActivityState _activityState;
        /// <summary>
        /// Flags are kept only when isMOBA is true. Otherwise every assignment, including those
        /// from AddPlayerActivityFlag, RemovePlayerActivityFlag and the resets, leaves the stored
        /// flags as they were.
        /// </summary>
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public PlayerActivityState ActivityState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _activityState; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (isMOBA)
                {
                    _activityState = value;
                }
            }
        }

        /// <summary>
        /// Whether the player's activity (its AFK and out-of-area flags) is being followed.
        /// </summary>
        public bool ActivityStateStarted { get; set; }

        /// <summary>
        /// Set-only from outside; InitPlayerActivityFlag zeroes it through the property.
        /// </summary>
        private int playerStateIdleCount = 0;
        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public int PlayerStateIdleCount { [MethodImpl(MethodImplOptions.NoInlining)] set { playerStateIdleCount = value; } }

        [SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.MANUAL)]
        public string PlayerName { [MethodImpl(MethodImplOptions.NoInlining)] set { name = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return name; } }

        private string displayName;
        public string PlayerDisplayName { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        private int eloScore;
        private bool _isBot;

        public UserLobbyState UserCurrentLobbyState;

        // The player's connection (a live link: no template holds it)
        [Ixtarex.Templates.TemplateIgnore(true)]
        public Ixtarex.Engine.Connection Connection { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        string heroName;
        string heroGender;

        /// <summary>
        /// Maps a skill's HUD position to the character level that opens it. A position missing
        /// from the map has no level requirement (see IsSkillAdvanced).
        /// </summary>
        Dictionary<SkillComponent.SkillHudPositionId, int> skillCustomTutoHighlightMinimumLevel = new Dictionary<SkillComponent.SkillHudPositionId, int>();

        /// <summary>
        /// Static, so one routed event of each kind serves every player. Creation is raised from
        /// World.Root in OnCreate. Destruction is raised from World.Root in OnDestroy but from the
        /// player itself in DisconnectPlayer.
        /// </summary>
        public static readonly RoutedEvent<PlayerEventArgs> PlayerCreationEvent = new RoutedEvent<PlayerEventArgs>();
        public static readonly RoutedEvent<PlayerEventArgs> PlayerDestructionEvent = new RoutedEvent<PlayerEventArgs>();

        public int EloScore { [MethodImpl(MethodImplOptions.NoInlining)] set { eloScore = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return eloScore; } }
        public bool IsBot { [MethodImpl(MethodImplOptions.NoInlining)] set { _isBot = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return _isBot; } }

        // the vfx occuring when the character level up
        [PrePool(1, 5, false, false)]
        [FileName("All", "*.tx")]
        public string LevelUpVFX { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        // the sfx occuring when character level up
        [Sound]
        public string LevelUpSFX { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        /// <summary>
        /// The setter swaps the whole map rather than merging entries. A null map makes
        /// IsSkillAdvanced throw once a character exists.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        public Dictionary<SkillComponent.SkillHudPositionId, int> MOBAMinimumLevelToEnableSkills { [MethodImpl(MethodImplOptions.NoInlining)] set { skillCustomTutoHighlightMinimumLevel = value; } [MethodImpl(MethodImplOptions.NoInlining)] get { return skillCustomTutoHighlightMinimumLevel; } }

        public event EventHandler<PlayerResourceGainEventArgs> GoldGainedEvent;
        public event EventHandler<PlayerResourceGainEventArgs> XPGainedEvent;
        /// <summary>
        /// Raised by the CharacterObject setter with the new object, which may be null.
        /// </summary>
        public event EventHandler<GameObject> CharacterChangedEvent;
        public event EventHandler<SkillComponent.SkillHudPositionId> SkillNowAuthorizedEvent;
        /// <summary>
        /// Raised through OnConnectionChangeComplete by SetConnection and ConnectPlayer;
        /// DisconnectPlayer and ReplacePlayerByBot do not raise it.
        /// </summary>
        public event EventHandler HumanPlayerConnectionStatusChangedEvent;
        /// <summary>
        /// Raised by AddPlayerActivityFlag and RemovePlayerActivityFlag with the flags after the
        /// call, even when they did not change.
        /// </summary>
        public event EventHandler<PlayerActivityState> PlayerActivityStateChangedEvent;

        private MOBADataComponent mobaDataComponent;
        private MOBAPlayerStatsCalculator playerStatsCalculator;
        /// <summary>
        /// Set true by InitHumanPlayer, ConnectPlayer and InitBotPlayer, and false by
        /// DisconnectPlayer and ReplacePlayerByBot.
        /// </summary>
        private bool isConnected;
        private bool isMOBA;
        /// <summary>
        /// Set through PlayerAFKDelay. A value above zero turns the AFK timer on in
        /// UpdatePlayerActivity, and zero (as after InitPlayerActivityFlag) stops it growing.
        /// </summary>
        private float PlayerAFKDuration;
        /// <summary>
        /// Set through PlayerOOADelay. Above zero it enables the OOA timer and its status check,
        /// and it is also the amount the status check compares the timer against.
        /// </summary>
        private float PlayerOOADuration;

        public bool IsInAutoMode {
            // Only the local player may change its auto mode.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { 
                // FedId is dereferenced before the local-player check, so the setter throws for
                // any player whose FedId is null, local or not.
                Log.Debug("Set auto mode to "+value+", on player "+FedId.Username);
                if (!IsLocalPlayer)
                {
                    Log.Debug("Error: Not a local player!");
                    return;
                }
            } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return false;
            } 
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            // Published at the level's root, where the listeners of the match's players are.
            World.Root.RaiseEvent(PlayerCreationEvent, new PlayerEventArgs() { Player = this });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostStart()
        {
            base.OnPostStart();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
        }

        /// <summary>
        /// Published at the root like the creation event, so the same root listeners hear both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            World.Root.RaiseEvent(PlayerDestructionEvent, new PlayerEventArgs() { Player = this });
        }

        /// <summary>
        /// Order matters: identity and profile come first because IS_LOCAL is read from the
        /// profile, and the connection is attached before the default hero is chosen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitHumanPlayer(Credential fedId, PlayerProfileComponent profile, GameMode gameMode, Connection connection, bool selectDefaultHero = true)
        {

            // A null profile logs and leaves the player untouched: no credential, connection or
            // local flag is set.
            if (profile == null)
            {
                Log.Error("Profile not defined...");
                return;
            }

            FedId = fedId;
            Profile = profile;
            // bool.Parse accepts only true or false (any case, surrounding whitespace allowed) and
            // throws FormatException on anything else; true is the second argument given to
            // GetAttribute.
            isLocalPlayer = bool.Parse(Profile.GetAttribute("IS_LOCAL", "true"));

            if (gameMode != null && gameMode == GameMode.MOBA)
            {
                // The lookup runs once and a component found earlier is reused;
                // SetupStatsCalculator falls back to the same lookup.
                if (mobaDataComponent == null)
                    mobaDataComponent = World.Root.FindComponent<MOBADataComponent>(true);
            }

            Log.Error("playerprofile initialized for : " + Profile.DebugInfo);

            // Connection is stored even when null. Only a non-null one is handed to the profile
            // and passed through SetConnection, which assigns it again and raises
            // HumanPlayerConnectionStatusChangedEvent, so a null connection raises nothing.
            Connection = connection;

            // This is the local player connected to the server
            isConnected = true;

            if (Connection != null)
            {
                Profile.PlayerConnection = Connection;
                SetConnection(Connection);
                Log.Error("Player profile connected for: " + Profile.DebugInfo);
            }

            // Clears every activity flag, but only when isMOBA is true (see the ActivityState
            // setter).
            ActivityState = default(PlayerActivityState);

            // A null gameMode skips the default hero even when selectDefaultHero is true.
            if (selectDefaultHero && gameMode != null)
            {
                SelectDefaultHeroForPlayer(gameMode);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectDefaultHeroForPlayer(GameMode gameMode)
        {
            // check constraints: default hero is use if :
            // 1: no hero has been assigned to player via hero selection screen
            if (string.IsNullOrEmpty(SelectedHeroId))
            {
                // Get() is null-checked here and called again below. If it yields a template,
                // Character must be non-null, since HeroID is assigned on it without a check.
                if (MultiplayerComponent.Get()?.DefaultCharacterTemplate != null)
                {
                    Log.Debug("Selecting default MOBA hero for " + FedId.Username);
                    SelectedHeroId = MultiplayerComponent.Get().DefaultCharacterTemplate;
                    Character.HeroID = SelectedHeroId;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisconnectPlayer(bool setProfileRelease)
        {
            // A destroyed component is left alone: no log, no state change, no event.
            if (!Destroyed)
            {
                Log.Error("Disconnect Player : " + Profile.DebugInfo);

                isConnected = false;

                // The profile drops its connection, but this player's Connection property keeps
                // the old value.
                if (Connection != null)
                    Profile.PlayerConnection = null;

                if (setProfileRelease)
                    SetProfileReleaseFromTeamsheet(true);

                // Notify listeners
                RaiseEvent(PlayerDestructionEvent, new PlayerEventArgs() { Player = this });
            }
        }

        /// <summary>
        /// Keeps the player's ID under a game credential, so anything keyed by that ID still
        /// matches. Unlike DisconnectPlayer, it publishes no event and does not release the
        /// profile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReplacePlayerByBot()
        {
            // FedId.Username is read below, so FedId must already be set. The Connection property
            // and the profile's release flag stay as they were.
            if (!Destroyed)
            {
                // Mark player as disconnected
                isConnected = false;

                if (Connection != null)
                    Profile.PlayerConnection = null;

                // Create a fake credential for the bot name
                FedId = new Credential(CredentialType.game, FedId.Username);

                // Set as bot
                IsBot = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConnectPlayer()
        {
            isConnected = true;
            // OnConnectionChangeComplete raises HumanPlayerConnectionStatusChangedEvent with empty
            // args; Connection itself is left unchanged.
            OnConnectionChangeComplete(Connection);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitBotPlayer()
        {
            // A fresh GUID string as username gives every bot a distinct identity, so two bots in
            // one match never share FedId.Username.
            FedId = new Credential(CredentialType.game, System.Guid.NewGuid().ToString());

            isConnected = true;
            // Passes the current Connection (null unless one was set earlier) back through
            // SetConnection, which still raises the connection-status event.
            SetConnection(Connection);
        }

        /// <summary>
        /// The selected hero, star and level must be set first: the calculator is set up for them
        /// (its star and level are zero-based).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetupStatsCalculator()
        {
            // Each call builds a new calculator, replacing any earlier one.
            playerStatsCalculator = new MOBAPlayerStatsCalculator(World);

            if (mobaDataComponent == null)
                mobaDataComponent = World.Root.FindComponent<MOBADataComponent>(true);

            // Worked example: star 3 and level 5 call Setup with 2 and 4; values left at 0 reach
            // it as -1.
            playerStatsCalculator.Setup(SelectedHeroId, selectedHeroStar - 1, SelectedHeroLevel - 1);
        }


        /// <summary>
        /// These two setters arm the timers; InitPlayerActivityFlag zeroes the same fields.
        /// </summary>
        public float PlayerAFKDelay { [MethodImpl(MethodImplOptions.NoInlining)] set { PlayerAFKDuration = value; } }
        public float PlayerOOADelay { [MethodImpl(MethodImplOptions.NoInlining)] set { PlayerOOADuration = value; } }

        private bool bOOAStatus;

        /// <summary>
        /// Thresholds the running AFK and OOA timers must exceed before a flag is raised, set
        /// through PlayerAFKInactiveDelay and PlayerOOAInactiveDelay.
        /// </summary>
        private float afkInactiveDelay;
        private float ooaInactiveDelay;

        public float PlayerAFKInactiveDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { afkInactiveDelay = value; }
        }

        public float PlayerOOAInactiveDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ooaInactiveDelay = value; }
        }

        /// <summary>
        /// Running timers in the same units as dt; ResetPlayerAFKActivity, ResetPlayerOOAActivity
        /// and InitPlayerActivityFlag zero them.
        /// </summary>
        private float AFKInactiveDuration;
        private float OOAInactiveDuration;
        int playerStateIdleMax;
        public int PlayerStateIdleMax { [MethodImpl(MethodImplOptions.NoInlining)] set { playerStateIdleMax = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdatePlayerActivity(float dt)
        {
            // Nothing advances while the player is not ALIVE, so the timers pause rather than
            // reset.
            if (IsAlive)
            {
                if (PlayerOOADuration > 0)
                {
 
                    // Worked example with PlayerOOADuration 10: elapsed 0 gives 10 > 0, which is
                    // true; elapsed 10 gives 0 > 0, which is false. The status is true while some
                    // of the duration remains, and the timer only grows while it is true.
                    bOOAStatus = (PlayerOOADuration - OOAInactiveDuration * (1 - float.Epsilon) > 0);

                    // Once the status turns false the timer stops at its first value not below
                    // PlayerOOADuration. With duration 10 and dt 3 it steps 0, 3, 6, 9, 12 and
                    // stays at 12, so an OOA flag then needs ooaInactiveDelay below that value.
                    if (bOOAStatus) 
                        OOAInactiveDuration += dt; 
                }

                if (PlayerAFKDuration > 0)
                {
                    // Grows without bound until ResetPlayerAFKActivity. With afkInactiveDelay 30
                    // and dt 0.5 it first exceeds the delay on call 61 (30.5), since call 60 gives
                    // exactly 30.
                    AFKInactiveDuration += dt;
                }

                if (isMOBA)
                {
                    // The branches below read Character.HumanPlayerIsMoving once a timer passes
                    // its delay, so the character must exist from then on.
                    if (HasActivityStateFlag(PlayerActivityState.ACTIVE_CHARACTER))
                    {
                        // AFK is checked first and the OOA branch is an else, so a character
                        // meeting both conditions is reported AFK only. A character without move
                        // input, or in auto mode, counts toward AFK.
                        if ((AFKInactiveDuration > afkInactiveDelay) && 
                            (!Character.HumanPlayerIsMoving || IsInAutoMode))
                        {
                            OnAFKCharacterActivity();
                        }
                        else if ((bOOAStatus == false) && (OOAInactiveDuration > ooaInactiveDelay) && !Character.HumanPlayerIsMoving)
                        {
                            OnOOACharacterActivity();
                        }
                    }
                }
            }
        }
         

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetPlayerAFKActivity()
        {
            AFKInactiveDuration = 0;

            // The flag is removed only when present, so PlayerActivityStateChangedEvent fires only
            // if there was a flag to clear.
            if (HasActivityStateFlag(PlayerActivityState.AFK_CHARACTER))
                RemovePlayerActivityFlag(PlayerActivityState.AFK_CHARACTER);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetPlayerOOAActivity()
        {
            OOAInactiveDuration = 0;

            // Same rule as the AFK reset: the event fires only when OOA_CHARACTER was set.
            if (HasActivityStateFlag(PlayerActivityState.OOA_CHARACTER))
                RemovePlayerActivityFlag(PlayerActivityState.OOA_CHARACTER);

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPlayerActivityFlag(PlayerActivityState flags)
        {
            // Combines with OR. The event fires with the stored flags after the call, even if
            // nothing changed or isMOBA blocked the write.
            ActivityState = _activityState | flags;
            PlayerActivityStateChangedEvent?.Invoke(this, _activityState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovePlayerActivityFlag(PlayerActivityState flags)
        {
            // Clears with AND NOT, so removing AFK_CHARACTER keeps ACTIVE_CHARACTER. The event
            // rule is the same as in AddPlayerActivityFlag.
            ActivityState = _activityState & ~flags;
            PlayerActivityStateChangedEvent?.Invoke(this, _activityState);
        }

        /// <summary>
        /// True when every one of the given flags is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasActivityStateFlag(PlayerActivityState flags)
        {
            // With only ACTIVE_CHARACTER set, asking for ACTIVE_CHARACTER | AFK_CHARACTER gives
            // false. Asking for the default value (no flag) is always true.
            return (_activityState & flags) == flags;
        }

        /// <summary>
        /// Whether the skill of that place is open to the player: its character reached the level
        /// the match gives the skill (a skill with no such level always is).
        /// </summary>
        public bool IsSkillAdvanced(SkillComponent.SkillHudPositionId position)
        {
            int minimumLevel;
            // Without a character the answer is false. A position absent from the map is open; one
            // mapped to 4 opens at character level 4, so level 3 gives false and level 4 gives
            // true.
            return Character != null && (!MOBAMinimumLevelToEnableSkills.TryGetValue(position, out minimumLevel) || Character.Level >= minimumLevel);
        }

        /// <summary>
        /// The character's auto attack is no longer locked.
        /// </summary>
        public void ResetSkillLockAttack()
        {
            // No character, or no skill at the auto-attack place, leaves nothing to unlock.
            SkillComponent attack = Character?.SkillAt(SkillComponent.SkillHudPositionId.AutoAttackSkill);
            if (attack != null)
                attack.IsSkillLocked = false;
        }

        /// <summary>
        /// The character's dash (its skills that move it) is no longer locked.
        /// </summary>
        public void ResetSkillLockDash()
        {
            // Walks every enum value from FirstSkill to FifthSkill inclusive and unlocks only
            // skills whose object carries a SkillMovementComponent. Empty places and other skills
            // keep their lock state.
            for (SkillComponent.SkillHudPositionId position = SkillComponent.SkillHudPositionId.FirstSkill; position <= SkillComponent.SkillHudPositionId.FifthSkill; position++)
            {
                SkillComponent skill = Character?.SkillAt(position);
                if (skill != null && skill.GameObject.GetComponent<SkillMovementComponent>(true) != null)
                    skill.IsSkillLocked = false;
            }
        }

        // The character stayed idle past the AFK delay.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAFKCharacterActivity()
        {
            // The flag check stops the changed event from firing on every frame while the
            // character stays AFK.
            if (!HasActivityStateFlag(PlayerActivityState.AFK_CHARACTER))
                AddPlayerActivityFlag(PlayerActivityState.AFK_CHARACTER);
        }

        // The character stayed out of its area past the OOA delay.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOOACharacterActivity()
        {
            // Same guard as the AFK case, for the out-of-area flag.
            if (!HasActivityStateFlag(PlayerActivityState.OOA_CHARACTER))
                AddPlayerActivityFlag(PlayerActivityState.OOA_CHARACTER);
        }

        public bool IsAlive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _playerState == PlayerState.ALIVE; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetConnection(Connection connection)
        {
            // Connection is assigned before the event, so handlers reading it see the new value.
            Connection = connection;
            OnConnectionChangeComplete(connection);
        }

        // Tells listeners that the human player's connection changed (connected or not).
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnConnectionChangeComplete(Connection connection)
        {
            // The connection argument is not passed on; handlers get EventArgs.Empty and must read
            // Connection themselves.
            HumanPlayerConnectionStatusChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetProfileReleaseFromTeamsheet(bool released)
        {
            // DisconnectPlayer calls this only when asked to release the profile.
            IsProfileReleaseFromTS = released;
        }

        /// <summary>
        /// Zeroing both durations turns AFK and OOA tracking off until PlayerAFKDelay and
        /// PlayerOOADelay are set again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitPlayerActivityFlag()
        {

            // Reset AFK & OOA
            PlayerAFKDuration = 0;
            PlayerOOADuration = 0;


            // Reset params
            AFKInactiveDuration = 0;
            OOAInactiveDuration = 0;
            // Reset flags
            ActivityState = default(PlayerActivityState);

            // Clearing ActivityState also drops ACTIVE_CHARACTER (when isMOBA), so
            // UpdatePlayerActivity raises no flag until it is added again. The idle count and OOA
            // status restart too.
            PlayerStateIdleCount = 0;

            bOOAStatus = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToggleAutoMode(bool newValue)
        {
            // Goes through the IsInAutoMode setter, which logs and returns for a non-local player.
            IsInAutoMode = newValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToggleAutoMode()
        {
            IsInAutoMode = !IsInAutoMode;
        }

        #region IFastAccess optimization
        /// <summary>
        /// Static and empty, so every player shares one map that holds no entries.
        /// </summary>
        static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
        {
        };

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion IFastAccess optimization
    }
}
