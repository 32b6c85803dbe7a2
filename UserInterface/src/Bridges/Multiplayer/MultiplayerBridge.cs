/*
 * Connects the multiplayer menus to the game's client and matchmaking components. The bridge holds
 * the lobby's state: mode, current room, team lists and local player. It forwards UI actions to
 * those components, such as starting an automatch, inviting, declining, readying and picking a
 * champion. It answers their events with ProcedureManager requests, alert popups and changes to
 * the menu stack. Room events rebuild the user team from the room members' data. A match starts
 * when the room's start-join event hands the mode, champion, room id and player ids to matchmaking
 * and then loads the match client level. Destroy unsubscribes from both components while they are
 * still set, and only then releases them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util.Objects;
using static Game.GameMatchmakingComponent;
using FRIEND_STATUS = UserInterface.Bridges.Multiplayer.VO.FRIEND_STATUS;
using MatchmakingCommunications = Game.GameMatchmakingComponent;

namespace UserInterface.Bridges.Multiplayer
{
    public partial class MultiplayerBridge : Bridge
    {
        /// <summary>
        /// Prefix for the placeholder hero ids built in StartTeamAutomatch; a team room capacity of
        /// 3 gives bot_1, bot_2 and bot_3.
        /// </summary>
        private const string BOT_PREFIX = "bot_";

        /// <summary>
        /// The match's client level, which the program changes to for its match.
        /// </summary>
        private const string MATCH_CLIENT_LEVEL = "MatchClient";

        private EventHandler<GameClientComponent.UIRoomInfo> OnAutomatchJoinedHandler;
        private Game.GameClientComponent _gameClientComponent;
        private Game.GameMatchmakingComponent _gameMatchComponent;
        private MobaResultVO mobaResultVo;
        /// <summary>
        /// Invitations received but not yet handled, oldest first. The queue is created on the
        /// first invite, and ProcessInvitation takes one entry per call.
        /// </summary>
        private Queue<object> _receivedInvitations;
        /// <summary>
        /// Maps an invitee credential to a time that ProcessInvitation compares with server time.
        /// ProcessInvitation reads it without a null check, so it must be set before an invitation
        /// is processed.
        /// </summary>
        private Dictionary<Credential, DateTime> _invitationHistoryDict;

        /// <summary>
        /// GoBackToRootPopupCallback and OnGroupPlayRoomExit call OnMatchCanceled without a null
        /// check, so it must be assigned before those run.
        /// </summary>
        public Action<MultiplayerModes> OnMatched;
        public Action OnMatchCanceled;
        public Action<PlayerVO> OnPlayerReady;
        public Action OnAllPlayersReady;
        public Action OnAllChampionsSelected;
        public Action<MobaRoomVO> OnGroupRoomUpdated;
        public Action<bool> OnWaitingForReadyChanged;
        /// <summary>
        /// GetRoomInfoRequest calls this without a null check whenever real event arguments arrive.
        /// </summary>
        public Action<MobaRoomVO> OnRoomInfoCallback;

        /// <summary>
        /// Written only through CurrentMobaState, which also pushes the value to the client
        /// component.
        /// </summary>
        private MobaStates currentMobaState;
        private MultiplayerModes mode;
        private PlayerVO currentPlayer;
        private List<PlayerVO> playersUserTeam;
        private List<PlayerVO> playersOpponent;
        private List<PlayerVO> playersTeam1;
        private List<PlayerVO> playersTeam2;
        private TimeSpan estimatedTimeSpanForMatch;
        private TimeSpan elapsedTimeSpanForMatch;
        private DateTime queuedTime;
        private TimeSpan timeSpanForCurrentLobbyState;
        private MobaRoomVO currentRoom;
        private GameMode _gameMode;
        private List<LevelRewardData> _coopRewards;
        private Dictionary<string, PlayerProfileComponent.CoopPlayerReport> _matchReport;
        private List<LevelRewardData> _coopCurrenciesReceived;
        private DateTime timeSpentWaiting;
        /// <summary>
        /// Placeholder hero ids, one per team room slot, rebuilt on each StartTeamAutomatch call.
        /// </summary>
        private string[] fakeHeroIds;

        public event EventHandler StartMatchmaking;

        /// <summary>
        /// Updated by the mini-game so the game would know when it's safe to restart
        /// </summary>
        public MobaStates CurrentMobaState
        {
            // Also writes the value to the client component, so _gameClientComponent must be set
            // before this is assigned.
            set
            {
                currentMobaState = value;
                _gameClientComponent.CurrentMobaState = value;
            }
        }

        /// <summary>
        /// Used mostly by matchmaking to know which game mode we're using
        /// </summary>
        public MultiplayerModes Mode
        {
            // Matchmaking keeps its own copy of the mode, so the component must be set before this
            // is assigned.
            set
            {
                mode = value;
                _gameMatchComponent.Mode = value;
            }
        }

        public PlayerVO CurrentPlayer
        {
            get
            {
                return currentPlayer;
            }
            set
            {
                currentPlayer = value;
            }
        }
        public List<PlayerVO> PlayersUserTeam
        {
            set
            {
                playersUserTeam = value;
            }
        }

        public List<PlayerVO> PlayersOpponent
        {
            set
            {
                playersOpponent = value;
            }
        }
        public List<PlayerVO> PlayersTeam1
        {
            set
            {
                playersTeam1 = value;
            }
        }
        public List<PlayerVO> PlayersTeam2
        {
            set
            {
                playersTeam2 = value;
            }
        }

        public TimeSpan EstimatedTimeSpanForMatch
        {
            set
            {
                estimatedTimeSpanForMatch = value;
            }
        }


        public TimeSpan ElapsedTimeSpanForMatch
        {
            set
            {
                elapsedTimeSpanForMatch = value;
            }
        }

        public DateTime QueuedTime
        {
            set
            {
                queuedTime = value;
            }
        }

        public TimeSpan TimeSpanForCurrentLobbyState
        {
            set
            {
                timeSpanForCurrentLobbyState = value;
            }
        }
        public MobaRoomVO CurrentRoom
        {
            set
            {
                currentRoom = value;
            }
        }

        public GameMode MultiplayerGameMode
        {
            get
            {
                return _gameMode;
            }
            set
            {
                _gameMode = value;
            }
        }

        public List<LevelRewardData> CoopRewards
        {
            set
            {
                _coopRewards = value;
            }
        }


        public Dictionary<string, PlayerProfileComponent.CoopPlayerReport> CoopMatchReport
        {
            set
            {
                _matchReport = value;
            }
        }

        public List<LevelRewardData> CoopCurrenciesReceived
        {
            set
            {
                _coopCurrenciesReceived = value;
            }
        }

        // UserInterface is trying to load a server for the multiplayer games
        public bool IsLaunchingGame { get; private set; }

        /// <summary>
        /// Every request and handler below dereferences the client component, so it must be
        /// assigned through this setter before any of them is used.
        /// </summary>
        public Game.GameClientComponent GameClientComponent
        {
            get
            {
                return _gameClientComponent;
            }
            set
            {
                _gameClientComponent = value;
            }
        }

        public Game.GameMatchmakingComponent GameMatchmakingComponent
        {
            get
            {
                return _gameMatchComponent;
            }
        }

        /// <summary>
        /// Tears the bridge down. Every handler is removed first, so the components can no longer
        /// call back into this bridge. The unsubscriptions dereference both components, so they
        /// must run before the components are let go (set to null).
        /// </summary>
        public override void Destroy()
        {
            // ReleaseListeners removes the room, invite and join-match handlers. Several removals
            // below repeat some of them, which does nothing harmful because removing a delegate
            // that is not subscribed has no effect.
            ReleaseListeners();
            _gameClientComponent.ClearCacheReplayInfo -= OnClearCacheReplayInfo;
            // The client's own GroupPlayCheckTeamReplayId and CheckRoomInvitations handlers are
            // detached from its events as well, so room creation, automatch start and incoming
            // invites no longer trigger them.
            _gameClientComponent.GroupPlayRoomCreationStarted -= _gameClientComponent.GroupPlayCheckTeamReplayId;
            _gameClientComponent.GroupPlayRoomCreationStarted -= OnGroupPlayRoomCreationStarted;
            _gameClientComponent.GroupPlayTeamAutomatchStarted -= _gameClientComponent.GroupPlayCheckTeamReplayId;
            _gameClientComponent.GroupPlayTeamAutomatchStarted -= OnGroupPlayTeamAutomatchStarted;
            _gameClientComponent.GroupPlayTeamAutomatchFound -= OnGroupPlayTeamAutomatchFound;
            _gameClientComponent.GroupPlayCoopReplayAutomatchStarted -= OnGroupPlayCoopReplayAutomatchStarted;
            _gameClientComponent.GroupPlayCoopReplayAutomatchFound -= OnGroupPlayCoopReplayAutomatchFound;
            _gameClientComponent.GroupPlayRoomInviteReceived -= _gameClientComponent.CheckRoomInvitations;
            _gameClientComponent.GroupPlayRoomInviteReceived -= OnGroupPlayRoomInviteReceived;
            _gameClientComponent.GroupPlayRoomInviteAccepted -= OnGroupPlayRoomInviteAccepted;
            _gameClientComponent.GroupPlayRoomInviteAnswerReceived -= OnGroupPlayInviteAnswered;
            _gameMatchComponent.GroupPlayCoopRewardEarned -= CoopRewardEarnedHandler;

            _gameClientComponent.GroupPlayRoomError -= OnGroupPlayRoomError;
            _gameClientComponent.GroupPlayRoomInfoUpdate -= OnGroupPlayRoomInfoUpdate;
            _gameClientComponent.GroupPlayRoomCreated -= OnGroupPlayRoomCreated;
            _gameClientComponent.StartGameServerConnection -= OnStartGameServerConnection;

            _gameClientComponent.StartReloadMultiplayerLevel -= OnStartReloadMultiplayerLevel;
            _gameClientComponent.OnWaitingForReady -= OnWaitingForReady;
            _gameClientComponent.WaitingForReadyStateChanged -= WaitingForReadyStateChanged;
            _gameMatchComponent.MatchmakingCancelled -= OnMatchmakingCancelled;
            _gameMatchComponent.LobbyStateChanged -= _gameMatchComponent_LobbyStateChanged;
            // Detaches the client's ExitGroupPlayTeamRoom from matchmaking's slot unlock; this
            // needs both components still set.
            _gameMatchComponent.UnlockGroupPlaySlot -= _gameClientComponent.ExitGroupPlayTeamRoom;
            // Stops NotificationCenter from delivering the replay-info notification to this
            // bridge.
            NotificationCenter.DefaultCenter.RemoveObserver(this, "MultiplayerSetReplayInfo");

            // The client and matchmaking are the game's (on its definition, Init), which go on after this
            // root: the bridge lets them go without destroying them.
            _gameClientComponent = null;
            _gameMatchComponent = null;
            // currentRoom must be non-null here. Its Destroy drops its player list before the
            // bridge releases the room itself.
            currentRoom.Destroy();
            currentRoom = null;

            playersUserTeam = null;
            playersOpponent = null;
            playersTeam1 = null;
            playersTeam2 = null;
        }

        #region Event Handlers

        /// <summary>
        /// Reacts only in training and bot games: it drops the cached replay and unwinds the menus
        /// to Main. It then goes back to the main menu if the previous lobby was a coop replay,
        /// otherwise to lobby selection. Any other mode ignores the event.
        /// </summary>
        private void OnClearCacheReplayInfo(object sender, EventArgs e)
        {
            if (_gameMode == GameMode.MOBATRAINING
                || _gameMode == GameMode.MOBABOTS)
            {
                _gameClientComponent.CachedReplayInfo = null;
                Root.MenuStack.PopAllAbove(Type.GetType("UserInterface.Menus.Main.Main"));
                ProcedureManager.OnUIRequest(_gameMatchComponent.PreviousLobbyState == MatchmakingCommunications.MultiplayerLobbyState.CoopReplay ? 
                    ProcedureManager.UICommandTypes.BACK_TO_MAINMENU : ProcedureManager.UICommandTypes.SELECT_LOBBY_TYPE);
            }
        }

        /// <summary>
        /// When room creation begins, the Moba request is raised so the UI shows its matching
        /// screen.
        /// </summary>
        void OnGroupPlayRoomCreationStarted(object sender, EventArgs e)
        {
            ProcedureManager.OnRequest(ProcedureManager.RequestType.RequestType_Moba);
        }

        /// <summary>
        /// Caches the replay id and difficulty on the client, and gives matchmaking the same replay
        /// id as its FakeTeamId.
        /// </summary>
        void MultiplayerSetReplayTeamIdEvent(object sender, PlayerProfileComponent.MultiplayerSetReplayInfoEventArgs e)
        {
            _gameClientComponent.SetCachedReplayInfo(e.ReplayId, e.ReplayDifficulty);
            _gameMatchComponent.FakeTeamId = e.ReplayId;
        }

        /// <summary>
        /// Builds one placeholder id per slot of the group-play team room, switches the mode to
        /// team replay, and asks matchmaking for a team automatch. That request carries the replay
        /// id, the placeholder ids and the local team's champions, so currentPlayer and its Team
        /// must be set.
        /// </summary>
        public void StartTeamAutomatch(string teamReplayId)
        {
            int assaultCapSize = _gameClientComponent.GroupPlayTeamRoomCapacity;
            fakeHeroIds = new string[assaultCapSize];
            for (int i = 0; i < assaultCapSize; i++)
            {
                // Numbering starts at 1: slot 0 gets bot_1.
                fakeHeroIds[i] = BOT_PREFIX + (i + 1);
            }

            _gameMode = GameMode.MOBATEAMREPLAY;
            _gameMatchComponent.StartGroupPlayTeamAutomatch(teamReplayId, fakeHeroIds, currentPlayer.Team.GetTeamChampionList());
        }

        /// <summary>
        /// The mode is set to COOP before the request so that later handlers already see the coop
        /// mode.
        /// </summary>
        public void StartCoopReplayAutomatch(string teamReplayId, Difficulty difficulty)
        {
            _gameMode = GameMode.COOP;

            _gameMatchComponent.StartGroupPlayCoopReplayAutomatch(teamReplayId, difficulty);
        }

        /// <summary>
        /// Runs when matchmaking reports that a team automatch has started. The client starts its
        /// side, the waiting-for-ready step runs with this bridge as sender, and IsLaunchingGame is
        /// raised to mark a server load under way.
        /// </summary>
        void OnGroupPlayTeamAutomatchStarted(object sender, EventArgs e)
        {
            _gameClientComponent.StartGroupPlayTeamAutomatch();
            _gameClientComponent_WaitingForReady(this, null);
            IsLaunchingGame = true;
            // one time per game hide UI MP tutorial highlight
            SetModeGuideHighlight(0);
        }

        /// <summary>
        /// Only the room owner goes on to the party room, through a request whose caller type is
        /// the cancel request.
        /// </summary>
        void OnGroupPlayTeamAutomatchFound(object sender, bool isRoomOwner)
        {
            if (isRoomOwner)
            {
                EnterPartyRoomRequestResponse(new UserInterfaceRequestResponse
                    (ChampionSelectionProcedure.RequestMethodCallerType.UNITY_REQUEST_CANCEL));
            }
        }

        /// <summary>
        /// Coop-replay counterpart of OnGroupPlayTeamAutomatchStarted, with the same order of
        /// steps.
        /// </summary>
        void OnGroupPlayCoopReplayAutomatchStarted(object sender, EventArgs e)
        {
            _gameClientComponent.StartGroupPlayCoopReplayAutomatch();
            _gameClientComponent_WaitingForReady(this, null);
            IsLaunchingGame = true;
            SetModeGuideHighlight(0);
        }

        /// <summary>
        /// Coop-replay counterpart of OnGroupPlayTeamAutomatchFound: only the owner enters the
        /// party room.
        /// </summary>
        void OnGroupPlayCoopReplayAutomatchFound(object sender, bool isRoomOwner)
        {
            if (isRoomOwner)
            {
                EnterPartyRoomRequestResponse(new UserInterfaceRequestResponse
                    (ChampionSelectionProcedure.RequestMethodCallerType.UNITY_REQUEST_CANCEL));
            }
        }

        void CoopRewardEarnedHandler(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Once the game server connection starts, the matchmaking blocker is lowered.
        /// DisplayWaitingForReadyScreen passes this flag on as the cancel button's active state.
        /// </summary>
        private void OnStartGameServerConnection(object sender, EventArgs e)
        {
            _gameMatchComponent.EnableMatchmakingBlocker = false;
        }

        private void OnStartReloadMultiplayerLevel(object sender, GameMode e)
        {
            // one time per game hide UI MP tutorial highlight
            SetModeGuideHighlight(0);
        }

        void OnWaitingForReady(object sender, EventArgs e)
        {
            _gameClientComponent_WaitingForReady(this, null);
        }

        /// <summary>
        /// Forwards the new waiting-for-ready flag unchanged.
        /// </summary>
        private void WaitingForReadyStateChanged(object sender, bool e)
        {
            WaitingForReadyStateUpdated(e);
        }

        /// <summary>
        /// The error type is turned into a code only to pick a message. RoomFull and
        /// OWNER_NOT_READY give 6208, ROOM_LOCKED gives 6206, and any other type stays at -1 and
        /// takes the default branch. Each branch first pops a MobaInvitationPopUp if it is the top
        /// popup, then shows a can't-matchmake alert whose confirm returns to the main menu.
        /// </summary>
        void OnGroupPlayRoomError(object sender, GameClientComponent.GroupPlayErrorType errorType)
        {
            int code = -1;
            if (errorType == GameClientComponent.GroupPlayErrorType.RoomFull
                || errorType == GameClientComponent.GroupPlayErrorType.OWNER_NOT_READY)
            {
                code = 6208;
            }
            else if (errorType == GameClientComponent.GroupPlayErrorType.ROOM_LOCKED)
            {
                code = 6206;
            }

            switch (code)
            {
                case 6208:
                    {
                        bool isRootWindowInvite = false;
                        var currentWindow = Root.PopUpStack.Top;
                        if (currentWindow != null && currentWindow.GetType() == Type.GetType("UserInterface.Menus.MOBA.MobaInvitationPopUp"))
                        {
                            Root.PopUpStack.Pop();
                            isRootWindowInvite = true;
                        }

                        // 6208 reuses the server-offline message, with the same title and OK label
                        // as the other branches.
                        Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = UIStringResource.KEY_POPUP_CANT_MATCHMAKE,
                            MessageStrID = UIStringResource.KEY_REDEEM_SERVER_OFFLINE_ERROR_MSG,
                            ConfirmLabelID = UIStringResource.KEY_POPUP_OK, Callback = GoBackToRootPopupCallback });
                        break;
                    }
                case 6206:
                    {
                        bool isRootWindowInvite = false;
                        var currentWindow = Root.PopUpStack.Top;
                        if (currentWindow != null && currentWindow.GetType() == Type.GetType("UserInterface.Menus.MOBA.MobaInvitationPopUp"))
                        {
                            Root.PopUpStack.Pop();
                            isRootWindowInvite = true;
                        }

                        Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = UIStringResource.KEY_POPUP_CANT_MATCHMAKE,
                            MessageStrID = UIStringResource.KEY_POPUP_MULTIPLAYER_ROOM_LOCKED,
                            ConfirmLabelID = UIStringResource.KEY_POPUP_OK, Callback = GoBackToRootPopupCallback });
                        break;
                    }
                default:
                    {
                        bool isRootWindowInvite = false;
                        var currentWindow = Root.PopUpStack.Top;
                        if (currentWindow != null && currentWindow.GetType() == Type.GetType("UserInterface.Menus.MOBA.MobaInvitationPopUp"))
                        {
                            Root.PopUpStack.Pop();
                            isRootWindowInvite = true;
                        }

                        // Unmatched error types show the not-enough-friends-online message.
                        Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = UIStringResource.KEY_POPUP_CANT_MATCHMAKE,
                            MessageStrID = UIStringResource.KEY_POPUP_ERROR_NOT_ENOUGH_FRIENDS_ONLINE,
                            ConfirmLabelID = UIStringResource.KEY_POPUP_OK, Callback = GoBackToRootPopupCallback });
                        break;
                    }
            }
        }

        /// <summary>
        /// Only a Confirm answer acts: it cancels the match, unwinds the menus to Main and sends
        /// the procedure back to the main menu. Any other answer leaves the UI as it is.
        /// </summary>
        private void GoBackToRootPopupCallback(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                OnMatchCanceled();
                Root.MenuStack.PopAllAbove(Type.GetType("UserInterface.Menus.Main.Main"));
                ProcedureManager.OnUIRequest(ProcedureManager.UICommandTypes.BACK_TO_MAINMENU);
            }
        }

        #endregion

        /// <summary>
        /// Read straight from matchmaking; the bridge keeps no copy of the lobby state.
        /// </summary>
        public MatchmakingCommunications.MultiplayerLobbyState CurrentLobbyState
        {
            get
            {
                return _gameMatchComponent.CurrentLobbyState;
            }
        }

        public bool EnableMatchmakingBlocker
        {
            get
            {
                return _gameMatchComponent.EnableMatchmakingBlocker;
            }
        }

        #region object functions

        /// <summary>
        /// Derives _gameMode from the new lobby state. GameCoop, Treasure and CoopReplay give COOP,
        /// Sixlegacy and BotMoba give MOBA, and MobaReplay gives MOBATEAMREPLAY. Assault,
        /// BotAssault, Moba and any unlisted state keep the current mode.
        /// </summary>
        void _gameMatchComponent_LobbyStateChanged(object sender, MatchmakingCommunications.MultiplayerLobbyState e)
        {
            switch (e)
            {
                case MatchmakingCommunications.MultiplayerLobbyState.Assault:
                case MatchmakingCommunications.MultiplayerLobbyState.BotAssault:
                case MatchmakingCommunications.MultiplayerLobbyState.Moba:
                {
                    break;
                }
                case MatchmakingCommunications.MultiplayerLobbyState.GameCoop:
                case MatchmakingCommunications.MultiplayerLobbyState.Treasure:
                {
                    _gameMode = GameMode.COOP;
                    break;
                }
                case MatchmakingCommunications.MultiplayerLobbyState.Sixlegacy:
                case MatchmakingCommunications.MultiplayerLobbyState.BotMoba:
                {
                    _gameMode = GameMode.MOBA;
                    break;
                }
                case MatchmakingCommunications.MultiplayerLobbyState.CoopReplay:
                {
                    _gameMode = GameMode.COOP;
                    break;
                }
                case MatchmakingCommunications.MultiplayerLobbyState.MobaReplay:
                {
                    _gameMode = GameMode.MOBATEAMREPLAY;
                    break;
                }
            }
        }

        /// <summary>
        /// Moves matchmaking into CharacterSelection, stamps the room's selection window and opens
        /// the single champion-selection request.
        /// </summary>
        public void DisplayWaitingForReadyScreen(bool disableReadyBtn = false)
        {
            // Navigation is hidden before the lobby state changes, so the selection screen opens
            // without it.
            SetupNavigationView(false);
            // The room's champion selection runs from now for the client configuration's time: the
            // lobby selects its characters.
            _gameMatchComponent.CurrentLobbyState = MatchmakingCommunications.MultiplayerLobbyState.CharacterSelection;
            currentRoom.StartDateTime = DateTime.UtcNow;
            // The window ends MOBA_CHAMPION_SELECTION_SEC seconds after the start, or 30 seconds
            // when the config lacks the key; a start at time t gives an end at t plus 30 s.
            currentRoom.EndDateTime = currentRoom.StartDateTime.AddSeconds(Root.Config.GetInt("MOBA_CHAMPION_SELECTION_SEC", 30));
            ProcedureManager.OnRequest(ProcedureManager.RequestType.RequestType_ChampSelectionSingle);
            // once per game disable cancel matchmaking
            SetIntermediateCanvasCancelButtonActive(_gameMatchComponent.EnableMatchmakingBlocker);
        }

        /// <summary>
        /// Hands the answer to GroupPlayInviteAnswerCallback first, then updates the invite UI by
        /// answer type. Blocked, Busy, Expired and Timeout close the popup, Declined and
        /// AlreadyJoined send CANCEL, and Accepted does nothing more. Withdrawn, Ready and Quit
        /// close the popup and refresh the room through OnRoomReadyHandler.
        /// </summary>
        private void OnGroupPlayInviteAnswered(object sender, EventArgs e)
        {
            // The direct cast throws if the event arguments are of any other type.
            var inviteAnswer = (GroupPlayRoomInviteAnswerEventArgs)e;
            GroupPlayInviteAnswerCallback?.Invoke(inviteAnswer);
            switch (inviteAnswer.Answer)
            {
                case GroupPlayRoomInviteAnswerEventArgs.InviteAnswerType.Accepted:
                {
                    break;
                }
                case GroupPlayRoomInviteAnswerEventArgs.InviteAnswerType.Blocked:
                {
                    ProcedureManager.OnUIRequest(ProcedureManager.UICommandTypes.CLOSEPOPUPWINDOW);
                    break;
                }
                case GroupPlayRoomInviteAnswerEventArgs.InviteAnswerType.Busy:
                {
                    ProcedureManager.OnUIRequest(ProcedureManager.UICommandTypes.CLOSEPOPUPWINDOW);
                    break;
                }
                case GroupPlayRoomInviteAnswerEventArgs.InviteAnswerType.Declined:
                {
                    ProcedureManager.OnUIRequest(ProcedureManager.UICommandTypes.CANCEL);
                    break;
                }
                case GroupPlayRoomInviteAnswerEventArgs.InviteAnswerType.Expired:
                {
                    ProcedureManager.OnUIRequest(ProcedureManager.UICommandTypes.CLOSEPOPUPWINDOW);
                    break;
                }
                case GroupPlayRoomInviteAnswerEventArgs.InviteAnswerType.AlreadyJoined:
                {
                    ProcedureManager.OnUIRequest(ProcedureManager.UICommandTypes.CANCEL);
                    break;
                }
                case GroupPlayRoomInviteAnswerEventArgs.InviteAnswerType.Timeout:
                {
                    ProcedureManager.OnUIRequest(ProcedureManager.UICommandTypes.CLOSEPOPUPWINDOW);
                    break;
                }
                case GroupPlayRoomInviteAnswerEventArgs.InviteAnswerType.Withdrawn:
                {
                    ProcedureManager.OnUIRequest(ProcedureManager.UICommandTypes.CLOSEPOPUPWINDOW);
                    OnRoomReadyHandler(sender, inviteAnswer.InviteType);
                    break;
                }
                case GroupPlayRoomInviteAnswerEventArgs.InviteAnswerType.Ready:
                {
                    ProcedureManager.OnUIRequest(ProcedureManager.UICommandTypes.CLOSEPOPUPWINDOW);
                    OnRoomReadyHandler(sender, inviteAnswer.InviteType);
                    break;
                }
                case GroupPlayRoomInviteAnswerEventArgs.InviteAnswerType.Quit:
                {
                    ProcedureManager.OnUIRequest(ProcedureManager.UICommandTypes.CLOSEPOPUPWINDOW);
                    OnRoomReadyHandler(sender, inviteAnswer.InviteType);
                    break;
                }
            }
        }

        /// <summary>
        /// Builds an MP-invite request from the invite type's localized template, filled with the
        /// inviter's name, with accept and decline buttons.
        /// </summary>
        private void OnGroupPlayRoomInviteReceived(object sender, EventArgs e)
        {
                GroupPlayRoomInviteEventArgs args = e as GroupPlayRoomInviteEventArgs;
                var acceptedAnswer = new KeyValuePair<string, string>("acceptedAnswer", LocalizationManager.GetString(UIStringResource.KEY_ACCEPT));
                var declineAnswer = new KeyValuePair<string, string>("declineAnswer", LocalizationManager.GetString(UIStringResource.KEY_DECLINE));
                var requestButtonDatas = new UIRequestButtonVO(acceptedAnswer, declineAnswer);
            string message = Utils.FormatString(UIStringResource.GetStringByInviteType(args.InviteType), args.PlayerName);
            // Coop-replay templates take a second argument, so the already formatted text is
            // formatted again with the difficulty.
            if (args.InviteType == GameClientComponent.GroupInviteType.COOP_REPLAY)
            {
                message = Utils.FormatString(message, args.MultiplayerDifficulty);
            }
            // The request becomes ProcedureManager's current one and is also queued, so
            // ProcessInvitation can take it up later, oldest first.
            ProcedureManager.Request = new UserInterfaceRequest(
                message,
                string.Empty,
                ChampionSelectionProcedure.RequestMethodCallerType.UNITY_MP_INVITE,
                requestButtonDatas, ProcedureManager.RequestType.RequestType_MPInvite, args, NotificationCenter.DefaultCenter, 
                ChampionSelectionProcedure.eventName);
            if (_receivedInvitations == null)
                _receivedInvitations = new Queue<object>();
            _receivedInvitations.Enqueue(ProcedureManager.Request);
            UpdateReceivedInvitationCount();
        }

        /// <summary>
        /// Takes the oldest queued invitation, if there is one, reads the invitee credential and
        /// room status from its data, and reacts to the status. An empty queue does nothing.
        /// </summary>
        private void ProcessInvitation(object param)
        {
            if(_receivedInvitations.Count > 0)
            {
                var data = (UserInterfaceRequest)_receivedInvitations.Dequeue();
                Credential userCredential = new Credential((string)data.Data.GetData("inviteeCredential"));
                var roomStatus = (string)data.Data.GetData("roomStatus");
                // Request invite again if blocked time interval is over
                DateTime invitationBlockedime;
                // A blocked invitee's history entry is dropped once the block has run out. For
                // example, an entry recorded at 10:00 with a 5-minute block is cleared when server
                // time is past 10:05.
                if (roomStatus == "blocked" && _invitationHistoryDict.TryGetValue(userCredential, out invitationBlockedime))
                {
                    if (invitationBlockedime.AddMinutes(GameClientComponent.GroupPlayBlockInvitationForMins) < Ixtarex.Engine.GameApplication.Instance.ServerTime)
                    {
                        _invitationHistoryDict.Remove(userCredential);
                    }
                }
                // The status string is parsed without regard to case; a string that names no
                // FRIEND_STATUS value makes Enum.Parse throw.
                var roomStatusEnum = (FRIEND_STATUS)Enum.Parse(typeof(FRIEND_STATUS), roomStatus, true);
                switch (roomStatusEnum)
                {
                    // A ready or in-MOBA invitee gets a new request carrying accept and decline
                    // listeners, labelled with matchmaking's answer strings. The
                    // champion-selection procedure is retained and the invitee's history entry is
                    // cleared.
                    case FRIEND_STATUS.ready:
                    case FRIEND_STATUS.InMoba:
                    {
                        var answerAcceptPopup = new PopupOption(
                            new KeyValuePair<string, string>(MatchmakingCommunications.StringAnswerByGroupPlayAnswerType[MatchmakingCommunications.GroupPlayAnswerType.Accepted],
                                MatchmakingCommunications.StringAnswerByGroupPlayAnswerType[MatchmakingCommunications.GroupPlayAnswerType.Accepted]), "yes");
                        var answerDeclinePopup = new PopupOption(
                            new KeyValuePair<string, string>(MatchmakingCommunications.StringAnswerByGroupPlayAnswerType[MatchmakingCommunications.GroupPlayAnswerType.Declined],
                                MatchmakingCommunications.StringAnswerByGroupPlayAnswerType[MatchmakingCommunications.GroupPlayAnswerType.Declined]), "no");
                            ProcedureManager.Request = null;
                            ProcedureManager.Request = new UserInterfaceRequest(
                                string.Empty,
                                new UserInterfaceRequestData(null, answerAcceptPopup.AnswerChangedListener), answerDeclinePopup.AnswerChangedListener,
                                NotificationCenter.DefaultCenter, string.Empty);
                            ProcedureManager.Retain(ChampionSelectionProcedure.eventName);
                            _invitationHistoryDict.Remove(userCredential);
                            break;
                        }
                    // Each remaining status drops the request and shows an alert with that
                    // status's message. Only expired also clears the invitee's history.
                    case FRIEND_STATUS.offline:
                        {
                            ProcedureManager.Request = null;
                            Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = UIStringResource.KEY_MULTIPLAYER_ALERT,
                                 MessageStrID = UIStringResource.KEY_MULTIPLAYER_INVITATION_OFFLINE,
                                 ConfirmLabelID = UIStringResource.KEY_MULTIPLAYER_INVITATION_ALERT_OK, Callback = alertManagerIntermediateCanvasCallback });
                            break;
                        }
                    case FRIEND_STATUS.busy:
                        {
                            ProcedureManager.Request = null;
                            Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = UIStringResource.KEY_MULTIPLAYER_ALERT,
                                 MessageStrID = UIStringResource.KEY_MULTIPLAYER_INVITATION_BUSY,
                                 ConfirmLabelID = UIStringResource.KEY_MULTIPLAYER_INVITATION_ALERT_OK, Callback = alertManagerIntermediateCanvasCallback });
                            break;
                        }
                    case FRIEND_STATUS.blocked:
                        {
                            ProcedureManager.Request = null;
                            Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = UIStringResource.KEY_MULTIPLAYER_ALERT,
                                 MessageStrID = UIStringResource.KEY_MULTIPLAYER_INVITATION_BLOCKED,
                                 ConfirmLabelID = UIStringResource.KEY_MULTIPLAYER_INVITATION_ALERT_OK, Callback = alertManagerIntermediateCanvasCallback });
                            break;
                        }
                    case FRIEND_STATUS.withDraw:
                        ProcedureManager.Request = null;
                        Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = UIStringResource.KEY_MULTIPLAYER_ALERT,
                             MessageStrID = UIStringResource.KEY_MULTIPLAYER_INVITATION_WITHDRAWN,
                             ConfirmLabelID = UIStringResource.KEY_MULTIPLAYER_INVITATION_ALERT_OK, Callback = alertManagerIntermediateCanvasCallback });
                        break;
                    case FRIEND_STATUS.alreadyJoined:
                        ProcedureManager.Request = null;
                        Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = UIStringResource.KEY_MULTIPLAYER_ALERT,
                             MessageStrID = UIStringResource.KEY_MULTIPLAYER_INVITATION_ALREADYJOINED,
                             ConfirmLabelID = UIStringResource.KEY_MULTIPLAYER_INVITATION_ALERT_OK, Callback = alertManagerIntermediateCanvasCallback });
                        break;
                    case FRIEND_STATUS.roomFull:
                        ProcedureManager.Request = null;
                        Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = UIStringResource.KEY_MULTIPLAYER_ALERT,
                             MessageStrID = UIStringResource.KEY_MULTIPLAYER_INVITATION_ROOMFULL,
                             ConfirmLabelID = UIStringResource.KEY_MULTIPLAYER_INVITATION_ALERT_OK, Callback = alertManagerIntermediateCanvasCallback });
                        break;
                    case FRIEND_STATUS.expired:
                        _invitationHistoryDict.Remove(userCredential);
                        ProcedureManager.Request = null;
                        Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = UIStringResource.KEY_MULTIPLAYER_ALERT,
                             MessageStrID = UIStringResource.KEY_MULTIPLAYER_INVITATION_EXPIRED,
                             ConfirmLabelID = UIStringResource.KEY_MULTIPLAYER_INVITATION_ALERT_OK, Callback = alertManagerIntermediateCanvasCallback });
                        break;
                    }
            }
        }

        /// <summary>
        /// An empty room id is treated as a full room and shows the room-full alert; otherwise the
        /// next queued invitation is processed. A null RoomId is not equal to string.Empty, so it
        /// goes to ProcessInvitation.
        /// </summary>
        private void OnGroupPlayRoomInviteAccepted(object sender, Game.GroupPlayRoomInviteAcceptedEventArgs args)
        {
            if (args.RoomId == string.Empty)
            {
                ProcedureManager.Request = null;
                Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = UIStringResource.KEY_MULTIPLAYER_ALERT,
                            MessageStrID = UIStringResource.KEY_MULTIPLAYER_INVITATION_ROOMFULL,
                            ConfirmLabelID = UIStringResource.KEY_MULTIPLAYER_INVITATION_ALERT_OK, Callback = alertManagerIntermediateCanvasCallback });
            }
            else
            {
                ProcessInvitation(null);
            }
        }

        /// <summary>
        /// Leaving the room cancels the match through OnMatchCanceled and unwinds the menus to
        /// Main.
        /// </summary>
        void OnGroupPlayRoomExit(object sender, EventArgs e)
        {
            OnMatchCanceled();
            Root.MenuStack.PopAllAbove(Type.GetType("UserInterface.Menus.Main.Main"));
        }

        /// <summary>
        /// Starts the match once the room says to join. Bot games use the BotMOBA lobby and every
        /// other mode uses MOBA.
        /// </summary>
        void OnGroupPlayRoomStartJoinMatch(object sender, EventArgs e)
        {
            LobbyType lobbyType = _gameMode == GameMode.MOBABOTS
                ? LobbyType.BotMOBA : LobbyType.MOBA;

            // Player ids are joined with ';': ids A, B and C give "A;B;C", one id gives just that
            // id, and an empty room gives an empty string.
            var playerIds = currentRoom.Players.Select(m => m.FedId).ToList();
            StringBuilder clientPlayerIds = new StringBuilder();
            if (playerIds.Count > 0)
            {
                clientPlayerIds.Append(playerIds[0]);
            }
            for (int i = 1; i < playerIds.Count; i++)
            {
                clientPlayerIds.Append(";" + playerIds[i]);
            }
            // Matchmaking needs the local champion's id and team list, so currentPlayer's selected
            // champion and Team must be set.
            _gameMatchComponent.HandleMatchFound(_gameMode, lobbyType, currentPlayer.SelectedChampionVo.UniqueID,
                currentPlayer.Team.GetTeamChampionList(), currentRoom.RoomId, clientPlayerIds.ToString());

            // Matchmaking records and starts the match before the level change, which reads the
            // client's match room.
            _gameMatchComponent.OnStartMatch();
            ChangeToMatchLevel();
            // one time per game enable blocker for cancel matchmaking
            _gameMatchComponent.EnableMatchmakingBlocker = true;
        }

        /// <summary>
        /// Rebuilds the user team from the room members' data, updates matchmaking's local team and
        /// account info, then signals that the room changed.
        /// </summary>
        void OnGroupPlayRoomInfoUpdate(object sender, EventArgs e)
        {
            var response = (GroupPlayRoomEventArgs)e;
            ParseGroupPlayerData(response.RoomInfo.Members);
            _gameMatchComponent.UpdateLocalAccountTeam(response.RoomInfo.Members);
            _gameMatchComponent.RefreshLocalAccountInfo();
            GroupPlayRoomInfoUpdated(true);
        }

        /// <summary>
        /// Same steps as a room update, but first records the new room's id, and at the end invokes
        /// PartyRoomEnterCallback if one is set.
        /// </summary>
        void OnGroupPlayRoomCreated(object sender, EventArgs e)
        {
            var response = (GroupPlayRoomEventArgs)e;
            currentRoom.RoomId = response.RoomInfo.Id;
            ParseGroupPlayerData(response.RoomInfo.Members);
            _gameMatchComponent.UpdateLocalAccountTeam(response.RoomInfo.Members);
            _gameMatchComponent.RefreshLocalAccountInfo();
            GroupPlayRoomInfoUpdated(true);
            PartyRoomEnterCallback?.Invoke();
        }


        /// <summary>
        /// Gathers the first entry of each member's Data array into one JArray, skipping members
        /// with no entries, and parses the result into the user team.
        /// </summary>
        private void ParseGroupPlayerData(List<RoomUser> members)
        {
            JArray resultArray = new JArray();
            foreach (var member in members)
            {
                var rawDataObj = member.GetArray("Data");
                if (rawDataObj != null && rawDataObj.Length > 0)
                    resultArray.Merge(rawDataObj[0]);
            }
            ParsePlayerData(resultArray);
        }

        private void ParsePlayerData(JArray rawData)
        {
            // Replaces the whole user team with PlayerVOs built from the array; earlier entries
            // are not kept.
            PlayersUserTeam = PlayerVO.Create(rawData);
        }

        /// <summary>
        /// Sends the readiness to the room and sets the confirm button to READY or UNREADY to match
        /// it.
        /// </summary>
        public void SetLobbyReady(bool isReady)
        {
            _gameClientComponent.SetGroupPlayReady(isReady);
            ChampionSelectionProcedure.SetConfirmButtonState(isReady ? ChampionSelectionState.READY : ChampionSelectionState.UNREADY);
        }

        /// <summary>
        /// Pops the top popup and adopts the invite's mode before accepting the room.
        /// Team-automatch invites use the AUTOMATCH display, and any other invite type uses
        /// ACCEPTED_INVITATION.
        /// </summary>
        public void AcceptInvitation(string roomId, GameMode mode, GameClientComponent.GroupInviteType inviteType, Difficulty difficulty)
        {
            Root.PopUpStack.Pop();
            _gameMode = mode;
            var displayMode = (inviteType == GameClientComponent.GroupInviteType.TEAM_AUTOMATCH)
                ? DisplayType.AUTOMATCH
                : DisplayType.ACCEPTED_INVITATION;
            _gameClientComponent.AcceptGroupPlayRoomInvite(roomId, displayMode);
        }

        /// <summary>
        /// Sets a decline answer as the procedure's request, retains the procedure, then tells the
        /// client. With no status the answer is the standard Declined string; otherwise it is the
        /// status paired with its StatusToStringMessage text. blocksFor5mins is passed on to the
        /// client.
        /// </summary>
        public void DeclineInvitation(bool blocksFor5mins, string fedId, string roomId, string status = "")
        {
            PopupOption declinePopup = null;
            // Adding else here, because you cannot cast null to pair<string,string>
            if (status == string.Empty)
            {
                declinePopup = new PopupOption(
                       new KeyValuePair<string, string>(MatchmakingCommunications.StringAnswerByGroupPlayAnswerType[MatchmakingCommunications.GroupPlayAnswerType.Declined],
                           MatchmakingCommunications.StringAnswerByGroupPlayAnswerType[MatchmakingCommunications.GroupPlayAnswerType.Declined]), "no");
            }
            else
            {
                declinePopup = new PopupOption(new KeyValuePair<string, string>(status, StatusToStringMessage(status)), "no");
            }

            ProcedureManager.Request = new UserInterfaceRequest(string.Empty,
                null, declinePopup.AnswerChangedListener);
            ProcedureManager.Retain(ChampionSelectionProcedure.eventName);

            _gameClientComponent.DeclineGroupPlayRoomInvite(blocksFor5mins, fedId, roomId);
        }

        /// <summary>
        /// Shows a loading request with a cancel caller, then creates a team room sized by mode.
        /// MOBA and team-replay modes get 2 places and COOP gets
        /// WorldConstants.COOP_MAX_ROOM_CAPACITY; any other mode creates no room.
        /// </summary>
        public void EnterPartyRoomRequest(Action callback)
        {
            ProcedureManager.Request = new UserInterfaceRequest(LocalizationManager.GetString(UIStringResource.KEY_LOADING),
                ChampionSelectionProcedure.RequestMethodCallerType.UNITY_REQUEST_CANCEL);

            ProcedureManager.Retain(ChampionSelectionProcedure.eventName);

            if (_gameMode == GameMode.MOBA || _gameMode == GameMode.MOBATEAMREPLAY)
            {
                _gameMatchComponent.CreateTeamRoom(DisplayType.ENTER_PARTY_ROOM, 2 , true);
            }
            else if (_gameMode == GameMode.COOP )
            {
                _gameMatchComponent.CreateTeamRoom(DisplayType.ENTER_PARTY_ROOM, WorldConstants.COOP_MAX_ROOM_CAPACITY, true);
            }
        }

        public void ExitGroupPlayTeamRoom()
        {
            _gameClientComponent.ExitGroupPlayTeamRoom();
        }

        /// <summary>
        /// Shows the cancelled message, then raises OnMobaMatchmakingCanceled with the same event
        /// arguments if a handler is set.
        /// </summary>
        private void OnMatchmakingCancelled(object sender, EventArgs e)
        {
            OnMatchmessageChanged(UIStringResource.KEY_MP_CANCELLED);
            OnMobaMatchmakingCanceled?.Invoke(e);
        }

        /// <summary>
        /// Asks the client for queue data. A non-null answer sets fixed estimated and elapsed spans
        /// and a fixed queued time on matchmaking, raises StartMatchmaking, then runs the callback.
        /// A null answer only logs, and the callback is not run.
        /// </summary>
        public void GetQueueRequest(Action callback = null)
        {
            _gameClientComponent.GetQueueRequest((queueData) =>
            {
                if (queueData != null)
                {
                    _gameMatchComponent.EstimatedTimeSpanForMatch = TimeSpan.FromSeconds(1000);
                    _gameMatchComponent.ElapsedTimeSpanForMatch = TimeSpan.FromSeconds(1000);
                    _gameMatchComponent.QueuedTime = new DateTime(1970, 1, 1).AddSeconds(10000);
                    if (StartMatchmaking != null)
                        StartMatchmaking(this, null);

                    if (callback != null)
                        callback();
                }
                else
                {
                    Ixtarex.Log.Debug("");
                }
            });
        }

        /// <summary>
        /// With doesTransaction, the handler goes to the client's GetRoomInfo and removes itself
        /// from GroupPlayRoomInfoUpdate on its first call, so it runs once. Without it, the handler
        /// runs at once with null sender and arguments.
        /// </summary>
        public void GetRoomInfoRequest(Action<MobaRoomVO> callback, bool doesTransaction = true)
        {
            EventHandler handler = null;
            handler = (sender, e) =>
            {
                if (doesTransaction)
                {
                    _gameClientComponent.GroupPlayRoomInfoUpdate -= handler;
                }
                // Null sender or arguments, as in the direct call, skip OnRoomInfoCallback, so
                // only the caller's callback receives currentRoom.
                if (sender != null && e != null)
                {
                    OnRoomInfoCallback(currentRoom);
                }
                if (callback != null)
                {
                    callback(currentRoom);
                }
            };

            if (doesTransaction)
            {
                _gameClientComponent.GetRoomInfo(handler);
            }
            else
            {
                handler(null, null);
            }
        }

        /// <summary>
        /// Asks the client to refresh the team room infos, then passes the event object on as a
        /// notification.
        /// </summary>
        public void OnRoomReadyHandler(object sender, object e)
        {
            _gameClientComponent.GetGroupPlayTeamRoomInfos();
            NotificationReceived(e);
        }

        /// <summary>
        /// The blocker is lowered first, so it is lowered even on reconnect. A reconnect returns
        /// before IsLaunchingGame is set or the level change is requested.
        /// </summary>
        public void LaunchGame()
        {
            _gameMatchComponent.EnableMatchmakingBlocker = false;

            if (GameClientComponent.IsReconnect)
            {
                return;
            }

            IsLaunchingGame = true;
            ChangeToMatchLevel();
        }

        /// <summary>
        /// The load of the match's level, once asked (null before).
        /// </summary>
        private Task matchLevelLoad;

        /// <summary>
        /// The program changes to its match's scene, once a match: the match's client level replaces the
        /// running one, and its client connects to the game server of the match room the team's automatch
        /// was given, at the address the room gives (a room no game server registered has none: there is
        /// no match to go to). The room is the match's, gone to once.
        /// </summary>
        private void ChangeToMatchLevel()
        {
            Room room = _gameClientComponent.MatchRoom;
            // A load already requested, no match room, or a room without a ControllerHost all
            // return without change, so one bridge loads the match level at most once.
            if (matchLevelLoad != null || room == null || room.ControllerHost == null)
                return;
            // The room is taken off the client before loading, so a later call finds none there.
            _gameClientComponent.MatchRoom = null;
            // The match level's root makes a bridge of its own, which takes the teams this one knew.
            matchPlayer = currentPlayer;
            matchTeam = playersUserTeam;
            // The continuation runs only when the load completes without fault or cancellation,
            // and it runs synchronously on the thread that finished the load. It points the
            // current client link at the room and connects it.
            matchLevelLoad = Ixtarex.Engine.GameApplication.Instance.World.LoadLevelAsync(MATCH_CLIENT_LEVEL).ContinueWith(load =>
            {
                Ixtarex.Engine.ClientComponent client = Ixtarex.Engine.GameApplication.Instance.World.Client;
                client.CurrentClientLink.Room = room;
                client.ConnectLink(client.CurrentClientLink);
            }, TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously);
        }

        public void InviteFriend(string fedId, Action<GroupPlayRoomInviteAnswerEventArgs> callback)
        {
            // The callback goes to the client with the request and receives the invitee's answer.
            _gameClientComponent.InviteToGroupPlayRoom(fedId, callback);
        }

        /// <summary>
        /// The kick is sent and PlayerKicked is told locally at once, without waiting for an
        /// answer.
        /// </summary>
        public void KickFriend(string fedId)
        {
            _gameClientComponent.KickFriendFromGroupPlay(fedId);
            PlayerKicked(fedId);
        }

        /// <summary>
        /// The gameplay status is shown before the ready flag is sent.
        /// </summary>
        public void ReadyRequest()
        {
            _gameClientComponent.ShowGameplayStatus();
            _gameClientComponent.SetGroupPlayReady(true);
        }

        /// <summary>
        /// Splits the user team into fresh lists by prefix: red goes to team 1 and blue to team 2.
        /// Players with any other prefix are left out, and playersUserTeam must be set.
        /// </summary>
        public void SetMobaLoadingScreenTeamInfo()
        {
            //for moba loading screen
            playersTeam1 = new List<PlayerVO>();
            playersTeam2 = new List<PlayerVO>();

            for (int i = 0; i < playersUserTeam.Count; i++)
            {
                if (playersUserTeam[i].Prefix == Faction.TEAM_RED_PREFIX)
                {
                    playersTeam1.Add(playersUserTeam[i]);
                }
                else if (playersUserTeam[i].Prefix == Faction.TEAM_BLUE_PREFIX)
                {
                    playersTeam2.Add(playersUserTeam[i]);
                }
            }
        }

        /// <summary>
        /// Confirm and unconfirm both set the button to WAIT_READY while the new ready flag is sent
        /// to the room.
        /// </summary>
        public void ChampionSelectionConfirmAction()
        {
            ChampionSelectionProcedure.SetConfirmButtonState(ChampionSelectionState.WAIT_READY);
            _gameClientComponent.SetGroupPlayReady(true);
        }

        public void ChampionSelectionUnConfirmAction()
        {
            ChampionSelectionProcedure.SetConfirmButtonState(ChampionSelectionState.WAIT_READY);
            _gameClientComponent.SetGroupPlayReady(false);
        }

        /// <summary>
        /// Records the champion locally and sends its hero id to both the client and matchmaking;
        /// selectedChampion and currentPlayer must be non-null.
        /// </summary>
        public void SelectChampionRequest(ChampionVO selectedChampion)
        {
            currentPlayer.SelectedChampionVo = selectedChampion;
            _gameClientComponent.SelectedChampionRequest(selectedChampion.HeroID);
            _gameMatchComponent.SwapCoopPlayerChampion(selectedChampion.HeroID);
        }

        public void SetMobaAvatarRequest()
        {
        }

        /// <summary>
        /// Works even without a client component. Any top popup is popped after a 0.1 s delay, and
        /// the callback runs right away, before that pop.
        /// </summary>
        public void CancelQueueRequest(bool cancelAutomatch = true, Action callback = null)
        {
            if (_gameClientComponent != null)
            {
                _gameClientComponent.RequestCancelSolicitation(cancelAutomatch);
            }

            if (Root.PopUpStack.Top != null)
            {
                Tween.DelayedCall(0.1f, param => Root.PopUpStack.Pop());
            }

            if (callback != null)
                callback();
        }

        /// <summary>
        /// Detaches the room handlers, including RoomLeft from GroupPlayRoomExit. Destroy calls
        /// this first, while the client component is still set.
        /// </summary>
        public void ReleaseListeners()
        {
            _gameClientComponent.GroupPlayRoomCreationStarted -= OnGroupPlayRoomCreationStarted;
            _gameClientComponent.GroupPlayRoomInviteAnswerReceived -= OnGroupPlayInviteAnswered;
            _gameClientComponent.GroupPlayRoomInviteAccepted -= OnGroupPlayRoomInviteAccepted;
            _gameClientComponent.GroupPlayRoomInviteReceived -= OnGroupPlayRoomInviteReceived;

            _gameClientComponent.GroupPlayRoomExit -= OnGroupPlayRoomExit;
            _gameClientComponent.GroupPlayRoomExit -= RoomLeft;
            _gameClientComponent.GroupPlayRoomCreated -= OnGroupPlayRoomCreated;
            _gameClientComponent.GroupPlayRoomStartJoinMatch -= OnGroupPlayRoomStartJoinMatch;
        }

        public void StopMobaLoop()
        {
            _gameClientComponent.StopMobaLoop();
        }

        public void GetMobaRank(Action<PlayerProfileComponent.ArenaRankResult> callback)
        {
            PlayerProfile.GetMobaRank(callback);
        }

        public void GetMobaScore(Action<int> callback)
        {
            _gameClientComponent.GetMobaScore(callback);
        }

        /// <summary>
        /// An unknown team name keeps the current mode. Only the party leader then leaves its team
        /// room and creates a new one as leader.
        /// </summary>
        public void DebugSelectTeamRequest(string teamName)
        {
            switch (teamName)
            {
                case "HeroBattle":
                    _gameMode = GameMode.DEBUG_HEROBATTLE;
                    break;
                case "VerticalMoba":
                    _gameMode = GameMode.DEBUG_VERTICALMOBA;
                    break;
                case "HorizontalMoba":
                    _gameMode = GameMode.DEBUG_HORIZONTALMOBA;
                    break;
            }
            if (_gameMatchComponent.IsPartyLeader)
            {
                _gameClientComponent.ExitGroupPlayTeamRoom();
                _gameMatchComponent.CreateTeamRoom(DisplayType.ENTER_PARTY_LEADER);
            }
        }

        #endregion
    }
}
