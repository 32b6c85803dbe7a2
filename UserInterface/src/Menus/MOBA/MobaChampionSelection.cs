/*
 * Runs the champion-pick screen of a multiplayer lobby for both MOBA and COOP modes. OnPush needs
 * MobaChampionSelectionParams; it looks up the child display objects, arms the time limit for
 * hosts only, and builds Champions as fresh copies of the inventory's MOBA champions, flagged as
 * selected or disabled from the local pick and any bot picks. List handlers store the chosen
 * UniqueID in _selectedUniqueID and push it to the multiplayer and inventory bridges, while lobby
 * state events set host status and the ready button. _selectedUniqueID, _botUniqueIDs and
 * Champions are the state that the data handlers, refreshes and bot popup all read. The countdown
 * chains one-second tweens from StartCountdownLoop through OnPlayCountdownAnimation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Coop.Controls;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Utilities;
using Ixtarex.OnlinePlatform;
using static Ixtarex.Engine.UI.Animation.Tween;
using PlayerVO = UserInterface.Bridges.PlayerProfile.VO.PlayerVO;
using UserInterface.Managers;
using UserInterface.Bridges.Sound;
using LocalizationClient = UserInterface.Managers.LocalizationManager;
using MobaChampionVO = UserInterface.Bridges.PlayerProfile.VO.ChampionVO;

namespace UserInterface.Menus.MOBA
{
    public partial class MobaChampionSelection  : MenuBase
    {
        #region IDs_DEFINITION
        /// <summary>
        /// Tab indices; a negative tab selection index falls back to IDX_FRIENDS.
        /// </summary>
        private const int IDX_FRIENDS = 0;
        private const int IDX_GUILD = 1;
        #endregion

        #region FIELDS

        
        /// <summary>
        /// Stays null until the first lobby state event arrives; readers compare with == true, so
        /// null is handled like "not host".
        /// </summary>
        private bool? _isCurrentHost = null;
        
        /// <summary>
        /// Both flags are set to true each time LobbyRoomChanged handles an update while this
        /// screen is current.
        /// </summary>
        private bool _isLoadoutUpdated = false;
        private bool _isDisplayUpdated = false;

        /// <summary>
        /// Bridge singletons are cached in Init, so Init must have run before OnPush or any handler
        /// uses them.
        /// </summary>
        InventoryBridge _inventoryBridge;
        AnimationBridge _animationBridge;
        MultiplayerBridge _multiplayerBridge;

        /// <summary>
        /// Tag values for countdown tweens; every countdown step is tagged with
        /// TWEEN_TAG_COUNTDOWN.
        /// </summary>
        private const int TWEEN_TAG_COUNTDOWN_LOOP = 2007091412;
        private const int TWEEN_TAG_COUNTDOWN = 2007091312;
        /// <summary>
        /// Number to show next in the countdown: StartCountdownLoop sets it to 10, and each step
        /// displays it and then decrements it.
        /// </summary>
        int _countdownValue = 0;

        bool finalCountdownStarted = false;

        private bool needCharacterRefresh;
        #endregion

        #region SHARED_VALUES

        /// <summary>
        /// Working list of champion copies that carry the selection flags; list handlers index it
        /// by item index, so it must line up with the lists' DataProvider order.
        /// </summary>
        List<ChampionVO> _champions;
        public List<ChampionVO> Champions { get { return _champions; } private set { _champions = value; } }

        /// <summary>
        /// Built in OnPush and assigned to the background image.
        /// </summary>
        string _backgroundVFXPath;
        public string BackgroundVFXPath { get { return _backgroundVFXPath; } private set { _backgroundVFXPath = value; } }

        private string _teamLeaderId = null;
        public String TeamLeaderId { set { _teamLeaderId = value; } }

        private int _totalLeaders = 0;
        public int TotalLeaders { set { _totalLeaders = value; } }

        /// <summary>
        /// A value of 0 means no champion is picked; LoadoutItemTapHandler does nothing while it is
        /// 0.
        /// </summary>
        private int _selectedUniqueID = 0;
        public int SelectedUniqueID { set { _selectedUniqueID = value; } }

        /// <summary>
        /// Holds the champion UniqueIDs taken by bots; the COOP branch of OnPush creates it, and it
        /// can also be set through BotUniqueIDs.
        /// </summary>
        private List<int> _botUniqueIDs;
        public List<int> BotUniqueIDs { set { _botUniqueIDs = value; } }

        /// <summary>
        /// Filters are kept per mode; OnPush resets both to NONE, and FilterTabButtonSelectHandler
        /// writes only the one for the current Mode.
        /// </summary>
        private ChampionFilter _mobaChampionFilter;
        public ChampionFilter MobaChampionFilter { set { _mobaChampionFilter = value; } }

        private ChampionFilter _coopChampionFilter;
        public ChampionFilter CoopChampionFilter { set { _coopChampionFilter = value; } }

        #endregion

        #region COMPONENTS

        /// <summary>
        /// Every component below is looked up by child name in OnPush, and none is set if OnPush
        /// returns early.
        /// </summary>
        ContextualPopup mc_contextualPopup;
        Sprite mc_friendsHolder;
        TextBase tf_online;
        TextBase tf_selectionLabel;
        Sprite mc_championsHolder;
        TimerText tf_timeLimit;
        Sprite mc_leaderHolder;
        TextBase tf_leaderSkillLabel;
        TextBase tf_leaderSkillValue;
        TextBase tf_warning;
        Sprite mc_modelHitzone;

        //Countdown
        TextBase tf_countdown;
        Sprite mc_countdownHolder;
        TextBase tf_countdownBg;
        Sprite mc_countdownDecoHolder;
        TextBase tf_countdownDeco;

        CoopAddBot mc_coopAddBotPopUp;

        #endregion

        #region MAIN

        /// <summary>
        /// Reads the matchmaking singleton on each access rather than caching it.
        /// </summary>
        GameMatchmakingComponent GameMatchmaking
        {
            get
            {
                return GameMatchmakingComponent.Instance;
            }
        }

        /// <summary>
        /// Initalize the component, and declare any listeners
        /// </summary>
        protected override void Init()
        {
            // Base initialization runs first, then the three bridge singletons are cached for the
            // rest of the menu's life.
            base.Init();
            _inventoryBridge = InventoryBridge.Instance;
            _animationBridge = AnimationBridge.Instance;
            _multiplayerBridge = MultiplayerBridge.Instance;
        }

        /// <summary>
        /// Removes all listeners and other items added earlier
        /// </summary>
        protected override void Destroy()
        {

            // Intro music is stopped before base teardown; the null-conditional skips this when no
            // sound client is set.
            _soundEffectsClient?.StopMusic(MUSIC_INTRO);

            base.Destroy();
        }

        /// <summary>
        /// The functions to assign to the back and home button
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            // Any exception from base registration or list handler registration is logged and
            // swallowed, so a focus change is not interrupted by it.
            try
            {
                base.RegisterFocusedListeners();
                RegisterListsHandlers();
            }
            catch (Exception e)
            {
                Ixtarex.Log.Error(e);
            }
        }

        /// <summary>
        /// Mirrors RegisterFocusedListeners: errors raised while removing handlers are logged, not
        /// rethrown.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            try
            {
                base.UnregisterFocusedListeners();
                UnregisterListsHandlers();
            }
            catch (Exception e)
            {
                Ixtarex.Log.Error(e);
            }
        }

        #endregion

        #region MENU_STACK_PUSH/POP/FOCUS

        /// <summary>
        /// Pushed with parameters from lobby
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            // If the params are of the wrong type, the method returns before any component lookup,
            // so the component fields stay unset.
            if (!(e.Param is MobaChampionSelectionParams))
            {
                return;
            }

            // Child names must match the display asset; the leader skill value field is looked up
            // under "tf_skillValue".
            this.mc_friendsHolder = this.GetChildByName<Sprite>("mc_friendsHolder");
            this.tf_online = this.GetChildByName<TextBase>("tf_online");
            this.tf_selectionLabel = this.GetChildByName<TextBase>("tf_selectionLabel");
            this.mc_championsHolder = this.GetChildByName<Sprite>("mc_championsHolder");
            this.tf_timeLimit = this.GetChildByName<TimerText>("tf_timeLimit");
            this.mc_leaderHolder = this.GetChildByName<Sprite>("mc_leaderHolder");
            this.tf_leaderSkillLabel = this.GetChildByName<TextBase>("tf_leaderSkillLabel");
            this.tf_leaderSkillValue = this.GetChildByName<TextBase>("tf_skillValue");
            this.tf_warning = this.GetChildByName<TextBase>("tf_warning");
            this.mc_modelHitzone = this.GetChildByName<Sprite>("mc_modelHitzone");
            this.tf_countdown = this.GetChildByName<TextBase>("tf_countdown"); ;
            this.mc_countdownHolder = this.GetChildByName<Sprite>("mc_countdownHolder"); ;
            this.tf_countdownBg = this.GetChildByName<TextBase>("tf_countdownBg"); ;
            this.mc_countdownDecoHolder = this.GetChildByName<Sprite>("mc_countdownDecoHolder"); ;
            this.tf_countdownDeco = this.GetChildByName<TextBase>("tf_countdownDeco"); ;
            this.mc_coopAddBotPopUp = this.GetChildByName<CoopAddBot>("mc_coopAddBotPopUp");
            this.mc_contextualPopup = this.GetChildByName<ContextualPopup>("mc_contextualPopup");
            

            // Only the host runs the time limit: it takes priority and stops at zero, and when it
            // completes TimeLimitReached runs. Removing the handler before adding it keeps it from
            // being attached twice when the menu is pushed again. Guests just hide the timer.
            if (_multiplayerBridge.IsHost)
            {
                this.tf_timeLimit.HasPriority = true;
                this.tf_timeLimit.StopsAtZero = true;
                this.tf_timeLimit.TimerComplete -= this.TimeLimitReached;
                this.tf_timeLimit.TimerComplete += this.TimeLimitReached;
            }
            else
            {
                this.tf_timeLimit.Visible = false;
            }            



            // The type check at the top of the method guarantees this cast succeeds.
            MobaChampionSelectionParams c_instance = e.Param as MobaChampionSelectionParams;
            GameMode mode = c_instance.Mode;

            this.BackgroundVFXPath = PATH_MAIN_VFX + "MainVFX_256";
            // Clears the spawn flag, so SpawnCharacter can place a model again on this visit.
            _multiplayerBridge.IsCharacterSpawned = false;

            // Only the host resets the countdown flag and collects the players' unique IDs.
            if (_multiplayerBridge.IsHost)
            {
                _multiplayerBridge.IsCountdownActive = false;
                GetPlayersUniqueIDs();               
            }     
            // _champions keeps the inventory list as returned; Champions is rebuilt from it below
            // as new objects, so the inventory entries themselves get no flags.
            _champions = _inventoryBridge.GetMobaChampions().Cast<ChampionVO>().ToList();

            // This branch is chosen by the bridge's MultiplayerGameMode, not by the menu's Mode
            // property.
            if (GameMode.COOP == _multiplayerBridge.MultiplayerGameMode)
            {
                MobaChampionVO trainingHero = _inventoryBridge.GetMobaSelectedChampion();
                List<MobaChampionVO> trainingChampionsCollection = _inventoryBridge.GetMobaChampions();
                
                List<UserInterface.Bridges.PlayerProfile.VO.PlayerVO> lobbyPlayers = _multiplayerBridge.PlayerRoom.Players;

                // A UniqueID of 0 on the first lobby player is treated as "no champion chosen"; in
                // that case the host gets the first inventory champion, selected by its HeroID.
                // With an empty inventory nothing is selected.
                if (_multiplayerBridge.IsHost && lobbyPlayers[0].SelectedChampionVo.UniqueID == 0)
                {
                    trainingHero = trainingChampionsCollection.FirstOrDefault(); //assign a default hero to host if he has not selected a hero at training
                    if (trainingHero != null)
                    {
                        _multiplayerBridge.SelectMobaChampion(trainingHero.HeroID);
                    }
                }

                // The local selection is read from the first lobby player's selected champion.
                _selectedUniqueID = lobbyPlayers[0].SelectedChampionVo.UniqueID;               
                _botUniqueIDs = new List<int>();

                for(int i = 0; i < lobbyPlayers.Count; i++)
                {
                    // Only bots with a non-empty FedId add their champion UniqueID to the bot
                    // list.
                    if (lobbyPlayers[i].IsBot && lobbyPlayers[i].FedId != "")
                    {
                        _botUniqueIDs.Add(lobbyPlayers[i].SelectedChampionVo.UniqueID);
                    }
                }

                // Each copy takes UniqueID, HeroID and Level. The local pick is selected but still
                // enabled, while bot picks are selected and disabled. Example: _selectedUniqueID 5
                // and bots [7] give champion 5 IsSelected, champion 7 IsSelected and IsDisabled,
                // and the rest plain. If the local pick is also a bot pick, the first branch wins
                // and it stays enabled.
                this.Champions = _champions.ConvertAll<ChampionVO>(
                    delegate(ChampionVO vo)
                    {
                        ChampionVO newVO = new ChampionVO()
                        {
                            UniqueID = vo.UniqueID,
                            HeroID = vo.HeroID,
                            Level = vo.Level
                        };

                        if (_selectedUniqueID == vo.UniqueID)
                        {
                            newVO.IsSelected = true;
                        }
                        else if (_botUniqueIDs.Contains(vo.UniqueID))
                        {
                            newVO.IsSelected = true;
                            newVO.IsDisabled = true;
                        }

                        return newVO;
                    }
                );
            }
            else
            {
                // Outside COOP there is no bot handling; the champion matching _selectedUniqueID
                // is marked both selected and disabled.
                this.Champions = _champions.ConvertAll<ChampionVO>(
                    delegate(ChampionVO vo)
                    {
                        ChampionVO newVO = new ChampionVO()
                        {
                            UniqueID = vo.UniqueID,
                            HeroID = vo.HeroID,
                            Level = vo.Level
                        };

                        if (vo.UniqueID == _selectedUniqueID)
                        {
                            newVO.IsSelected = true;
                            newVO.IsDisabled = true;
                        }

                        return newVO;
                    }
                );
            }
            

            this.mc_background.Img = BackgroundVFXPath;
            // The mode label shows the COOP string only in COOP; every other mode gets the MOBA
            // string.
            this.btn_modeName.SetText(Mode == GameMode.COOP ? LocalizationClient.GetString("IDS_COOP_TEXT") : LocalizationClient.GetString("IDS_MOBA_TEXT"));

            // Removing the handler before adding it keeps lobby state changes from being handled
            // twice across repeated pushes.
            _multiplayerBridge.GameMatchmakingComponent.UserLobbyStateChanged -= GameMatchmaking_UserLobbyStateChanged;
            _multiplayerBridge.GameMatchmakingComponent.UserLobbyStateChanged += GameMatchmaking_UserLobbyStateChanged;
            _mobaChampionFilter = ChampionFilter.NONE;
            _coopChampionFilter = ChampionFilter.NONE;
            // Requests fresh room info; RoomInfoCallback then refreshes the view.
            _multiplayerBridge.GetRoomInfoRequest(RoomInfoCallback, false);
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }

        /// <summary>
        /// Menu being focused, refresh the online users and invites
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            // Friends are refreshed only if the social bridge can be attached.
            AttachBridge<UserInterface.Bridges.Social.SocialBridge>()?.RefreshFriends(null);
        }

        /// <summary>
        /// Menu losing focus, release the dynamic components and pause the timer
        /// </summary>
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            // Dynamic components are released and the time limit paused while another menu has
            // focus.
            UnregisterAllDynamicComponents();
            tf_timeLimit.PauseTimer();
        }

        /// <summary>
        /// on back/escape pressed
        /// </summary>
        private void OnBackPressed()
        {
            OnBackKeyPress();
        }

        /// <summary>
        /// on home pressed
        /// </summary>
        private void OnHomePressed()
        {
            OnHomeKeyPress();
        }

        /// <summary>
        /// Exit menu confirmation handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args">Answer</param>
        private void ExitMenuConfirmation(object sender, PopUpAnswer args)
        {
            // Only a Confirm answer leaves the room. COOP exits the team room; other modes leave
            // the MOBA room, passing whether this player hosts it. Then the inventory champion
            // selection is cleared with an empty string, the back sound plays and the menu is
            // popped.
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            { 
                if (Mode == GameMode.COOP) 
                {
                    _multiplayerBridge.ExitGroupPlayTeamRoom();
                }
                else
                {
                    MobaRoomVO mobaRoom = _multiplayerBridge.PlayerRoom;
                    _multiplayerBridge.LeaveMobaRoomConfirmation(mobaRoom.IsHost);
                }
                _inventoryBridge.SelectMOBAChampion(string.Empty);
                this._soundEffectsClient?.PlaySFX(SFX_UI_BUTTON_BACK);
                Root.routerManager.Pop(this);
            }
        }

        /// <summary>
        /// Handles touches on the buff part of the list
        /// </summary>
        /// <param name="sender">Controol</param>
        /// <param name="touchEvent">Touch info</param>
        private void BuffTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The not-enough-coins state is detected by comparing the warning text with its
            // localized string. Only in that state does a store prompt appear, and confirming it
            // routes to the MOBA boosters category of the store.
            if (tf_warning.Text == LocalizationClient.GetString("IDS_MATCHMAKING_ERR_10021"))
            {
                PopUpAnswerHandler acceptFunction = (blah, param) =>
                {
                    if (param.Action == PopUpAnswer.PopUpAction.Confirm)
                        Root.routerManager.RouteIAP(new Dictionary<string, object> { { "category", STORE_MOBA_BOOSTERS } });
                };
                Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = LocalizationClient.GetString("IDS_GO_TO_STORE"), MessageStrID = LocalizationClient.GetString("IDS_NOT_ENOUGH_COINS_BUFFS_QUESTION"), ShowConfirmButton = true, ShowCancelButton = true, Callback = acceptFunction });
            }
        }

        /// <summary>
        /// Updating the champions listview with the real data from our champions
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="e">Data</param>
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            (e.ItemRenderer as ChampionPortraitItem).ChampionVO = this.Champions[e.ItemIndex];
            // The renderer is marked selected when its champion is the local pick; the flags set
            // on the Champions copies are not the only source of selection.
            if (_selectedUniqueID == (e.ItemRenderer as ChampionPortraitItem).ChampionVO.UniqueID)
            {
                (e.ItemRenderer as ChampionPortraitItem).IsSelected = true;
            }

            // In COOP, bot champions are locked and their SelectedNum is reset to 0. The IsLocked
            // check means a renderer that is already locked is left alone when data is supplied
            // again.
            if (Mode == GameMode.COOP)
            {
                if (_botUniqueIDs.Any((x) => x == (e.ItemRenderer as ChampionPortraitItem).ChampionVO.UniqueID) && (e.ItemRenderer as ChampionPortraitItem).IsLocked == false)
                {
                    (e.ItemRenderer as ChampionPortraitItem).IsLocked = true;
                    (e.ItemRenderer as ChampionPortraitItem).SelectedNum = 0;
                }
            }
        }

        /// <summary>
        /// Hanlder for the champions list, signaling it has selected a champion
        /// </summary>
        /// <param name="sender">The component that has sent the data</param>
        /// <param name="e">Event arguments usually containing the source component</param>
        private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            // _selectedUniqueID must be written before RefreshPlayerChampionSelection, which reads
            // it; the ID is then also copied into the push params as CharacterID.
            int uniqueID = this.Champions[e.ItemIndex].UniqueID;
            _selectedUniqueID = uniqueID;

            RefreshPlayerChampionSelection();
            MobaChampionSelectionParams c_instance = Params as MobaChampionSelectionParams;
            c_instance.CharacterID = uniqueID;
        }

        private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            // Deselecting a champion turns the ready button off.
            EnableReadyButton(false);
        }

        /// <summary>
        /// Event fired by the tab button being selected.
        /// </summary>
        /// <param name="sender">The component that has sent the data</param>
        /// <param name="e">Event arguments usually containing the source component</param>
        private void FilterTabButtonSelectHandler(object sender, ListViewItemEventArgs e)
        {
            // The tab's Data is cast to ChampionFilter with "as", so data of another type yields
            // null as the filter.
            var component = e.DisplayItem as ListViewItem;
            ChampionFilter filter = component.Data as ChampionFilter;
            
            // The chosen filter is stored only for the current Mode; modes other than MOBA and
            // COOP store nothing, but the previous list is still unselected.
            if (this.Mode == GameMode.MOBA)
            {
                this._mobaChampionFilter = filter;
            }
            else if(this.Mode == GameMode.COOP)
            {
                this._coopChampionFilter = filter;
            }
            this.UnSelectPreviousList(true);            
            
        }

        private void FilterTabButtonDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var component = e.DisplayItem as ListViewItem;
            // Only deselecting the btn_boTitle tab inside mc_filterContainer closes the previous
            // list.
            if (component == this.GetElement<ListViewItem>("mc_filterContainer.btn_boTitle"))
            {
                this.ClosePreviousList();
            }
        }

        private void FriendsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void FriendsItemTapHandler(object sender, ListViewItemEventArgs e)
        {

        }

        


        /// <summary>
        /// Invitation popup closes
        /// </summary>
        private void OnInvitationConfirm(object sender, PopUpAnswer args)
        {
            // Any answer other than Confirm rejects the invitation and stops here.
            if (args.Action != PopUpAnswer.PopUpAction.Confirm)
            {
                _multiplayerBridge.RejectRoomInvitation();
                return;
            }
           
            MobaRoomVO joinRoom = _multiplayerBridge.PlayerRoom;

            // A player already in a party room leaves it before accepting, so they are never in
            // both rooms at once.
            if(_multiplayerBridge.IsInPartyRoom)
            {
                _multiplayerBridge.ExitGroupPlayTeamRoom();
            }

            _multiplayerBridge.AcceptRoomInvitation(OnInvitationAnswered);

        }

        /// <summary>
        /// Called when we answer an invitation either yes or no
        /// </summary>
        /// <param name="response"></param>
        private void OnInvitationAnswered(GroupPlayRoomInviteAnswerEventArgs response)
        {
            
        }

        /// <summary>
        /// Handler for the tabs list, signaling it has selected a tab
        /// </summary>
        /// <param name="sender">The component that has sent the data</param>
        /// <param name="e">Event arguments usually containing the source component</param>
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            // A negative index, meaning no tab, falls back to the friends tab index.
            int index = e.ItemIndex;
            if (index < 0)
            {
                index = IDX_FRIENDS;
            }
        }

        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            // Deselecting a tab clears the selection label.
            this.tf_selectionLabel.Text = string.Empty;
        }

        /// <summary>
        /// Load Loadout Data
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="e">Data</param>
        private void LoadoutItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            // Weapon slots are 1-based while list items are 0-based, so item 0 selects slot 1;
            // nothing happens while no champion is picked.
            if (_selectedUniqueID != 0)
                _inventoryBridge.SelectChampionWeapon(_selectedUniqueID, e.ItemIndex + 1);
        }

        /// <summary>
        /// When the host has pressed the ready button
        /// </summary>
        private void ReadyTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // Uses the same coin check as BuffTouchEndHandler: when the warning shows the
            // not-enough-coins text, a store prompt is offered instead of going ready.
            if (this.tf_warning.Text == LocalizationClient.GetString("IDS_MATCHMAKING_ERR_10021"))
            {
                PopUpAnswerHandler acceptFunction = (blah, param) =>
                {
                    if (param.Action == PopUpAnswer.PopUpAction.Confirm)
                        Root.routerManager.RouteIAP(new Dictionary<string, object> { { "category", STORE_MOBA_BOOSTERS } });
                };
                Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = LocalizationClient.GetString("IDS_GO_TO_STORE"), MessageStrID = LocalizationClient.GetString("IDS_NOT_ENOUGH_COINS_BUFFS_QUESTION"), ShowConfirmButton = true, ShowCancelButton = true, Callback = acceptFunction });
            }
            else if (this._isCurrentHost == true)
            {
            }
            else
            {
                // For non-hosts the warning text is set and its visibility flipped, so tapping
                // twice shows the message and then hides it.
                bool state = tf_warning.Visible;
                tf_warning.Text = LocalizationClient.GetString("IDS_MIC_NOT_START_MATCH");
                tf_warning.Visible = !state;
            }
        }

        private void GameMatchmaking_UserLobbyStateChanged(object sender, UserLobbyState e)
        {
            // Only EnteredHost makes this player host; EnteredGuest and every other state set
            // false. The ready button is then updated to match.
            switch (e)
            {
                case UserLobbyState.EnteredHost:
                    _isCurrentHost = true;
                    break;

                case UserLobbyState.EnteredGuest:
                    _isCurrentHost = false;
                    break;

                default:
                    _isCurrentHost = false;
                    break;
            }
            SetReadyButtonState();
        }


        /// <summary>
        /// Set the state of the ready button depending if we are or not the current host
        /// </summary>
        public void SetReadyButtonState()
        {
            // Only a host changes the button: it is enabled when every player has chosen a
            // champion and disabled otherwise. Non-hosts leave it as it is.
            MultiplayerBridge multiplayerBridge = MultiplayerBridge.Instance;

            if (this._isCurrentHost == true)
            {
                if (multiplayerBridge.AllPlayersHaveChosenAChampion())
                    EnableReadyButton(true);
                else
                {
                    EnableReadyButton(false);
                }
            }
        }

        /// <summary>
        /// When the client has pressed the Start MATCH button
        /// </summary>
        private void StartMatchTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // MOBA starts through StartMobaMatch and checks its result; COOP calls StartGameMatch
            // without a result. Other modes do nothing.
            switch (_multiplayerBridge.MultiplayerGameMode)
            {
                case GameMode.MOBA:
                {
                    bool success = _multiplayerBridge.StartMobaMatch();
                    // On failure the "ready match" warning has its visibility flipped and the
                    // method returns.
                    if (!success)
                    {
                        bool visible = tf_warning.Visible;
                        tf_warning.Text = LocalizationClient.GetString("IDS_MIC_READY_MATCH");
                        tf_warning.Visible = !visible;
                        return;
                    }
                    break;
                }
                case GameMode.COOP:
                {
                    _multiplayerBridge.StartGameMatch();
                    break;
                }
            }
        }

        /// <summary>
        /// Touching the leader
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="touchEvent"></param>
        private void LeaderTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Finds, in the bot popup's champion list, the entry matching the popup's current
            // selection; the null-conditional yields null when the popup has no list.
            MobaChampionVO dynamicVO = mc_coopAddBotPopUp.Champions?.Find(vo => vo.UniqueID == mc_coopAddBotPopUp.CurrentSelectionId);

        }

        /// <summary>
        /// Callback for choosing a leader
        /// </summary>
        /// <param name="fedId"></param>
        private void ChooseLeaderCallback(string fedId)
        {       
        }

        /// <summary>
        /// Handles touches on the strategy button
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="touchEvent">Touch info</param>
        private void StrategyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The route depends on whether the champion holder is visible: champion runes when it
            // is, general runes when it is not.
            if (mc_championsHolder.Visible)
            {
                Root.routerManager.Route("RUNES_CHAMPIONS", null, true);
            }
            else
            {
                Root.routerManager.Route("RUNES", null, true);
            }
        }

        private void OnPlayCountdownAnimation(ITween tween, object param)
        {
            // Each step shows the current value in the three text fields, shows the holder, hides
            // the decoration, and runs a one-second tween whose completion calls this method
            // again. Trace: StartCountdownLoop shows 10 and leaves 9; later steps show 9 down to
            // 1; after "1" the value is 0, so the next completion calls final_countdown.
            if (_countdownValue > 0)
            {
                TweenParams tweenParameters = new TweenParams();
                tweenParameters.Duration = 1;
                tweenParameters.OnComplete = OnPlayCountdownAnimation;
                tweenParameters.Tag = TWEEN_TAG_COUNTDOWN;
                this.tf_countdown.Text = _countdownValue.ToString();
                this.tf_countdownDeco.Text = _countdownValue.ToString();
                this.tf_countdownBg.Text = _countdownValue.ToString();
                mc_countdownHolder.Visible = true;
                mc_countdownDecoHolder.Visible = false;
                tf_countdown.AnimateThis(tweenParameters);
                _countdownValue--;
            }
            else
            {
                final_countdown();
            }
        }

        private void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void ModelTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Handler for the lobby state changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LobbyRoomChanged(object sender, LobbyRoomInfo e)
        {
            // The update is ignored unless this mode's champion selection is the current screen. Intro
            // music stops when it is not.
            if (Root.CurrentMenu != this)
            {
                _soundEffectsClient?.StopMusic(MUSIC_INTRO);
                return;
            }

            _isLoadoutUpdated = true;
            _isDisplayUpdated = true;

            // Champions is rebuilt with the COOP flag rules: the local pick is selected, and bot
            // picks are selected and disabled.
            this.Champions = _champions.ConvertAll<ChampionVO>(
                delegate(ChampionVO vo)
                {
                    ChampionVO newVO = new ChampionVO()
                    {
                        UniqueID = vo.UniqueID,
                        HeroID = vo.HeroID,
                        Level = vo.Level
                    };

                    if (_selectedUniqueID == vo.UniqueID)
                    {
                        newVO.IsSelected = true;
                    }
                    else if (_botUniqueIDs.Contains(vo.UniqueID))
                    {
                        newVO.IsSelected = true;
                        newVO.IsDisabled = true;
                    }

                    return newVO;
                }
            );
            
                                
        }

        /// <summary>
        /// Room info callback
        /// </summary>
        /// <param name="roomVo"></param>
        private void RoomInfoCallback(MobaRoomVO roomVo)
        {
            // Room info only triggers a view refresh; the lambda passed to RefreshView returns
            // false.
            this.RefreshView(() =>
            {
                return false;
            });        
        }

        private void RefreshPlayerChampionSelection()
        { 
            List<PlayerVO> players = _multiplayerBridge.PlayerRoom.Players;
            int indexOfButton = players.FindIndex(x => x.SelectedChampionVo.UniqueID == _selectedUniqueID);

            // The unique selection is cleared with 0 before the inventory and multiplayer bridges
            // are given the new ID, so the bridge receives a reset and then the value.
            _multiplayerBridge.SelectUniqueMobaChampion(0);
            _inventoryBridge.SelectMOBAChampion(_selectedUniqueID.ToString());
            _multiplayerBridge.SelectUniqueMobaChampion(_selectedUniqueID);

            // Assigning the DataProvider to both the tablet and phone lists makes them read
            // Champions again, and the data handler runs with the new _selectedUniqueID.
            mc_heroSelectionList.DataProvider = Champions;
            mc_heroSelectionListPhone.DataProvider = Champions;
        }

        /// <summary>
        /// Refresh the players id that are bots and set their champion to disabled
        /// </summary>
        private void RefreshChampionBots()
        {
            // COOP only. Unlike OnPush, this adds every bot's champion ID without checking FedId,
            // and because it is a List, repeated calls add the same ID again; Contains checks
            // still give the same answer. The coop filter is applied afterwards.
            if (Mode == GameMode.COOP)
            {
                List<PlayerVO> lobbyPlayers = _multiplayerBridge.PlayerRoom.Players;
                for (int i = 0; i < lobbyPlayers.Count; i++)
                {
                    if (lobbyPlayers[i].IsBot)
                    {
                        _botUniqueIDs.Add(lobbyPlayers[i].SelectedChampionVo.UniqueID);
                    }
                }
                this.Champions.Where(x => _botUniqueIDs.Contains(x.UniqueID)).ToList().ConvertAll<ChampionVO>(
                    delegate(ChampionVO vo)
                    {
                        ChampionVO newVO = new ChampionVO()
                        {
                            UniqueID = vo.UniqueID,
                            HeroID = vo.HeroID,
                            Level = vo.Level,
                            IsSelected = true,
                            IsDisabled = true
                        };
                        return newVO;
                    }
                );
            this.FilterList(_coopChampionFilter);
            }
        }

        private void RefreshData()
        {
            //Room info

            MobaRoomVO currentRoom = _multiplayerBridge.PlayerRoom;
            // In MOBA nothing is set while the room is null; in other modes the room is read
            // directly. Timer bounds come from the room's start and end dates.
            if (Mode == GameMode.MOBA)
            {
                if (currentRoom != null)
                {
                    tf_timeLimit.StartDate = currentRoom.StartDateTime;
                    tf_timeLimit.EndDate = currentRoom.EndDateTime;
                    // Guests are told to wait for the host; hosts get the mode's selection prompt.
                    tf_selectionLabel.Text = !_multiplayerBridge.IsHost ? LocalizationClient.GetString("IDS_MIC_WAIT_FOR_HOST") : LocalizationClient.GetString("IDS_SELECT_UNIQUEID");
                }
            }
            else
            {
                tf_timeLimit.StartDate = currentRoom.StartDateTime;
                tf_timeLimit.EndDate = currentRoom.EndDateTime;
                tf_selectionLabel.Text = !_multiplayerBridge.IsHost ? LocalizationClient.GetString("IDS_MIC_WAIT_FOR_HOST") : LocalizationClient.GetString("IDS_COOP_CHAMP_SELECTION_DESCRIPTION");
            }
        }

        private void RefreshFriendData()
        {
        }

        private void OnOnlineStatusChanged(object sender, HolosSessionAlertEventArgs e)
        {
            // A change in online status always shows the server-offline alert with only a confirm
            // button.
            Root.GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { MessageStrID = UIStringResource.KEY_REDEEM_SERVER_OFFLINE_ERROR_MSG, ShowConfirmButton = true });
        }

        private void RefreshDisplay()
        {
            // Runs for MOBA hosts and for every COOP player. The guild name and logo come from the
            // local player, and with no guild both are set to null.
            if ((Mode == GameMode.MOBA && _multiplayerBridge.IsHost) || Mode == GameMode.COOP)//Guests do not need these parameters
            {
                MobaRoomVO currentRoom = _multiplayerBridge.PlayerRoom;
                Clan Clan = AttachBridge<PlayerProfileBridge>().LocalPlayer.Guild;
                GetElement<TextBase>("mc_lobbyDetails.mc_guildInfo.tf_nameValue").Text = Clan?.Name;
                GetElement<ImageLoader>("mc_lobbyDetails.mc_guildInfo.mc_logo").ImagePath = Clan?.AvatarUrl;
            }
        }

        private void RefreshLeaderSkill()
        {
        }

        private void RefreshLoadout(MobaChampionSelectionLoadoutList loadout, List<PlayerVO> players)
        {
            // Unregistering before registering keeps the loadout list from being registered twice.
            UnregisterDynamicComponent(loadout);
            RegisterDynamicComponent(loadout);
        }

        #endregion

        #region GENERAL

        /// <summary>
        /// Handles the countdown logic and triggers the final countdown
        /// </summary>
        private void StartCountdownLoop()
        {
            // Starts at 10 and begins only when the matchmaking check passes; the first step is
            // the same as one OnPlayCountdownAnimation step, and later steps continue through that
            // method.
            _countdownValue = 10;
            if (GameMatchmaking.CheckCountdown())
            {
                TweenParams tweenParameters = new TweenParams();
                tweenParameters.Duration = 1;
                tweenParameters.OnComplete = OnPlayCountdownAnimation;
                tweenParameters.Tag = TWEEN_TAG_COUNTDOWN;
                this.tf_countdown.Text = _countdownValue.ToString();
                this.tf_countdownDeco.Text = _countdownValue.ToString();
                this.tf_countdownBg.Text = _countdownValue.ToString();
                mc_countdownHolder.Visible = true;
                mc_countdownDecoHolder.Visible = false;
                tf_countdown.AnimateThis(tweenParameters);
                _countdownValue--;
            }
        }

        /// <summary>
        /// Spawns a character in the viewport to be displayed as a model
        /// </summary>
        private async void SpawnCharacter()
        {
            // The shared flag stops repeated spawns; it is set only after the 150 ms delay.
            if(_multiplayerBridge.IsCharacterSpawned)
            {
                return;
            }

            await Task.Delay(150);
            _multiplayerBridge.IsCharacterSpawned = true;
            try
            {
                // With no MOBA filter the model comes from Champions by _selectedUniqueID; with a
                // filter it comes from the first selected item of the hero list. If no champion is
                // found, dynamicVO is null, and the exception thrown on use is caught and logged
                // below.
                MobaChampionVO dynamicVO = _mobaChampionFilter == ChampionFilter.NONE ? Champions.Find(vo => vo.UniqueID == _selectedUniqueID) : (mc_heroSelectionList.GetItemAt(mc_heroSelectionList.selectedIndexes.FirstOrDefault()) as ChampionPortraitItem)?.ChampionVO;
                _animationBridge.SpawnCharacterAt(dynamicVO.HeroID, 0);
            }
            catch(Exception spawnEx)
            {
                Ixtarex.Log.Error("[ChampionSelection] Spawn in not created: " + spawnEx);
            }
        }

        private void ContextualOpenProfile(ContextualParams obj)
        {
            // The profile opens only for a player in the current room whose FedId matches; null
            // player entries are skipped.
            if(_multiplayerBridge.PlayerRoom.Players != null)
            {
                var knownPlayer = _multiplayerBridge.PlayerRoom.Players.FirstOrDefault((o) => o != null && o.FedId == obj.fedId);
                if (knownPlayer != null)
                {
                    AttachBridge<PlayerProfileBridge>().ShowPlayerProfile(knownPlayer.FedId);
                }
            }
        }
        private void ContextualKickPlayer(ContextualParams obj)
        {
            // Kicks the player shown in the contextual source by their FedId.
            _multiplayerBridge.KickFriend(obj.source.FedId);
        }

        private void ContextualAddBot(ContextualParams obj)
        {
            // The popup gets a new list holding the same champion objects, so it can change the
            // list without changing Champions.
            mc_coopAddBotPopUp.Show(obj.source, new List<ChampionVO>(this.Champions), ChampionFilter.NONE, true, AddBotCallback, false, true);
        }

        private void AddBotCallback(string playerId, int selectedChampionId)
        {
            // The local champion's HeroID is mapped to a profile unique ID. If no champion matches
            // _selectedUniqueID, dynamicVO is null and this line throws.
            MobaChampionVO dynamicVO = Champions.Find(vo => vo.UniqueID == _selectedUniqueID);
            int botSelectedId = _multiplayerBridge.GetPlayerProfileUniqueIdByChampionId(dynamicVO.HeroID);

            // A bot is assigned only when a champion was picked (non-zero) and a player ID is
            // present; in every case the local champion is selected again and the inventory's
            // SelectedChampionID is set to the mapped ID.
            if (selectedChampionId != 0 && !string.IsNullOrEmpty(playerId))
            {
                _multiplayerBridge.SelectBot(playerId, selectedChampionId);
            }
            
            _multiplayerBridge.SelectMobaChampion(_selectedUniqueID.ToString());

            _inventoryBridge.SelectedChampionID = botSelectedId;
            
        }

        #endregion

        #region IFACE

        public override void OnBackKeyPress()
        {
            // Does nothing while the menu is hidden. A COOP host with bots kicks the first bot,
            // rejoins the same room, requests room info, and only then plays the back sound and
            // pops; everyone else plays the sound and pops at once.
            if (Visible)
            {
                if (Mode == GameMode.COOP && _multiplayerBridge.PlayerRoom.IsHost && _multiplayerBridge.PlayerRoom.Players.Any(x => x.IsBot))
                {
                    _multiplayerBridge.GroupPlayRoomKickMemberByPlayerId(_multiplayerBridge.PlayerRoom.RoomId, _multiplayerBridge.PlayerRoom.Players.FirstOrDefault(x => x.IsBot).FedId, delegate(object o)
                    {
                        var joinedRoom = _multiplayerBridge.PlayerRoom;
                        _multiplayerBridge.JoinGroupPlayRoom(joinedRoom.RoomId, onSuccess =>
                        {
                            _multiplayerBridge.GetRoomInfoRequest(null);
                            _soundEffectsClient?.PlaySFX(SFX_UI_BUTTON_BACK);
                            Root.routerManager.Pop(this);
                        });
                        
                    });
                }else
                {
                    _soundEffectsClient?.PlaySFX(SFX_UI_BUTTON_BACK);
                    Root.routerManager.Pop(this);
                }
            }
        }


        #endregion

        private void tweOn_completeHandler(ITween t, object p)
        {

            // The offline alert is hidden and online users refreshed.
            Root.CloseAlertPopup(false);
            AttachBridge<UserInterface.Bridges.Social.SocialBridge>()?.RefreshFriends(null);
        }
    }
}
