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
    using UserInterface.Controls.BetterList;
    using UserInterface.Events;
    using UserInterface.Menus.MOBA.Controls;
    using UserInterface.Utilities;
    using Ixtarex.Engine;
    using static Ixtarex.Engine.UI.Animation.Tween;
    using Math = System.Math;

    public partial class MobaCustomLobby : MenuBase
    {
        #region MobaLobby

        #region private fields
        /// <summary>
        /// Custom match lobby. The host arranges players and bots into two teams and starts the
        /// match, while other members only see the roster.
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

        private bool needLoadoutsRefresh = false;
        private bool _isCurrentHost;

        public MobaCustomLobby() : base()
        {
        }

        #region MenuBase callbacks
        protected override void Init()
        {
            base.Init();

            _multiplayerBridge = MultiplayerBridge.Instance;
        }

        protected override void RegisterBaseListeners()
        {
            base.RegisterBaseListeners();

            // All three touch phases on the lobby root go to the same handler, which zeroes the
            // stage coordinates.
            addChildListener(this, TouchEvent.TOUCH_START, BlockerTouchEndHandler);
            addChildListener(this, TouchEvent.TOUCH_END, BlockerTouchEndHandler);
            addChildListener(this, TouchEvent.TOUCH_HOLD, BlockerTouchEndHandler);

            // These listeners live as long as the menu. Lobby player events are only hooked while
            // focused. Each one must be removed in its Unregister counterpart with the same
            // method, or it keeps firing after the menu is gone.
            _multiplayerBridge.OnRefreshMobaLoadouts += RefreshLoadout;
            _multiplayerBridge.OnGetMobaCustomRoomVo += RoomInfoCallback;

            Session.Instance.CurrentUser.OnStatusChanged += OnOnlineStatusChanged;
        }

        protected override void UnregisterBaseListeners()
        {
            base.UnregisterBaseListeners();

            removeChildListener(this, TouchEvent.TOUCH_START, BlockerTouchEndHandler);
            removeChildListener(this, TouchEvent.TOUCH_END, BlockerTouchEndHandler);
            removeChildListener(this, TouchEvent.TOUCH_HOLD, BlockerTouchEndHandler);

            _multiplayerBridge.OnRefreshMobaLoadouts -= RefreshLoadout;
            _multiplayerBridge.OnGetMobaCustomRoomVo -= RoomInfoCallback;

            Session.Instance.CurrentUser.OnStatusChanged -= OnOnlineStatusChanged;
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            Session.Instance.PartyLobby.OnLobbyPlayerAdded += OnLobbyPlayerAddedOrChanged;
            Session.Instance.PartyLobby.OnLobbyPlayerRemoved += OnLobbyPlayerRemoved;
            Session.Instance.PartyLobby.OnLobbyPlayerChanged += OnLobbyPlayerAddedOrChanged;
        }

        /// <summary>
        /// If the local profile goes offline, all menus are torn down. For another user, logging in
        /// triggers a rebroadcast of the group info, and logging out only shows a message.
        /// </summary>
        private void OnOnlineStatusChanged(object sender, Ixtarex.Engine.HolosSessionAlertEventArgs e)
        {
            if (sender is User)
            {
                var user = sender as User;
                if (user.ID == PlayerProfileManager.Instance.ActiveProfile.Id)
                {
                    if (user.Status != HolosUserStatus.LOGGED_IN)
                    {
                        FloatingText.Show(string.Format("{0}({1}) is offline! You are kicked out from lobby!", user.UserName, user.ID));
                        Session.Instance.MenuManager.DestroyAllMenus();
                    }
                }
                else
                {
                    // A null context means there is no party room, so nothing is broadcast.
                    var context = Session.Instance.PartyLobby.GetCurrentChatContext();
                    if (context != null)
                    {
                        var roomInfo = context.GetPartyRoomInfo();

                        if (user.Status == HolosUserStatus.LOGGED_IN)
                        {
                            Session.Instance.GameClient.BroadcastGroupInfo(roomInfo.RoomID);
                        }
                        else
                        {
                            // the poor player will be removed from the lobby by OnLobbyPlayerRemoved
                            FloatingText.Show(string.Format("{0}({1}) is offline!", user.UserName, user.ID));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The invite list shows only contacts who are logged in and not already in the lobby,
        /// matched by ID.
        /// </summary>
        private void RefreshContactList()
        {
            Controls.ContactListView contactList = ((Controls.ContactListView)this.dispatcher.GetAssetById("contactList"));
            contactList.m_showContacts = Session.Instance.ContactList.All.Where(c => c.Status == HolosUserStatus.LOGGED_IN).ToList<CredentialInfo>();

            var contacts = Session.Instance.PartyLobby.Players.Select(p => p.Credential);
            // contacts is a deferred query, so Players is read again for every contact checked.
            contactList.m_showContacts.RemoveAll(c => contacts.Any(p => p.ID == c.ID));
            
            contactList.Fill(true, true, false, false);
        }

        private void OnLobbyPlayerRemoved(Object sender, Credential e)
        {
            // player left
            RoomInfoCallback(null);
        }

        private void OnLobbyPlayerAddedOrChanged(Object sender, LobbyPlayerInfo e)
        {
            // player added or roles changed
            RoomInfoCallback(null);
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            Session.Instance.PartyLobby.OnLobbyPlayerAdded -= OnLobbyPlayerAddedOrChanged;
            Session.Instance.PartyLobby.OnLobbyPlayerRemoved -= OnLobbyPlayerRemoved;
            Session.Instance.PartyLobby.OnLobbyPlayerChanged -= OnLobbyPlayerAddedOrChanged;
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // An invitation popup on the stack is centred on mc_popups, converted into the
            // dispatcher's coordinates.
            var invite = PopUpMenu.Find<MobaInvitationPopUp>(_stack);
            if (invite != null)
            {
                Vector2 centerInMc_popups = FlashUtil.GetGlobalCenter(mc_popups);
                Vector2 centerInRoot = FlashUtil.ConvertPoint(centerInMc_popups, mc_popups, dispatcher);
                invite.x = centerInRoot.x;
                invite.y = centerInRoot.y;
                // Enlarged to 1.5x only when the HUD height and the stage height are within 4
                // units of each other.
                if (Math.Abs(GFX.HUD.Size.Height - GFX.Stage.TwipsHeight) < 4)
                {
                    invite.scaleX = 1.5f;
                    invite.scaleY = 1.5f;
                }
            }
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }

        /// <summary>
        /// Host status is set before the room VO is requested, because the row handlers that run on
        /// the answer read _isCurrentHost.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Login
            Session.Instance.PartyLobby.LogIn(Session.Instance.Eligibility.GetHolosAccessToken());

            // Sync Friends
            Session.Instance.ContactList.SyncFriends();

            // Host
            SetAsHost(Session.Instance.PartyLobby.IsHostLocalPlayer);

            //Refresh contact list
            RefreshContactList();

            _multiplayerBridge.GetMobaCustomRoomVo();
        }

        /// <summary>
        /// Start and add-bot buttons are host only. The debug button also needs the partner's debug
        /// mode.
        /// </summary>
        private void SetAsHost(bool isHost)
        {
            _isCurrentHost = isHost;

            mc_playersHolder.Visible = isHost;

            mc_lobbyHolder.getChildById("startBtn").visible = isHost;
            mc_lobbyHolder.getChildById("addBotTeamB").visible = isHost;
            mc_lobbyHolder.getChildById("addBotTeamA").visible = isHost;
            
            mc_lobbyHolder.getChildById("debugBtn").visible = isHost && Session.Instance.Madkit.Partner.IsDebugModeOn;
        }

        /// <summary>
        /// Re-sends the local player's VO each time focus comes back to the lobby.
        /// </summary>
        public override void OnFocusRegained()
        {
            base.OnFocusRegained();

            //send playerVO to server
            Session.Instance.PartyLobby.UpdateLobbyPlayer(LocalPlayerHelper.GetLocalMultiplayerPlayerVO());

        }

        /// <summary>
        /// Clears the multiplayer mode, difficulty and room id only after the menus are destroyed,
        /// then pushes the home HUD.
        /// </summary>
        private void OnHomePressed()
        {
            Session.Instance.MenuManager.DestroyAllMenus();
            PlayerSessionFlags.Instance.MultiplayerMode = GameMode.None;
            PlayerSessionFlags.Instance.MultiplayerDifficulty = Difficulty.None;
            PlayerSessionFlags.Instance.MultiplayerRoomId = string.Empty;
            MenuManager.Instance.PushMenu(AssetManager.FULL_SCREEN_MENU, SimpleHomeHUD.AssetName, EConfig.HUD);
        }

        /// <summary>
        /// Leaves the lobby first, notifies the last battle frame if there is one, then goes home.
        /// </summary>
        private void OnBackPressed()
        {
            // force leave room
            Session.Instance.PartyLobby.LeaveLobby(null);

            BattleFrame battleFrame = OnlinePlatformSession.Instance.LastBattleFrame;

            if (battleFrame != null)
            {
                battleFrame.SendLeftRoom();
            }

            OnHomePressed();
        }

        private void BuffTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            MOBABuffsPopUp.Show(false);
        }

        private void OnChatHandler(ChatBridge sender, ChatMessageVO message, ChatTab tab)
        {
            tf_chat.htmlText = sender.GetChatHistoryHtmlText();
        }

        private void ChatTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            IProfile activeProfile = PlayerProfileManager.Instance.ActiveProfile;
            // A profile banned from chat is kept out, unless the shop catalog reports
            // NeedsFreeUnlockers.
            if (!Session.Instance.ShopCatalog.NeedsFreeUnlockers && activeProfile.IsBannedToChat)
            {
                return;
            }

            ChatBridge.Instance.ChatTabIndex = ChatTabsUtil.GetTabIndexByContext(0,ChatTab.TabsName.PARTY);
            BetterList view = (BetterList)dispatcher.getChildByName("chatDiv");
            view.setSelectedIndex(ChatTabsPresentation.TAB_CHAT_INDEX);
        }

        /// <summary>
        /// The "B" button adds bots to TEAM_1 and the "A" button to TEAM_0.
        /// </summary>
        private void AddBotTeamBTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (!_isCurrentHost) return;

            var context = Session.Instance.PartyLobby.GetCurrentChatContext();
            if (context != null)
            {
                var roomInfo = context.GetPartyRoomInfo();
                // Ten AddBotToRoom calls per tap, all using the bot type at currBotTIndex. The
                // single broadcast after the loop sends the result to the room once.
                for (uint i = 0; i < 10; i++)
                {
                    Session.Instance.GameClient.AddBotToRoom(roomInfo.RoomID, Bots.BotsUtil.GetTypeEnumByIndex(Bots.BotsUtil.currBotTIndex).ToString(), BOT_TEAMS.TEAM_1, true);
                }
                Session.Instance.GameClient.BroadcastGroupInfo(roomInfo.RoomID);
            }
        }

        private void AddBotTeamATouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (!_isCurrentHost) return;

            var context = Session.Instance.PartyLobby.GetCurrentChatContext();
            if (context != null)
            {
                var roomInfo = context.GetPartyRoomInfo();
                for (uint i = 0; i < 10; i++)
                {
                    Session.Instance.GameClient.AddBotToRoom(roomInfo.RoomID, Bots.BotsUtil.GetTypeEnumByIndex(Bots.BotsUtil.currBotTIndex).ToString(), BOT_TEAMS.TEAM_0, true);
                }
                Session.Instance.GameClient.BroadcastGroupInfo(roomInfo.RoomID);

            }
        }

        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            ((Controls.ContactListView)this.dispatcher.GetAssetById("contactList")).Fill(true, true, false, false);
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
            if (e.data != null)
            {
                // e.data must be a MultiplayerPlayerVO, or the as-cast yields null and the next
                // call throws.
                MultiplayerPlayerVO mpVO = e.data as MultiplayerPlayerVO;
                mpVO.ComputePlayerCurrentLevel();

                MobaCustomLobbySubMenu partyLobbyItem = e.item as MobaCustomLobbySubMenu;
                partyLobbyItem.PlayerVO = mpVO;
                partyLobbyItem.RefreshDisplay(mpVO.PlayerId == PlayerProfileManager.Instance.ActiveProfile.Id,
                                              mpVO.TeamIndex == BOT_TEAMS.TEAM_0,
                                              mpVO.IsBot,
                                              ((Controls.PartyPlayersList)dispatcher.GetAssetById("roomMembers")).numItems == int.Parse(StaticAssetLoader.GetTableValue("FORCE_IXTAREX_PARTY_4_PLAYERS", "0")));

                Sprite mcBackground = (Sprite)partyLobbyItem.GetChildById("mc_background");
                BitmapBase mcKickButton = (BitmapBase)partyLobbyItem.GetChildById("mc_kickButton");
                ColorMatrix colorMatrix = new ColorMatrix();

                if (_isCurrentHost)
                {
                    // For the host, the background is tappable only for players the bridge does
                    // not report as logged in. The kick button is hidden for bots and for the
                    // host's own row.
                    mcBackground.buttonMode = !_multiplayerBridge.IsUserLoggerIn(mpVO.PlayerId);
                    mcKickButton.Visible = !mpVO.IsBot && (mpVO.PlayerId != PlayerProfileManager.Instance.ActiveProfile.Id);
                }
                else
                {
                    mcBackground.buttonMode = false;
                    mcKickButton.Visible = false;
                }

                // TEAM_1 rows are dimmed to 0.3 unless isShowingAllBots is set.
                if (mpVO.TeamIndex == BOT_TEAMS.TEAM_1 && Bots.BotsUtil.isShowingAllBots == false)
                {
                    partyLobbyItem.Alpha = 0.3f;
                }
                else
                {
                    partyLobbyItem.Alpha = 1;
                }

                // Filters are assigned on every fill, null for TEAM_1, so a row refilled with
                // TEAM_1 data loses the inverted look.
                colorMatrix.Invert();
                mcBackground.filters = (mpVO.TeamIndex == BOT_TEAMS.TEAM_0) ? (new FilterBase[] { colorMatrix }) : (null);
            }
        }

        /// <summary>
        /// Host taps a human row other than their own to move that player to the other team. The
        /// local list is updated first, then the change is sent with ProcessPartyHotChange.
        /// </summary>
        private void PlayersItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            if (!_isCurrentHost || (e.data as MultiplayerPlayerVO).IsBot || (PlayerProfileManager.Instance.ActiveProfile.Id == (e.data as MultiplayerPlayerVO).PlayerId))
            {
                return;
            }

            MultiplayerPlayerVO mpVO = e.data as MultiplayerPlayerVO;
            ListView playerList = ((ListView)dispatcher.getChildByName("roomMembers"));

            if (mpVO.TeamIndex == BOT_TEAMS.TEAM_0)
            {
                for (int i = 0; i < playerList.numItems; i++)
                {
                    MultiplayerPlayerVO checkedVo = playerList.getItemAt(i) as MultiplayerPlayerVO;
                    // Matches by PlayerId, so every row with that id is moved.
                    if (EventHandlerExtension.Equals(checkedVo.PlayerId, mpVO.PlayerId))
                    {
                        checkedVo.TeamIndex = BOT_TEAMS.TEAM_1;
                        // Moving to TEAM_1 marks the player NOT_READY. Moving back to TEAM_0 marks
                        // them READY.
                        checkedVo.PlayerStatus = MultiplayerPlayerStatus.NOT_READY;
                        playerList.replaceItem(checkedVo, i);
                    }
                }

                ProcessPartyHotChange(mpVO.PlayerId, BOT_TEAMS.TEAM_1);
            }
            else if (mpVO.TeamIndex == BOT_TEAMS.TEAM_1 && playerList.getItemsBy("TeamIndex", BOT_TEAMS.TEAM_0).Length < 5)
            {
                for (int i = 0; i < playerList.numItems; i++)
                {
                    MultiplayerPlayerVO checkedVo = playerList.getItemAt(i) as MultiplayerPlayerVO;
                    if (EventHandlerExtension.Equals(checkedVo.PlayerId, mpVO.PlayerId))
                    {
                        checkedVo.TeamIndex = BOT_TEAMS.TEAM_0;
                        checkedVo.PlayerStatus = MultiplayerPlayerStatus.READY;
                        playerList.replaceItem(checkedVo, i);
                    }
                 }

                ProcessPartyHotChange(mpVO.PlayerId, BOT_TEAMS.TEAM_0);
            }

            return;
        }

        private void OnInvitationConfirm(object sender, UserInterface.Controls.GenericAlert.PopUpAnswer args)
        {

        }

        private void OnInvitationAnswered(GroupPlayRoomInviteAnswerEventArgs response)
        {
            
        }

        private void FilterTabButtonSelectHandler(object sender, ListViewItemEventArgs e)
        {
            if (dispatcher != null)
            {
                 ((Controls.ContactListView)this.dispatcher.GetAssetById("contactList")).Fill(true, true, false, false);
            }
        }

        private void OnRefreshMobaAvailablePlayers(ITween tween, object param)
        {
        }

        private void RefreshCallback(UserInterfaceRequestResponse obj)
        {
            ((Controls.ContactListView)this.dispatcher.GetAssetById("contactList")).Fill(true, true, false, false);
        }

        private void FilterTabButtonDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            if (dispatcher != null && e.data is ContactList)
            {
                ((Controls.ContactListView)this.dispatcher.GetAssetById("contactList")).Fill(true, true, false, false);
            }
        }

        /// <summary>
        /// Registered for start, end and hold on the lobby root.
        /// </summary>
        private void BlockerTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            touchEvent.stageX = 0;
            touchEvent.stageY = 0;
        }

        private void SwitchButtonTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (!_isCurrentHost) return;
        }

        /// <summary>
        /// Host only. The player is read from the data of the kick button's grandparent, so the
        /// button must stay exactly two levels below the row that holds the VO.
        /// </summary>
        private void KickButtonTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (!_isCurrentHost) return;

            var context = Session.Instance.PartyLobby.GetCurrentChatContext();
            if (context == null) return;

            if (touchEvent.currentTarget is BitmapBase)
            {
                MultiplayerPlayerVO playerVO = (MultiplayerPlayerVO)((BitmapBase)touchEvent.currentTarget).parent.parent.data;
                context.KickPlayer(playerVO.PlayerId);
            }
        }

        private void TeamItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            if (dispatcher != null)
            {
                ((Controls.ContactListView)this.dispatcher.GetAssetById("contactList")).Fill(true, true, false, false);
            }
        }

        /// <summary>
        /// Start checks run in order: even teams first, then readiness. The room is locked only
        /// when both pass.
        /// </summary>
        private void BattleTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (!_isCurrentHost)
                return;

            var context = Session.Instance.PartyLobby.GetCurrentChatContext();
            if (context != null)
            {
                var roomInfo = context.GetPartyRoomInfo();

                if (!Session.Instance.GameClient.VerifyTeamsInGroupPlay(roomInfo.RoomID))
                {
                    // RoomHasUnevenDistribution
                    FloatingText.Show(Strings.GetString("STRING_UNEVEN_TEAMS"));
                }
                else if (!Session.Instance.GameClient.IsRoomReadyToGroupPlay(roomInfo.RoomID))
                {
                    // NotAllPlayersAreReady
                    FloatingText.Show(Strings.GetString("STRING_SOME_PLAYERS_NOT_READY"));

                    // On a readiness failure, loadouts are refreshed so the host sees current
                    // states.
                    _multiplayerBridge.RefreshMobaLoadouts(roomInfo.RoomID); // always refresh if error when start
                }
                else
                {
                    // RoomIsReadyForGame
                    roomInfo.RoomAvailability = HolosPartyAvailability.LOCKED;
                    // Locked and made invite-only before the start request, so the roster cannot
                    // change while the match starts.
                    context.SetRoomAvailability(roomInfo.RoomAvailability);
                    roomInfo.RoomJoinPolicy = HolosPartyJoinPolicy.INVITONLY;
                    context.SetRoomJoinPolicy(roomInfo.RoomJoinPolicy);

                    StaticAssetLoader.AddLogFromClient("GroupPlay_TouchStartGame");

                    // Runs later at startup. It activates the CharMap named after the current
                    // language, or the default language if none is set.
                    FlashStarter.syncLanguageOnStartup = () =>
                    {
                        UserInterface.Spanish.Strings.Language currentLanguage = (UserInterface.Spanish.Services.LocalisationService.CurrentLanguage != UserInterface.Spanish.Strings.Language.UNDEFINED) ? (UserInterface.Spanish.Services.LocalisationService.CurrentLanguage) : (UserInterface.Spanish.Services.LocalisationService.LANGUAGE_DEFAULT);
                        ((Ixtarex.Engine.CharMap)Ixtarex.Engine.Engine.Instance.FindOne("CharMaps", currentLanguage.ToString())).activate();
                    };
                    FlashStarter.startListeningForMultiplayerMessages = false;
                    FlashStarter.gameMode = GameMode.Moba;
                    FlashStarter.roomId = roomInfo.RoomID;
                    // Tag must hold a boxed byte. Unboxing any other type throws
                    // InvalidCastException.
                    FlashStarter.teamId = (byte)tf_chat.Tag;
                    FlashStarter.mobaGameModeID = _multiplayerBridge.MobaGameModeID;
                    OnlinePlatformSession.IsInGame = true;
                    StaticAssetLoader.AddLogFromClient("GP_C_DOSTART");

                    // freeze starter, foward player loadouts
                    context.SetPartyState(MobaCustomState.SINGLETON.IN_GAME);
                    
                    
                    // The party state is set to IN_GAME before the start is requested.
                    Session.Instance.GameClient.RequestGameStart(roomInfo.RoomID);

                    Counter.RequestGroupPlayServerStart(false);
                }
            }
        }

        private void NotReadyTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (!_isCurrentHost)
                return;

            var context = Session.Instance.PartyLobby.GetCurrentChatContext();
            if (context != null)
            {
                var roomInfo = context.GetPartyRoomInfo();
                _multiplayerBridge.RefreshMobaLoadouts(roomInfo.RoomID);
            }
        }

        private void DebugTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Null room data is ignored. A room with fewer than 10 players is replaced wholesale by 10
        /// bot entries, indices 0 to 9, so any players in the short array are dropped.
        /// </summary>
        private void RoomInfoCallback(MobaRoomVO roomVo)
        {
            if (roomVo == null) return;

            IEnumerable<CredentialInfo> invitedCredentials = Session.Instance.PartyLobby.GetInvitedMemberCredentials();
            CredentialInfo[] invitedPlayers = (invitedCredentials == null) ? (null) : (invitedCredentials.ToArray());

            if (roomVo.Players.Length < 10) // Bot Team Side
            {
                roomVo.Players = new MultiplayerPlayerVO[10];// old vo may has uneven players number
                for (uint i = 0; i < 10; i++)
                {
                    roomVo.Players[i] = Session.Instance.CurrentUser.CreateBotData(i, false);
                }
            }

            if (roomVo.Players.Length > 5) // could have added first then removed bots manually
            {
                PartyPlayersList listRef = ((PartyPlayersList)dispatcher.GetAssetById("roomMembers"));
                // The list takes the room's Players array itself as its data source.
                listRef.dataSource = roomVo.Players;
                listRef.Fill(false, true, true, false, false);
            }

            tf_chat.htmlText = ChatBridge.Instance.GetChatHistoryHtmlText();

            // The host runs one refresh 0.5 s later when flagged, and the flag is cleared. Others
            // check game readiness once the room reports FIGHT_READY.
            if (_isCurrentHost)
            {
                if (needLoadoutsRefresh)
                {
                    StartCoroutine(AssetUpdateUtilities.BdQDelayer(OnRefreshMobaAvailablePlayers, 0.5f));
                    needLoadoutsRefresh = false;
                }
            }
            else
            {
                if (roomVo.State == MobaCustomState.SINGLETON.FIGHT_READY.RemoteValue)
                {
                    Session.Instance.PartyLobby.SessionCheckGameReadiness();
                }
            }
        }

        /// <summary>
        /// Rebuilds the roster from server data when both loadout and players are present,
        /// otherwise from the list's current data. Either way the result is logged, the list is
        /// refilled and bg_starjug1 is hidden.
        /// </summary>
        private void RefreshLoadout(Controls.MobaPartyPlayerList loadout, List<PlayerVO> players, bool forceRefresh)
        {
            PartyPlayersList partyList = ((PartyPlayersList)dispatcher.GetAssetById("roomMembers"));

            List<MultiplayerPlayerVO> multiplayerPlayers = new List<MultiplayerPlayerVO>();

            string text = "BEGIN LOBBY LOADOUT-";
            // server data
            if (loadout != null && players != null)
            {
                text += " - rawLoadoutDataResponse";

                var loadoutMap = new Dictionary<string, MobaPartyPlayerList.PlayerData>();
                foreach (MobaPartyPlayerList.PlayerData data in loadout.Players)
                {
                    // A duplicate PlayerID in the loadout throws ArgumentException.
                    loadoutMap.Add(data.PlayerID, data);

                    // log loadout
                    text += "\nplayer id " + data.PlayerID + ",profile id " + data.ProfileID + ",team index " + data.TeamIndex + ",player status " + data.PlayerStatus + ",champ id " + (data.ChampionID ?? "null") + ",loadout " + (data.HasLoadout);
                }

                // build players
                foreach (PlayerVO player in players)
                {
                    MultiplayerPlayerVO multiplayerPlayer;
                    if (player.IsBot)
                    {
                        multiplayerPlayer = new MultiplayerPlayerVO();

                        multiplayerPlayer.PlayerId = player.Id;
                        multiplayerPlayer.PlayerName = player.Name;
                        multiplayerPlayer.PlayerStatus = MultiplayerPlayerStatus.READY;
                        multiplayerPlayer.GameMode = (int)GameMode.Moba;
                        multiplayerPlayer.LoadoutIsReady = true;
                        multiplayerPlayer.IsPartyLeader = false;

                        multiplayerPlayer.IsBot = true;
                        multiplayerPlayer.BotDifficulty = player.BotDifficulty;
                        multiplayerPlayer.BotType = player.BotType;

                        multiplayerPlayer.AvatarId = player.AvatarId;

                        multiplayerPlayer.LoadoutChampionId = player.LoadoutChampionId;
                        multiplayerPlayer.PlayerLevel = player.PlayerLevel;
                        multiplayerPlayer.TeamIndex = player.TeamIndex;

                        // Unless forceRefresh is set and a champion id is present, a bot gets the
                        // fixed id "Warcheif" and a random level from 1 to 10. Next excludes 11.
                        if (!forceRefresh || multiplayerPlayer.LoadoutChampionId == null || multiplayerPlayer.LoadoutChampionId == "")
                        {
                            multiplayerPlayer.LoadoutChampionId = "Warcheif";
                            multiplayerPlayer.PlayerLevel = ((Verbose4Platform)PlatformServices.Instance).rnd.Next(1, 11);
                        }
                    }
                    else
                    {
                        multiplayerPlayer = new MultiplayerPlayerVO();

                        multiplayerPlayer.PlayerId = player.Id;
                        multiplayerPlayer.PlayerName = player.Name;

                        // Every human player must appear in the loadout, or the lookup throws
                        // KeyNotFoundException.
                        MobaPartyPlayerList.PlayerData data = loadoutMap[multiplayerPlayer.PlayerId];
                        multiplayerPlayer.PlayerStatus = data.PlayerStatus;// player.PlayerStatus is spoofed
                        multiplayerPlayer.GameMode = (int)GameMode.Moba;
                        multiplayerPlayer.LoadoutIsReady = data.HasLoadout;
                        multiplayerPlayer.IsPartyLeader = false;

                        multiplayerPlayer.IsBot = false;
                        multiplayerPlayer.BotDifficulty = player.BotDifficulty;
                        multiplayerPlayer.BotType = player.BotType;

                        multiplayerPlayer.AvatarId = player.AvatarId;

                        multiplayerPlayer.LoadoutChampionId = data.ChampionID;
                        multiplayerPlayer.PlayerLevel = player.PlayerLevel;
                        multiplayerPlayer.TeamIndex = player.TeamIndex;
                    }

                    // log final players
                    text += "\nplayer vo id " + multiplayerPlayer.PlayerId + ",profile id " + player.Id + ",team index " + multiplayerPlayer.TeamIndex + ",player status " + multiplayerPlayer.PlayerStatus + ",champ id " + (multiplayerPlayer.LoadoutChampionId ?? "null") + ",loadout " + (multiplayerPlayer.LoadoutIsReady);

                    multiplayerPlayers.Add(multiplayerPlayer);
                }
            }
            // locked room
            else
            {
                text += " - roomInfoCallback";

                if (partyList.dataSource != null)
                {
                    // dataSource must be a MultiplayerPlayerVO array, or the cast throws. ToList
                    // makes a separate list.
                    multiplayerPlayers = ((MultiplayerPlayerVO[])partyList.dataSource).ToList();
                }

                // log loadout
                foreach (MultiplayerPlayerVO multiplayerPlayer in multiplayerPlayers)
                {
                    // log final players
                    text += "\nplayer vo id " + multiplayerPlayer.PlayerId + ",profile id " + multiplayerPlayer.Id + ",team index " + multiplayerPlayer.TeamIndex + ",player status " + multiplayerPlayer.PlayerStatus + ",champ id " + (multiplayerPlayer.LoadoutChampionId ?? "null") + ",loadout " + (multiplayerPlayer.LoadoutIsReady);
                }

            }
            Session.Instance.Madkit.LogData("MULTIPLAYER_LOADOUT_TEXT", text);


            // If there is no server data and no earlier data source, the list is emptied.
            partyList.dataSource = multiplayerPlayers.ToArray();
            partyList.Fill(false, true, true);
            ((BitmapBase)GetChildById("bg_starjug1")).visible = false;
        }
        #endregion

        #endregion
    }
}
