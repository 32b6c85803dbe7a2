/*
 * Runs the custom MOBA lobby screen, showing the room roster in roomMembers, the online friends
 * who can still be invited in contactList, and the chat history. Room changes arrive as
 * lobby-player events or online-status alerts, and most of them just request fresh room info. The
 * answers come back through RoomInfoCallback and RefreshLoadout, which rebuild the roster list.
 * _isCurrentHost is set from the party-leader flag in OnFocusIn and gates the host-only actions:
 * adding bots, moving or kicking players, and starting the match. Touch, loadout, room-info and
 * online-status listeners are attached with the base listeners, while the three lobby-player
 * events are attached only with the focused ones.
 */
namespace UserInterface.Menus.MOBA
{
    using Game;
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Filters;
    using Ixtarex.OnlinePlatform;
    using Ixtarex.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using UserInterface.Bridges;
    using UserInterface.Bridges.Chat;
    using UserInterface.Bridges.Chat.VO;
    using UserInterface.Bridges.Multiplayer;
    using UserInterface.Bridges.Multiplayer.VO;
    using UserInterface.Bridges.PlayerProfile.VO;
    using UserInterface.Bridges.Social.VO;
    using UserInterface.Components;
    using UserInterface.Menus.MOBA.Controls;
    using UserInterface.Utilities;
    using Ixtarex.Engine;
    using static Ixtarex.Engine.UI.Animation.Tween;
    using Math = System.Math;
    using UserInterface.Managers;
    using UserInterface.Bridges.Social;
    using MultiplayerPlayerVO = UserInterface.Bridges.PlayerProfile.VO.PlayerVO;
    using PartyPlayersList = UserInterface.Menus.MOBA.Controls.MobaCustomPartyPlayerList;
    using ContactListView = Ixtarex.Engine.UI.Controls.ListView;
    using ContactList = Game.SocialDataList;
    using PlayerProfileManager = UserInterface.Bridges.Multiplayer.MultiplayerBridge;
    using CredentialInfo = Ixtarex.OnlinePlatform.Credential;
    using ColorMatrix = Ixtarex.Engine.UI.Flash.Filters.ColorMatrixFilter;
    using FilterBase = Ixtarex.Engine.UI.Flash.Filters.Filter;
    using MatchmakingCommunications = Game.GameMatchmakingComponent;

    public partial class MobaCustomLobby : MenuBase
    {
        #region MobaLobby

        #region private fields
        /// <summary>
        /// Set in Init from MultiplayerBridge.Instance; the listener registrations and most
        /// handlers below go through it, so Init has to run before them.
        /// </summary>
        private MultiplayerBridge _multiplayerBridge;
        #endregion

        #region asset fields
        private Sprite mc_lobbyHolder;
        private Sprite mc_playersHolder;
        private Sprite mc_chatFrameHolder;
        private TextBase tf_chat;
        private MobaCustomLobbySubMenu mc_subMenu;
        private Sprite mc_vs;

        // FX
        private VFXBase vfx_vs;
        #endregion

        /// <summary>
        /// Read only for the host in RoomInfoCallback, which schedules one delayed refresh when it
        /// is set and then clears it.
        /// </summary>
        private bool needLoadoutsRefresh = false;
        /// <summary>
        /// Written only by SetAsHost. The bot, kick, switch, start and not-ready handlers and the
        /// row tap return early while it is false.
        /// </summary>
        private bool _isCurrentHost;

        public MobaCustomLobby() : base()
        {
        }

        #region MenuBase callbacks
        /// <summary>
        /// Caches the bridge singleton after base setup so the rest of the class can reach
        /// matchmaking and game-client components through it.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            _multiplayerBridge = MultiplayerBridge.Instance;
        }

        protected override void RegisterBaseListeners()
        {
            base.RegisterBaseListeners();

            // All three touch phases on the menu itself go to the same blocker handler, which
            // rewrites the touch location.
            TouchBegin += BlockerTouchEndHandler;
            TouchEnd += BlockerTouchEndHandler;
            TouchHold += BlockerTouchEndHandler;

            // Roster data arrives through these two events: loadout data reaches RefreshLoadout
            // and room-info answers reach RoomInfoCallback.
            _multiplayerBridge.OnRefreshMobaLoadouts += RefreshLoadout;
            _multiplayerBridge.OnRoomInfoCallback += RoomInfoCallback;

            // The sessions component is fetched again when unregistering, so both lookups must
            // return the same instance for the handler to be removed.
            GameApplication.Instance.World.Root.GetComponent<GameHolosSessionsComponent>(true).OnlineStatusChanged += OnOnlineStatusChanged;
        }

        protected override void UnregisterBaseListeners()
        {
            base.UnregisterBaseListeners();

            // Must mirror the subscriptions above one for one, or the menu stays subscribed after
            // it is unregistered.
            TouchBegin -= BlockerTouchEndHandler;
            TouchEnd -= BlockerTouchEndHandler;
            TouchHold -= BlockerTouchEndHandler;

            _multiplayerBridge.OnRefreshMobaLoadouts -= RefreshLoadout;
            _multiplayerBridge.OnRoomInfoCallback -= RoomInfoCallback;

            GameApplication.Instance.World.Root.GetComponent<GameHolosSessionsComponent>(true).OnlineStatusChanged -= OnOnlineStatusChanged;
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Added and changed share one handler because both only re-request room info.
            _multiplayerBridge.GameMatchmakingComponent.LobbyPlayerAdded += OnLobbyPlayerAddedOrChanged;
            _multiplayerBridge.GameMatchmakingComponent.LobbyPlayerRemoved += OnLobbyPlayerRemoved;
            _multiplayerBridge.GameMatchmakingComponent.LobbyPlayerChanged += OnLobbyPlayerAddedOrChanged;
        }

        /// <summary>
        /// Reacts to session alerts about users. For the local player, matched by formatted
        /// credential against CurrentPlayer.FedId, any action other than SessionCreated shows a
        /// kick notice and pops the menu stack. For other users it acts only while a lobby room is
        /// known: a new session re-requests room infos, and any other action only shows an offline
        /// notice.
        /// </summary>
        private void OnOnlineStatusChanged(object sender, Ixtarex.Engine.HolosSessionAlertEventArgs e)
        {
            // Alerts whose sender is not a User are ignored.
            if (sender is User)
            {
                var user = sender as User;
                if (user.FedId.FormattedCredential == PlayerProfileManager.Instance.CurrentPlayer.FedId)
                {
                    if (e.SessionAction != HolosSessionAlert.HolosSessionAction.SessionCreated)
                    {
                        SetNotification(string.Format("{0}({1}) is offline! You are kicked out from lobby!", user.FedId.Username, user.FedId), 3f, true);
                        // Pops the stack with PopAllAbove(null), the same call OnHomePressed uses,
                        // but without resetting mode or difficulty.
                        Root.MenuStack.PopAllAbove(null);
                    }
                }
                else
                {
                    var context = _multiplayerBridge.GameMatchmakingComponent.CurrentLobbyRoomInfo;
                    if (context != null)
                    {
                        if (e.SessionAction == HolosSessionAlert.HolosSessionAction.SessionCreated)
                        {
                            // Another user's new session triggers a fresh room-info request
                            // through GetGroupPlayTeamRoomInfos.
                            _multiplayerBridge.GameClientComponent.GetGroupPlayTeamRoomInfos();
                        }
                        else
                        {
                            // the poor player will be removed from the lobby by OnLobbyPlayerRemoved
                            SetNotification(string.Format("{0}({1}) is offline!", user.FedId.Username, user.FedId), 3f, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills contactList with online friends from the social bridge, minus anyone already in
        /// the room. Friends are compared by FedID against each room player's formatted credential.
        /// This requires CurrentLobbyRoomInfo to be set, since its PlayerInfos are read without a
        /// null check.
        /// </summary>
        private void RefreshContactList()
        {
            ContactListView contactList = ((ContactListView)this.GetChildByName("contactList"));
            // ToList gives the view a new List<FriendVO>, and the RemoveAll cast below depends on
            // that type.
            contactList.DataProvider = AttachBridge<SocialBridge>().MobaAvailableFriends.Where(c => c.IsOnline).ToList<FriendVO>();

            var contacts = _multiplayerBridge.GameMatchmakingComponent.CurrentLobbyRoomInfo.PlayerInfos.Values.Select(p => p.PlayerCredential);
            // contacts is a deferred query, so the room's players are read again for every contact checked.
            ((List<FriendVO>)contactList.DataProvider).RemoveAll(c => contacts.Any(p => p.FormattedCredential == c.FedID));
            
            contactList.RefreshList();
        }

        /// <summary>
        /// Nothing is edited locally; the roster waits for the room info this requests.
        /// </summary>
        private void OnLobbyPlayerRemoved(Object sender, Credential e)
        {
            // player left
            _multiplayerBridge.GetRoomInfoRequest(null);
        }

        private void OnLobbyPlayerAddedOrChanged(Object sender, LobbyPlayerInfo e)
        {
            // player added or roles changed
            _multiplayerBridge.GetRoomInfoRequest(null);
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            _multiplayerBridge.GameMatchmakingComponent.LobbyPlayerAdded -= OnLobbyPlayerAddedOrChanged;
            _multiplayerBridge.GameMatchmakingComponent.LobbyPlayerRemoved -= OnLobbyPlayerRemoved;
            _multiplayerBridge.GameMatchmakingComponent.LobbyPlayerChanged -= OnLobbyPlayerAddedOrChanged;
        }

        /// <summary>
        /// If an invitation popup is open, the first one found is moved to the centre of its popup
        /// container, expressed in Root coordinates. It is enlarged to 1.5 when Root's height is
        /// within 4 units of the stage height.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            var invite = Root.PopUpStack.Menus.OfType<MobaInvitationPopUp>().FirstOrDefault();
            if (invite != null)
            {
                DisplayObjectContainer mc_popups = invite.Parent;
                // The container centre goes from local to global to Root-local before it is
                // written to the popup's X and Y.
                Vector2 centerInMc_popups = mc_popups.LocalToGlobal(new Vector2(mc_popups.Width * 0.5f, mc_popups.Height * 0.5f));
                Vector2 centerInRoot = Root.GlobalToLocal(centerInMc_popups);
                invite.X = centerInRoot.X;
                invite.Y = centerInRoot.Y;
                // Example: Root height 1080 and stage height 1082 differ by 2, which is under 4,
                // so the scale becomes 1.5. A difference of 4 or more leaves the scale unchanged.
                if (Math.Abs(Root.Height - Root.Stage.StageHeight) < 4)
                {
                    invite.ScaleX = 1.5f;
                    invite.ScaleY = 1.5f;
                }
            }
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }

        /// <summary>
        /// On each focus, requests a friends sync, applies host mode from IsPartyLeader, filters
        /// the contact list and asks for room info. RefreshCallback redraws contactList when the
        /// sync answers.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Sync Friends
            AttachBridge<SocialBridge>().RefreshFriends(RefreshCallback);

            // Host
            SetAsHost(_multiplayerBridge.GameMatchmakingComponent.IsPartyLeader);

            //Refresh contact list
            RefreshContactList();

            _multiplayerBridge.GetRoomInfoRequest(null);
        }

        /// <summary>
        /// Stores the host flag and shows or hides the host controls to match it: the players
        /// holder, start button and both add-bot buttons. The debug button needs both host status
        /// and GameClientComponent.DebugCustomMobaMatch.
        /// </summary>
        private void SetAsHost(bool isHost)
        {
            _isCurrentHost = isHost;

            mc_playersHolder.Visible = isHost;

            mc_lobbyHolder.GetChildByName("startBtn").Visible = isHost;
            mc_lobbyHolder.GetChildByName("addBotTeamB").Visible = isHost;
            mc_lobbyHolder.GetChildByName("addBotTeamA").Visible = isHost;
            
            mc_lobbyHolder.GetChildByName("debugBtn").Visible = isHost && GameClientComponent.DebugCustomMobaMatch;
        }

        public override void OnFocusRegained()
        {
            base.OnFocusRegained();

            //send playerVO to server
            MultiplayerPlayerVO localPlayer = PlayerProfileManager.Instance.CurrentPlayer;
            // ?.HeroID sends a null hero id when no champion is selected; name, avatar and prefix
            // come from the same CurrentPlayer.
            _multiplayerBridge.GameClientComponent.UpdateLobbyPlayer(localPlayer.PlayerName, localPlayer.SelectedChampionVo?.HeroID, localPlayer.AvatarId, localPlayer.Prefix);

        }

        /// <summary>
        /// Pops the menu stack, clears game mode, difficulty and group-play team id, then routes
        /// home. The room is left only by OnBackPressed, which calls ExitGroupPlayTeamRoom before
        /// this.
        /// </summary>
        private void OnHomePressed()
        {
            Root.MenuStack.PopAllAbove(null);
            _multiplayerBridge.GameClientComponent.CurrentGameMode = GameMode.None;
            _multiplayerBridge.GameClientComponent.MultiplayerDifficulty = Difficulty.None;
            _multiplayerBridge.GameMatchmakingComponent.CurrentGroupPlayTeamID = string.Empty;
            Root.routerManager.RouteHomeMobile();
        }

        /// <summary>
        /// Leaves the lobby first, then goes home.
        /// </summary>
        private void OnBackPressed()
        {
            // force leave room
            _multiplayerBridge.ExitGroupPlayTeamRoom();

            OnHomePressed();
        }

        private void BuffTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

        private void OnChatHandler(ChatBridge sender, ChatMessageVO message, ChatTab tab)
        {
            // Replaces the whole chat field with the bridge's full history HTML rather than
            // appending the single message.
            tf_chat.HtmlText = sender.GetChatHistoryHtmlText();
        }

        private void ChatTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Host only, with a known room. The handler named for team B adds bots with the blue
        /// prefix, while the team A handler uses red.
        /// </summary>
        private void AddBotTeamBTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (!_isCurrentHost) return;

            var context = _multiplayerBridge.GameMatchmakingComponent.CurrentLobbyRoomInfo;
            if (context != null)
            {
                // Ten bots added per tap. The single room info update after the loop sends the
                // result to the room once.
                for (uint i = 0; i < 10; i++)
                {
                    _multiplayerBridge.GameClientComponent.AddBotToCustomMoba(Faction.TEAM_BLUE_PREFIX);
                }
                _multiplayerBridge.GameClientComponent.GetGroupPlayTeamRoomInfos();
            }
        }

        /// <summary>
        /// Same flow as the team B handler: ten red-prefix bots, then one room-info request.
        /// </summary>
        private void AddBotTeamATouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (!_isCurrentHost) return;

            var context = _multiplayerBridge.GameMatchmakingComponent.CurrentLobbyRoomInfo;
            if (context != null)
            {
                for (uint i = 0; i < 10; i++)
                {
                    _multiplayerBridge.GameClientComponent.AddBotToCustomMoba(Faction.TEAM_RED_PREFIX);
                }
                _multiplayerBridge.GameClientComponent.GetGroupPlayTeamRoomInfos();

            }
        }

        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Only redraws contactList from its current data; it does not re-run the online or in-room
        /// filter.
        /// </summary>
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            ((ContactListView)this.GetChildByName("contactList")).RefreshList();
        }

        private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
        {
        }

        /// <summary>
        /// Fills one roster row. The row's isHost argument receives whether this row is the local
        /// player. isFull is true when the row count equals the FORCE_IXTAREX_PARTY_4_PLAYERS
        /// table value, default 0. int.Parse throws if that value is not an integer.
        /// </summary>
        private void PlayersItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // Rows without data are left as they were.
            if (e.Data != null)
            {
                // e.Data must be a MultiplayerPlayerVO, or the as-cast yields null and the next
                // call throws.
                MultiplayerPlayerVO mpVO = e.Data as MultiplayerPlayerVO;
                // The level is computed before the row is refreshed, because RefreshDisplay prints
                // the VO's level.
                mpVO.ComputePlayerCurrentLevel();

                MobaCustomLobbySubMenu partyLobbyItem = e.DisplayItem as MobaCustomLobbySubMenu;
                partyLobbyItem.PlayerVO = mpVO;
                // Arguments are local player, red team (drawn as the left side), bot, and roster
                // full. Example: with the setting at 10 and 10 rows, isFull is true; with the
                // default 0, any non-empty list gives false.
                partyLobbyItem.RefreshDisplay(mpVO.FedId == PlayerProfileManager.Instance.CurrentPlayer.FedId,
                                              mpVO.Prefix == Faction.TEAM_RED_PREFIX,
                                              mpVO.IsBot,
                                              ((PartyPlayersList)GetChildByName("roomMembers")).ItemsCount == int.Parse(Root.Config.GetString("FORCE_IXTAREX_PARTY_4_PLAYERS", "0")));

                Sprite mcBackground = (Sprite)partyLobbyItem.GetChildByName("mc_background");
                BitmapBase mcKickButton = (BitmapBase)partyLobbyItem.GetChildByName("mc_kickButton");
                // A new matrix is built on each fill, and it is only attached to red rows below.
                ColorMatrix colorMatrix = new ColorMatrix();

                // For the host, a row's background takes touches only when IsUserLoggerIn is false
                // for that FedId. Its kick button shows for humans other than the host. Non-hosts
                // get neither.
                if (_isCurrentHost)
                {
                    mcBackground.MouseEnabled = !_multiplayerBridge.IsUserLoggerIn(mpVO.FedId);
                    mcKickButton.Visible = !mpVO.IsBot && (mpVO.FedId != PlayerProfileManager.Instance.CurrentPlayer.FedId);
                }
                else
                {
                    mcBackground.MouseEnabled = false;
                    mcKickButton.Visible = false;
                }

                // Rows of the second (blue) team are dimmed to 0.3.
                if (mpVO.Prefix == Faction.TEAM_BLUE_PREFIX)
                {
                    partyLobbyItem.Alpha = 0.3f;
                }
                else
                {
                    partyLobbyItem.Alpha = 1;
                }

                // Filters are assigned on every fill, null for the blue team, so a row refilled
                // with blue data loses the inverted look.
                colorMatrix.Invert();
                mcBackground.Filters = (mpVO.Prefix == Faction.TEAM_RED_PREFIX) ? (new FilterBase[] { colorMatrix }) : (null);
            }
        }

        /// <summary>
        /// Host-only team switch on tap. A red player moves to blue; a blue player moves to red
        /// only while fewer than 5 rows are red. Bots and the host's own row are ignored. The local
        /// list is edited and redrawn at once, then the move is sent through ProcessPartyHotChange.
        /// e.Data must be a MultiplayerPlayerVO, or the as-casts yield null and the check throws.
        /// </summary>
        private void PlayersItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            if (!_isCurrentHost || (e.Data as MultiplayerPlayerVO).IsBot || (PlayerProfileManager.Instance.CurrentPlayer.FedId == (e.Data as MultiplayerPlayerVO).FedId))
            {
                return;
            }

            MultiplayerPlayerVO mpVO = e.Data as MultiplayerPlayerVO;
            // roomMembers is cast to ListView here and to PartyPlayersList elsewhere; both read
            // the same DataProvider.
            ListView playerList = ((ListView)GetChildByName("roomMembers"));

            if (mpVO.Prefix == Faction.TEAM_RED_PREFIX)
            {
                for (int i = 0; i < playerList.ItemCount; i++)
                {
                    // The DataProvider must implement IList<MultiplayerPlayerVO>. RoomInfoCallback
                    // and RefreshLoadout both assign a List of that type.
                    MultiplayerPlayerVO checkedVo = ((IList<MultiplayerPlayerVO>)playerList.DataProvider)[i];
                    // Matches by FedId, so every row with that id is moved.
                    if (EventHandlerExtension.Equals(checkedVo.FedId, mpVO.FedId))
                    {
                        checkedVo.Prefix = Faction.TEAM_BLUE_PREFIX;
                        // Moving to the blue team marks the player not ready. Moving back to the
                        // red team marks them ready.
                        checkedVo.IsLobbyReady = false;
                        ((IList<MultiplayerPlayerVO>)playerList.DataProvider)[i] = checkedVo;
                        // The list is redrawn inside the loop, once per matching row.
                        playerList.RefreshList();
                    }
                }

                ProcessPartyHotChange(mpVO.FedId, Faction.TEAM_BLUE_PREFIX);
            }
            else if (mpVO.Prefix == Faction.TEAM_BLUE_PREFIX && ((IList<MultiplayerPlayerVO>)playerList.DataProvider).Count(p => p.Prefix == Faction.TEAM_RED_PREFIX) < 5)
            {
                // Reached only while red has room. Example: with 4 red rows the move goes ahead,
                // while with 5 the tap does nothing and nothing is sent.
                for (int i = 0; i < playerList.ItemCount; i++)
                {
                    MultiplayerPlayerVO checkedVo = ((IList<MultiplayerPlayerVO>)playerList.DataProvider)[i];
                    if (EventHandlerExtension.Equals(checkedVo.FedId, mpVO.FedId))
                    {
                        checkedVo.Prefix = Faction.TEAM_RED_PREFIX;
                        checkedVo.IsLobbyReady = true;
                        ((IList<MultiplayerPlayerVO>)playerList.DataProvider)[i] = checkedVo;
                        playerList.RefreshList();
                    }
                 }

                ProcessPartyHotChange(mpVO.FedId, Faction.TEAM_RED_PREFIX);
            }

            return;
        }

        /// <summary>
        /// Sends a player's move to the other team to the custom match.
        /// </summary>
        private void ProcessPartyHotChange(string playerId, string faction)
        {
            _multiplayerBridge.GameClientComponent.ChangePlayerTeam(playerId, faction);
        }

        private void OnInvitationConfirm(object sender, UserInterface.Controls.GenericAlert.PopUpAnswer args)
        {

        }

        private void OnInvitationAnswered(GroupPlayRoomInviteAnswerEventArgs response)
        {
            
        }

        /// <summary>
        /// The Root check skips the redraw while the menu has no Root.
        /// </summary>
        private void FilterTabButtonSelectHandler(object sender, ListViewItemEventArgs e)
        {
            if (Root != null)
            {
                 ((ContactListView)this.GetChildByName("contactList")).RefreshList();
            }
        }

        private void OnRefreshMobaAvailablePlayers(ITween tween, object param)
        {
        }

        /// <summary>
        /// Answer to the friends sync started in OnFocusIn. It redraws contactList without
        /// re-running the online and in-room filter of RefreshContactList.
        /// </summary>
        private void RefreshCallback(UserInterfaceRequestResponse obj)
        {
            ((ContactListView)this.GetChildByName("contactList")).RefreshList();
        }

        /// <summary>
        /// Redraws only when the deselected item's data is a SocialDataList, imported here as
        /// ContactList.
        /// </summary>
        private void FilterTabButtonDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            if (Root != null && e.Data is ContactList)
            {
                ((ContactListView)this.GetChildByName("contactList")).RefreshList();
            }
        }

        /// <summary>
        /// Moves the touch's stage location to the origin by zeroing X and then Y. It is attached
        /// to touch begin, end and hold on the menu itself.
        /// </summary>
        private void BlockerTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            touchEvent.LocationInStage = new Vector2(0f, touchEvent.LocationInStage.Y);
            touchEvent.LocationInStage = new Vector2(touchEvent.LocationInStage.X, 0f);
        }

        private void SwitchButtonTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (!_isCurrentHost) return;
        }

        /// <summary>
        /// Host only, with a known room. The touched kick button must be a BitmapBase whose
        /// parent's parent is the MobaCustomLobbySubMenu row; that row's PlayerVO supplies the
        /// FedId to kick. Other touch targets are ignored.
        /// </summary>
        private void KickButtonTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (!_isCurrentHost) return;

            var context = _multiplayerBridge.GameMatchmakingComponent.CurrentLobbyRoomInfo;
            if (context == null) return;

            if (touchEvent.CurrentTarget is BitmapBase)
            {
                MultiplayerPlayerVO playerVO = ((MobaCustomLobbySubMenu)((BitmapBase)touchEvent.CurrentTarget).Parent.Parent).PlayerVO;
                _multiplayerBridge.KickFriend(playerVO.FedId);
            }
        }

        private void TeamItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            if (Root != null)
            {
                ((ContactListView)this.GetChildByName("contactList")).RefreshList();
            }
        }

        /// <summary>
        /// Host only, with a known room. Checks run in order: team balance through
        /// VerifyTeamsInGroupPlay, then HasEnoughPlayerToStartMatch. The first failure shows its
        /// localized notice and stops. When both pass, the room is made private, the lobby state is
        /// set to StartGameLoading and the game is launched.
        /// </summary>
        private void BattleTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (!_isCurrentHost)
                return;

            var context = _multiplayerBridge.GameMatchmakingComponent.CurrentLobbyRoomInfo;
            if (context != null)
            {
                var roomInfo = context;

                // Balance is checked first, so an uneven room reports that even when players are
                // also not ready.
                if (!_multiplayerBridge.GameClientComponent.VerifyTeamsInGroupPlay(roomInfo.RoomId))
                {
                    // RoomHasUnevenDistribution
                    SetNotification(LocalizationManager.GetString("STRING_UNEVEN_TEAMS"), 3f, true);
                }
                else if (!_multiplayerBridge.GameMatchmakingComponent.HasEnoughPlayerToStartMatch)
                {
                    // NotAllPlayersAreReady
                    SetNotification(LocalizationManager.GetString("STRING_SOME_PLAYERS_NOT_READY"), 3f, true);

                    _multiplayerBridge.RefreshMobaLoadouts(roomInfo.RoomId); // always refresh if error when start
                }
                else
                {
                    // RoomIsReadyForGame
                    // Made private before the start request, so the roster cannot change while
                    // the match starts.
                    _multiplayerBridge.GameClientComponent.UpdateRoomPrivacy(true);

                    Ixtarex.Log.Info("GroupPlay_TouchStartGame");

                    Ixtarex.Log.Info("GP_C_DOSTART");

                    // freeze starter, foward player loadouts
                    _multiplayerBridge.GameMatchmakingComponent.CurrentLobbyState = MatchmakingCommunications.MultiplayerLobbyState.StartGameLoading;
                    
                    
                    // The lobby state is set to loading before the start is requested.
                    _multiplayerBridge.LaunchGame();
                }
            }
        }

        /// <summary>
        /// Host only: requests fresh loadouts for the current room id, the same request the start
        /// button sends when players are not ready.
        /// </summary>
        private void NotReadyTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (!_isCurrentHost)
                return;

            var context = _multiplayerBridge.GameMatchmakingComponent.CurrentLobbyRoomInfo;
            if (context != null)
            {
                var roomInfo = context;
                _multiplayerBridge.RefreshMobaLoadouts(roomInfo.RoomId);
            }
        }

        private void DebugTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Rebuilds the roster from a room answer, redraws the chat, then runs the host's delayed
        /// refresh or the non-host's ready reply.
        /// </summary>
        private void RoomInfoCallback(MobaRoomVO roomVo)
        {
            // A null answer leaves roster and chat untouched.
            if (roomVo == null) return;

            IEnumerable<CredentialInfo> invitedCredentials = _multiplayerBridge.GameClientComponent.GetInvitedMemberCredentials();
            CredentialInfo[] invitedPlayers = (invitedCredentials == null) ? (null) : (invitedCredentials.ToArray());

            if (roomVo.Players.Count < 10) // Bot Team Side
            {
                // Example: an answer with 7 players becomes 10 bot entries built by CreateBotData
                // with indices 0 to 9. An answer with 10 or more players is kept as it is.
                roomVo.Players = new List<MultiplayerPlayerVO>(new MultiplayerPlayerVO[10]);// old vo may has uneven players number
                for (uint i = 0; i < 10; i++)
                {
                    roomVo.Players[(int)i] = _multiplayerBridge.CreateBotData(i, false);
                }
            }

            if (roomVo.Players.Count > 5) // could have added first then removed bots manually
            {
                // The list takes the room's Players list itself, so later edits through the list
                // view change roomVo.Players too.
                PartyPlayersList listRef = ((PartyPlayersList)GetChildByName("roomMembers"));
                // The list takes the room's Players list itself as its data source.
                listRef.DataProvider = roomVo.Players;
                listRef.RefreshList();
            }

            // The chat text is re-read from the ChatBridge singleton on each room answer.
            tf_chat.HtmlText = ChatBridge.Instance.GetChatHistoryHtmlText();

            // The host runs one refresh 0.5 s later when flagged, and the flag is cleared. Others
            // answer their readiness once the room waits for it.
            if (_isCurrentHost)
            {
                if (needLoadoutsRefresh)
                {
                    // The delayed call passes a null tween and the delay's parameter to
                    // OnRefreshMobaAvailablePlayers.
                    DelayedCall(0.5f, param => OnRefreshMobaAvailablePlayers(null, param));
                    needLoadoutsRefresh = false;
                }
            }
            else
            {
                // A non-host sends a ready request each time an answer arrives in WaitingForReady,
                // so repeated answers send repeated requests.
                if (roomVo.CurrentLobbyState == MatchmakingCommunications.MultiplayerLobbyState.WaitingForReady)
                {
                    _multiplayerBridge.ReadyRequest();
                }
            }
        }

        /// <summary>
        /// Rebuilds the roster from loadout data. When both loadout and players are present, each
        /// player becomes a new MultiplayerPlayerVO. Bots get fixed ready flags, while humans take
        /// readiness and hero from their loadout entry. Otherwise the current roster is copied as
        /// it is. Either way the result is logged, the list gets a fresh copy and bg_starjug1 is
        /// hidden. forceRefresh is only read for bots.
        /// </summary>
        private void RefreshLoadout(LobbyRoomInfo loadout, List<PlayerVO> players, bool forceRefresh)
        {
            PartyPlayersList partyList = ((PartyPlayersList)GetChildByName("roomMembers"));

            List<MultiplayerPlayerVO> multiplayerPlayers = new List<MultiplayerPlayerVO>();

            // Collects one log line per loadout entry and per player, written once at the end.
            string text = "BEGIN LOBBY LOADOUT-";
            // server data
            if (loadout != null && players != null)
            {
                text += " - rawLoadoutDataResponse";

                // Keyed by formatted credential, because human players are looked up by their
                // FedId.
                var loadoutMap = new Dictionary<string, LobbyPlayerInfo>();
                foreach (LobbyPlayerInfo data in loadout.PlayerInfos.Values)
                {
                    // A duplicate player credential in the loadout throws ArgumentException.
                    loadoutMap.Add(data.PlayerCredential.FormattedCredential, data);

                    // log loadout
                    text += "\nplayer id " + data.PlayerCredential.FormattedCredential + ",profile id " + data.PlayerCredential.Username + ",team index " + data.TeamName + ",player status " + data.LobbyState + ",champ id " + (data.SelectedHeroId ?? "null") + ",loadout " + (!string.IsNullOrEmpty(data.SelectedHeroId));
                }

                // build players
                foreach (PlayerVO player in players)
                {
                    MultiplayerPlayerVO multiplayerPlayer;
                    if (player.IsBot)
                    {
                        // Bots are built from the player entry alone and need no loadout entry.
                        multiplayerPlayer = new MultiplayerPlayerVO();

                        multiplayerPlayer.FedId = player.FedId;
                        multiplayerPlayer.PlayerName = player.PlayerName;
                        multiplayerPlayer.IsLobbyReady = true;
                        multiplayerPlayer.GameMode = (int)GameMode.MOBA;
                        multiplayerPlayer.LoadoutIsReady = true;
                        multiplayerPlayer.IsHost = false;

                        multiplayerPlayer.BotDifficulty = player.BotDifficulty;
                        multiplayerPlayer.BotType = player.BotType;

                        multiplayerPlayer.AvatarId = player.AvatarId;

                        multiplayerPlayer.LoadoutChampionId = player.LoadoutChampionId;
                        multiplayerPlayer.PlayerLevel = player.PlayerLevel;
                        multiplayerPlayer.Prefix = player.Prefix;

                        // Bots keep their champion and level only when forceRefresh is set and a
                        // champion id exists. Otherwise they get the fixed id and a random level
                        // from 1 to 10, since the upper bound 11 of Next is exclusive.
                        if (!forceRefresh || multiplayerPlayer.LoadoutChampionId == null || multiplayerPlayer.LoadoutChampionId == "")
                        {
                            multiplayerPlayer.LoadoutChampionId = "Warcheif";
                            multiplayerPlayer.PlayerLevel = new System.Random().Next(1, 11);
                        }
                    }
                    else
                    {
                        multiplayerPlayer = new MultiplayerPlayerVO();

                        multiplayerPlayer.FedId = player.FedId;
                        multiplayerPlayer.PlayerName = player.PlayerName;

                        // A human player with no loadout entry makes this indexer throw
                        // KeyNotFoundException.
                        LobbyPlayerInfo data = loadoutMap[multiplayerPlayer.FedId];
                        // Any lobby state other than UserLobbyState.None counts as ready.
                        multiplayerPlayer.IsLobbyReady = data.LobbyState != UserLobbyState.None;// player.IsLobbyReady is spoofed
                        multiplayerPlayer.GameMode = (int)GameMode.MOBA;
                        // The loadout counts as ready once the entry has a non-empty hero id,
                        // which is also copied below as the champion.
                        multiplayerPlayer.LoadoutIsReady = !string.IsNullOrEmpty(data.SelectedHeroId);
                        multiplayerPlayer.IsHost = false;

                        multiplayerPlayer.BotDifficulty = player.BotDifficulty;
                        multiplayerPlayer.BotType = player.BotType;

                        multiplayerPlayer.AvatarId = player.AvatarId;

                        multiplayerPlayer.LoadoutChampionId = data.SelectedHeroId;
                        multiplayerPlayer.PlayerLevel = player.PlayerLevel;
                        multiplayerPlayer.Prefix = player.Prefix;
                    }

                    // log final players
                    text += "\nplayer vo id " + multiplayerPlayer.FedId + ",profile id " + player.FedId + ",team index " + multiplayerPlayer.Prefix + ",player status " + multiplayerPlayer.IsLobbyReady + ",champ id " + (multiplayerPlayer.LoadoutChampionId ?? "null") + ",loadout " + (multiplayerPlayer.LoadoutIsReady);

                    multiplayerPlayers.Add(multiplayerPlayer);
                }
            }
            // locked room
            else
            {
                text += " - roomInfoCallback";

                // With no data provider yet, the roster is rebuilt empty.
                if (partyList.DataProvider != null)
                {
                    // DataProvider must be a list of MultiplayerPlayerVO, or the cast throws.
                    // ToList makes a separate list.
                    multiplayerPlayers = ((List<MultiplayerPlayerVO>)partyList.DataProvider).ToList();
                }

                // log loadout
                foreach (MultiplayerPlayerVO multiplayerPlayer in multiplayerPlayers)
                {
                    // log final players
                    text += "\nplayer vo id " + multiplayerPlayer.FedId + ",profile id " + multiplayerPlayer.FedId + ",team index " + multiplayerPlayer.Prefix + ",player status " + multiplayerPlayer.IsLobbyReady + ",champ id " + (multiplayerPlayer.LoadoutChampionId ?? "null") + ",loadout " + (multiplayerPlayer.LoadoutIsReady);
                }

            }
            Ixtarex.Log.Info("MULTIPLAYER_LOADOUT_TEXT: " + text);


            // ToList hands the view a copy, separate from multiplayerPlayers.
            partyList.DataProvider = multiplayerPlayers.ToList();
            partyList.RefreshList();
            ((BitmapBase)GetChildByName("bg_starjug1")).Visible = false;
        }
        #endregion

        #endregion
    }
}
