using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.OnlinePlatform;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;
using static Game.PlayerProfileComponent;
using FRIEND_STATUS = UserInterface.Bridges.Multiplayer.VO.FRIEND_STATUS;
using MatchmakingCommunications = Game.GameMatchmakingComponent;

namespace UserInterface.Bridges.Multiplayer
{
    /// <summary>
    /// What the MOBA screens (the game-mode screen, the lobby, the champion selection, the loading screen)
    /// ask of the multiplayer bridge, and the bridge's joining to the game's client and matchmaking.
    /// </summary>
    public partial class MultiplayerBridge
    {
        private EventStatus _arenaStatus = EventStatus.NOT_INITIALIZED;
        private DateTime _mobaCreationAllowedAt = DateTime.MinValue;
        private MobaRewardEventArgs _lastMobaReward;

        /// <summary>
        /// The local player and its team's players of the match the program goes to (ChangeToMatchLevel),
        /// until the bridge of the match level's root takes them.
        /// </summary>
        private static PlayerVO matchPlayer;
        private static List<PlayerVO> matchTeam;

        /// <summary>
        /// The multiplayer bridge the UI root registered (null until it has one).
        /// </summary>
        public static MultiplayerBridge Instance
        {
            get { return RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(MultiplayerBridge)) as MultiplayerBridge; }
        }

        /// <summary>
        /// The bridge joins the game's client and matchmaking (on the game's definition; the root makes the
        /// bridge only while they run) and hears what Destroy and ReleaseListeners take off again.
        /// </summary>
        public void Init()
        {
            _gameClientComponent = Game.GameClientComponent.Get();
            _gameMatchComponent = Game.GameMatchmakingComponent.Instance;
            _invitationHistoryDict = new Dictionary<Credential, DateTime>();
            // The bridge of a match's level takes the player and its team as the champion selection
            // left them on the bridge that went to the match (the loading screen's teams), and goes on
            // launching its game.
            IsLaunchingGame = matchPlayer != null;
            currentPlayer = matchPlayer ?? LocalPlayer();
            // The player's own room holds the player until a room's members come.
            currentRoom = new MobaRoomVO { Players = new List<PlayerVO> { currentPlayer } };
            playersUserTeam = matchTeam ?? new List<PlayerVO>();
            matchPlayer = null;
            matchTeam = null;
            // The room's info, once asked for, goes to the room's listeners; a cancelled match is no
            // longer being launched.
            OnRoomInfoCallback = room => OnGroupRoomUpdated?.Invoke(room);
            OnMatchCanceled = () => IsLaunchingGame = false;

            _gameClientComponent.ClearCacheReplayInfo += OnClearCacheReplayInfo;
            _gameClientComponent.GroupPlayRoomCreationStarted += _gameClientComponent.GroupPlayCheckTeamReplayId;
            _gameClientComponent.GroupPlayRoomCreationStarted += OnGroupPlayRoomCreationStarted;
            _gameClientComponent.GroupPlayTeamAutomatchStarted += _gameClientComponent.GroupPlayCheckTeamReplayId;
            _gameClientComponent.GroupPlayTeamAutomatchStarted += OnGroupPlayTeamAutomatchStarted;
            _gameClientComponent.GroupPlayTeamAutomatchFound += OnGroupPlayTeamAutomatchFound;
            _gameClientComponent.GroupPlayCoopReplayAutomatchStarted += OnGroupPlayCoopReplayAutomatchStarted;
            _gameClientComponent.GroupPlayCoopReplayAutomatchFound += OnGroupPlayCoopReplayAutomatchFound;
            _gameClientComponent.GroupPlayRoomInviteReceived += _gameClientComponent.CheckRoomInvitations;
            _gameClientComponent.GroupPlayRoomInviteReceived += OnGroupPlayRoomInviteReceived;
            _gameClientComponent.GroupPlayRoomInviteAccepted += OnGroupPlayRoomInviteAccepted;
            _gameClientComponent.GroupPlayRoomInviteAnswerReceived += OnGroupPlayInviteAnswered;
            _gameMatchComponent.GroupPlayCoopRewardEarned += CoopRewardEarnedHandler;

            _gameClientComponent.GroupPlayRoomError += OnGroupPlayRoomError;
            _gameClientComponent.GroupPlayRoomInfoUpdate += OnGroupPlayRoomInfoUpdate;
            _gameClientComponent.GroupPlayRoomCreated += OnGroupPlayRoomCreated;
            _gameClientComponent.StartGameServerConnection += OnStartGameServerConnection;
            _gameClientComponent.GroupPlayRoomExit += OnGroupPlayRoomExit;
            _gameClientComponent.GroupPlayRoomStartJoinMatch += OnGroupPlayRoomStartJoinMatch;

            _gameClientComponent.StartReloadMultiplayerLevel += OnStartReloadMultiplayerLevel;
            _gameClientComponent.OnWaitingForReady += OnWaitingForReady;
            _gameClientComponent.WaitingForReadyStateChanged += WaitingForReadyStateChanged;
            _gameMatchComponent.MatchmakingCancelled += OnMatchmakingCancelled;
            _gameMatchComponent.LobbyStateChanged += _gameMatchComponent_LobbyStateChanged;
            _gameMatchComponent.UnlockGroupPlaySlot += _gameClientComponent.ExitGroupPlayTeamRoom;

            _gameClientComponent.GroupPlayRoomExit += MobaRoomLeftHandler;
            _gameClientComponent.GroupPlayRoomExit += RoomLeft;
            if (PlayerProfileComponent.Instance != null)
                PlayerProfileComponent.Instance.MobaRewardEarnedEvent += MobaRewardEarnedHandler;
        }

        /// <summary>
        /// The local player as the rooms show it: the profile's name, level and first champion (its team),
        /// until the player picks another.
        /// </summary>
        private PlayerVO LocalPlayer()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            ChampionVO champion = profile != null && profile.Heroes.Count > 0 ? new ChampionVO(profile.Heroes[0]) : new ChampionVO();
            return new PlayerVO
            {
                FedId = profile?.FedId.FormattedCredential,
                PlayerName = profile?.PlayerName,
                PlayerLevel = profile?.Level ?? 0,
                SelectedChampionVo = champion,
                Team = new Loadout { TeamIds = champion.UniqueID != 0 ? new List<int> { champion.UniqueID } : new List<int>() }
            };
        }

        /// <summary>
        /// The player has seen that the arena's season is over; the game-mode screen stops refreshing.
        /// </summary>
        public bool ViewedArenaSeasonEnded { get; set; }

        /// <summary>
        /// Where the player's arena stands: in a match's selection or its game while the matchmaking is
        /// there, else as last asked for (GetPlayerArenaWon).
        /// </summary>
        public EventStatus ArenaStatus
        {
            get
            {
                switch (_gameMatchComponent?.CurrentLobbyState)
                {
                    case MatchmakingCommunications.MultiplayerLobbyState.WaitingForReady:
                    case MatchmakingCommunications.MultiplayerLobbyState.PendingCharacterSelection:
                    case MatchmakingCommunications.MultiplayerLobbyState.CharacterSelection:
                        return EventStatus.IN_MATCH_SELECTION;
                    case MatchmakingCommunications.MultiplayerLobbyState.StartGameCountdown:
                    case MatchmakingCommunications.MultiplayerLobbyState.StartGameLoading:
                        return EventStatus.IN_MATCH_GAMEPLAY;
                    default:
                        return _arenaStatus;
                }
            }
        }

        /// <summary>
        /// Asks where the player's arena stands: open to a search for players once the player's client is
        /// logged in to the online services, not started otherwise. The callback gets the status.
        /// </summary>
        public void GetPlayerArenaWon(Action<EventStatusResponse> callback)
        {
            _arenaStatus = _gameClientComponent?.Authentication?.Session != null ? EventStatus.WAITING_FOR_PLAYERS : EventStatus.NOT_STARTED;
            callback?.Invoke(new EventStatusResponse { EventStatus = ArenaStatus });
        }

        /// <summary>
        /// Searches a battle of the arena: the player's team goes to the matchmaker (its automatch) in the
        /// MOBA mode; the callback runs once it is sent.
        /// </summary>
        public void FindArenaBattle(Action callback)
        {
            _gameMode = GameMode.MOBA;
            _gameClientComponent.StartTeamAutomatch(_gameMatchComponent.CurrentGroupPlayTeamID);
            callback?.Invoke();
        }

        /// <summary>
        /// Whether a new MOBA room may not be made yet: the player left one less than the client
        /// configuration's MOBA_ROOM_COOLDOWN_SEC ago.
        /// </summary>
        public bool IsMobaInCooldown()
        {
            return DateTime.UtcNow < _mobaCreationAllowedAt;
        }

        /// <summary>
        /// The whole seconds left before a new MOBA room may be made (0 when it may).
        /// </summary>
        public int GetSecondsUntilMobaCreationAllowed()
        {
            return Math.Max(0, (int)Math.Ceiling((_mobaCreationAllowedAt - DateTime.UtcNow).TotalSeconds));
        }

        /// <summary>
        /// The player's client is looking for the MOBA match it was in (it reconnects to it).
        /// </summary>
        public bool IsSearchingForExistingMoba
        {
            get { return GameClientComponent.IsReconnect; }
        }

        /// <summary>
        /// The guild's match room: the room's info, asked for, goes to the callback.
        /// </summary>
        public void LoadRoomMatch(GuildCallback callback)
        {
            GetRoomInfoRequest(callback.Invoke);
        }

        /// <summary>
        /// Asks where the player's guild war stands (its current tournament); the callback gets it.
        /// </summary>
        public void GetPlayerGuildWon(Action<EventStatusResponse> callback)
        {
            callback?.Invoke(new EventStatusResponse { EventStatus = new TournamentVO(PlayerProfile.GuildwarEventStatus).EventStatus });
        }

        /// <summary>
        /// The guild war's cooldown is skipped for a diamond, taken from the wallet; the callback hears
        /// whether the player had one.
        /// </summary>
        public void PlayerSkipGuildWarCooldown(Action<UserInterfaceRequestResponse> callback)
        {
            bool paid = PlayerProfile.GetCurrencyAmount("Gems") >= 1;
            if (paid)
                PlayerProfile.AddCurrency("Gems", -1, Game.Tracking.IncomeSource.Shop);
            callback?.Invoke(new UserInterfaceRequestResponse { IsSuccess = paid });
        }

        /// <summary>
        /// The rewards of the player's last MOBA match: its result (Win, Lose, Abandon), null before any.
        /// </summary>
        public MobaRewardsVO LocalPlayerRewards()
        {
            return new MobaRewardsVO { Result = _lastMobaReward?.RewardData?.RewardStatus.ToString() };
        }

        /// <summary>
        /// The loading screen's teams (SetMobaLoadingScreenTeamInfo): the local player's team, the player
        /// first (or left out without includeSelf).
        /// </summary>
        public List<PlayerVO> GetCurrentAlliesForLoadings(bool includeSelf)
        {
            SetMobaLoadingScreenTeamInfo();
            List<PlayerVO> allies = (currentPlayer.Prefix == Faction.TEAM_BLUE_PREFIX ? playersTeam2 : playersTeam1)
                .Where(player => player.FedId != currentPlayer.FedId).ToList();
            if (includeSelf)
                allies.Insert(0, playersUserTeam.FirstOrDefault(player => player.FedId == currentPlayer.FedId) ?? currentPlayer);
            return allies;
        }

        /// <summary>
        /// The loading screen's other team (the local player's opponents).
        /// </summary>
        public List<PlayerVO> GetCurrentEnemiesForLoadings(bool includeSelf)
        {
            SetMobaLoadingScreenTeamInfo();
            return currentPlayer.Prefix == Faction.TEAM_BLUE_PREFIX ? playersTeam1 : playersTeam2;
        }

        /// <summary>
        /// The custom room's loadouts, once refreshed: its lobby players (their picks and lobby
        /// states), its players, and whether the refresh was forced.
        /// </summary>
        public Action<LobbyRoomInfo, List<PlayerVO>, bool> OnRefreshMobaLoadouts;

        /// <summary>
        /// The team room's info is asked for again; the lobby's players and the room's players then
        /// go to OnRefreshMobaLoadouts.
        /// </summary>
        public void RefreshMobaLoadouts(string roomId)
        {
            GetRoomInfoRequest(room => OnRefreshMobaLoadouts?.Invoke(_gameMatchComponent.CurrentLobbyRoomInfo, room.Players, true));
        }

        /// <summary>
        /// The player has entered the lobby room (the lobby's last snapshot shows it there).
        /// </summary>
        public bool IsUserLoggerIn(string fedId)
        {
            LobbyRoomInfo lobby = _gameMatchComponent.CurrentLobbyRoomInfo;
            return lobby != null && lobby.PlayerInfos.Values.Any(player => player.PlayerCredential.FormattedCredential == fedId && player.LobbyState != UserLobbyState.None);
        }

        /// <summary>
        /// A bot of a room of ten, named as the team automatch names its bots: the first five on the
        /// red team, the others on the blue.
        /// </summary>
        public PlayerVO CreateBotData(uint index, bool isLobbyReady)
        {
            return new PlayerVO
            {
                PlayerName = BOT_PREFIX + (index + 1),
                Index = (int)index,
                Prefix = index < 5 ? Faction.TEAM_RED_PREFIX : Faction.TEAM_BLUE_PREFIX,
                IsLobbyReady = isLobbyReady
            };
        }

        /// <summary>
        /// The message telling the player why an invitation can't go on, by its room status's name
        /// (FRIEND_STATUS, case ignored): the same text the invitation's alert shows.
        /// </summary>
        private string StatusToStringMessage(string status)
        {
            switch ((FRIEND_STATUS)Enum.Parse(typeof(FRIEND_STATUS), status, true))
            {
                case FRIEND_STATUS.offline:
                    return LocalizationManager.GetString(UIStringResource.KEY_MULTIPLAYER_INVITATION_OFFLINE);
                case FRIEND_STATUS.busy:
                case FRIEND_STATUS.InMoba:
                    return LocalizationManager.GetString(UIStringResource.KEY_MULTIPLAYER_INVITATION_BUSY);
                case FRIEND_STATUS.blocked:
                    return LocalizationManager.GetString(UIStringResource.KEY_MULTIPLAYER_INVITATION_BLOCKED);
                case FRIEND_STATUS.withDraw:
                    return LocalizationManager.GetString(UIStringResource.KEY_MULTIPLAYER_INVITATION_WITHDRAWN);
                case FRIEND_STATUS.alreadyJoined:
                    return LocalizationManager.GetString(UIStringResource.KEY_MULTIPLAYER_INVITATION_ALREADYJOINED);
                case FRIEND_STATUS.roomFull:
                    return LocalizationManager.GetString(UIStringResource.KEY_MULTIPLAYER_INVITATION_ROOMFULL);
                case FRIEND_STATUS.expired:
                    return LocalizationManager.GetString(UIStringResource.KEY_MULTIPLAYER_INVITATION_EXPIRED);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The player's MOBA match ended with its rewards; a room left starts the cooldown before another.
        /// </summary>
        private void MobaRewardEarnedHandler(object sender, MobaRewardEventArgs args)
        {
            _lastMobaReward = args;
            CountMobaResult(args);
        }

        private void MobaRoomLeftHandler(object sender, EventArgs e)
        {
            _mobaCreationAllowedAt = DateTime.UtcNow.AddSeconds(Root.Config.GetInt("MOBA_ROOM_COOLDOWN_SEC", 0));
        }
    }

    /// <summary>
    /// A guild's match request: the answer's handler and the bridge it was asked of.
    /// </summary>
    public class GuildCallback
    {
        private readonly Action<MobaRoomVO> _response;

        public MultiplayerBridge Bridge { get; }

        public GuildCallback(Action<MobaRoomVO> response, MultiplayerBridge bridge)
        {
            _response = response;
            Bridge = bridge;
        }

        public void Invoke(MobaRoomVO room)
        {
            _response?.Invoke(room);
        }
    }
}
