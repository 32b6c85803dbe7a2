/*
 * Runs the in-match MOBA HUD. Init binds named children of the HUD's timeline to fields, wires the
 * minimap to the bridge and the camera, and moves the idle warning and the live-ops feed out of
 * the HUD. The base HUD drives the rest through overrides: listener registration, focus changes,
 * Pause, and ModifyTimer, which restarts the ping, update and draw tweens. The touch handlers turn
 * drags on the minimap, the death screen and the hidden drag zone into camera moves, adding a
 * stage TOUCH_MOVE listener on begin and removing it on out. The player's activity state decides
 * which panels show, and a visible scoreboard hides most of them.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Rendering;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Managers;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.HUD
{
    /// <summary>
    /// Extends the shared HUD with the MOBA panels: team and player scores, latency, minimap,
    /// talents, quick chat and kill feed. It implements IFastAccess by passing its own static token
    /// map to the HUD's helper.
    /// </summary>
    public class MobaHUD : HUD, Ixtarex.Aspects.IFastAccess
    {
		private enum MobaHUDStates
		{
			Undefined,
			StartScreen,
            Battlefield
		}

        /// <summary>
        /// Gates the skill button holder: UpdateCommands, beginner mode and closing the talent
        /// selection all set the holder's visibility to this flag.
        /// </summary>
        private bool _skillBtnsInit;
        /// <summary>
        /// Set true by a drag move inside the drag zone's insets, and false by any move outside
        /// them.
        /// </summary>
        private bool _isCameraMoving;
        /// <summary>
        /// Latency threshold: a ping strictly below it counts as good (icon frame 1), and any other
        /// ping counts as fair (frame 2). For example, with a limit of 150, a ping of 150 shows as
        /// fair.
        /// </summary>
        private int _pingLimit;
        private MobaHUD.MobaHUDStates _currentState = MobaHUD.MobaHUDStates.Undefined;
        /// <summary>
        /// Ping check interval in milliseconds. The code multiplies it by 0.001 to get seconds
        /// before adding slack to tick_ping's duration.
        /// </summary>
        private int _pingCheckInterval;
        private int _updateInterval;
        private int _drawInterval;
        /// <summary>
        /// The last ping that OnLatencyUpdateHandler displayed. A later call compares against it to
        /// spot a reading that has not changed.
        /// </summary>
        private int _prevLatencyValue;
        /// <summary>
        /// Counts consecutive latency checks that saw the same ping. It goes back to 0 when the
        /// count passes 5, and also in OnPingCountReset.
        /// </summary>
        private int _prevLatencyCondition;
        /// <summary>
        /// Last team scores pushed to OnMOBATeamScoreChanged; the player's team is team 1.
        /// </summary>
        private int _playerTeamScore;
        private int _enemyTeamScore;
        /// <summary>
        /// tick_ping restarts on every ping and ends in OnPingCountReset. tick_update and tick_draw
        /// are the one-second and fast draw ticks. tween_resetAdvancedBtns clears the dash and
        /// attack skill locks two seconds after an attack touch.
        /// </summary>
        private TweenLite tick_ping;
        private TweenLite tick_update;
        private TweenLite tick_draw;
        private TweenLite tween_resetAdvancedBtns;
        /// <summary>
        /// Cleared by OnRefreshBuffs and by Init.
        /// </summary>
        private PlayerRecordVO _playerScore;
        private MultiplayerBridge _mobaBridge;
        private SoundBridge _soundBridge;
        private MultiplayerComponent _multiplayerComponent;
        private PlayerComponent _myPlayerComponent;
        private PingComponent _pingComponent;
        private ContainerBase mc_teamScore;
        private BitmapBase mc_teamScoreBg;
        private TextBase tf_scoreTeam1;
        private TextBase tf_scoreTeam2;
        private TextBase tf_elapsedTime;
        private TextBase tf_IdleWarning;
        private ContainerBase mc_death;
        private Sprite mc_deathBg;
        private TextBase tf_respawnTime;
        private Sprite mc_minimapInterfaceHolder;
        private Sprite mc_minimapScreen;
        private MobaHUDMinimap mc_miniMap;
        private ContainerBase mc_hiddenDragZoneHolder;
        private Sprite mc_hiddenDragZone;
        private ContainerBase mc_playerScore;
        private BitmapBase mc_playerScoreBg;
        private BitmapBase mc_playerKillIcon;
        private BitmapBase mc_playerDeathIcon;
        private BitmapBase mc_playerAssistIcon;
        private TextBase tf_playerKill;
        private TextBase tf_playerDeath;
        private TextBase tf_playerAssist;
        private ContainerBase mc_settings;
        private ContainerBase mc_latency;
        private BitmapBase mc_latencyIcon;
        private TextBase tf_latency;
        private TextBase tf_shopGold;
        private MobaHUDKillNotification mc_killNotification;
        private ContainerBase mc_commands;
        private Sprite mc_skillBtnsHolder;
        private TextBase tf_countdown;
        private Sprite mc_countdownHolder;
        private TextBase tf_countdownBg;
        private Sprite mc_countdownDecoHolder;
        private TextBase tf_countdownDeco;
        private MobaHUDTalentSelection mc_talentSelection;
        private MobaHUDTalentsTree mc_talentTree;
        private MobaHUDScoreboard mc_scoreboard;
        private Sprite mc_quickChatScreen;
        private MobaHUDQuickChat mc_quickChat;
        /// <summary>
        /// The live-ops feed's clip, and the player's portraits (in play and while respawning), its
        /// avatar's holder and the idle sign, as the HUD's timeline holds them.
        /// </summary>
        private MovieClip _LiveOpsFeed;
        private MobaHUDPortrait mc_Portrait;
        private MobaHUDPortrait mc_respawn_Portrait;
        private Sprite mc_playerAvatarIconHolder;
        private Sprite mc_idle;
        /// <summary>
        /// The activity state last applied to the panels. SetInterfaceVisibility does nothing while
        /// the player's state still equals it, and the activity-state event handler rewrites it.
        /// </summary>
        private PlayerActivityState current;
        /// <summary>
        /// Static, so every MobaHUD instance shares one token map for SetFastValue.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();
        public MobaHUD()
        {
        }
        protected override void Init()
        {
            base.Init();
            // The feed is looked up while it is still a child of the HUD; the end of Init
            // reparents it.
            this._LiveOpsFeed = this.GetChildByName<MovieClip>("mc_liveOpsFeed");
            // The match the HUD belongs to: its level's.
            this._multiplayerComponent = Root.Stage.World.Root.GetComponent<MultiplayerComponent>(true);
            // The HUD's player is the match's own, whose champion it shows.
            this._myPlayerComponent = this._multiplayerComponent.MyPlayer;
            // The bridge is looked up by its exact type; the cast assumes the dictionary entry is
            // a MultiplayerBridge.
            this._mobaBridge = (MultiplayerBridge)Root.BridgesByType[typeof(MultiplayerBridge)];
            this._soundBridge = SoundBridge.Instance;
            this._skillBtnsInit = false;
            this._isCameraMoving = false;
            this._playerTeamScore = 0;
            this._enemyTeamScore = 0;
            this._playerScore = null;
            this.mc_teamScore = this.GetChildByName<ContainerBase>("mc_teamScore");
            this.mc_teamScoreBg = this.mc_teamScore.GetChildByName<BitmapBase>("mc_teamScoreBg");
            this.tf_scoreTeam1 = this.mc_teamScore.GetChildByName<TextBase>("tf_scoreTeam1");
            this.tf_scoreTeam2 = this.mc_teamScore.GetChildByName<TextBase>("tf_scoreTeam2");
            this.tf_elapsedTime = this.mc_teamScore.GetChildByName<TextBase>("tf_elapsedTime");
            // The idle-timeout popup gives up its warning text to the stage. From then on the HUD
            // itself shows the text on the idle state, and hides it on the active state or when
            // focus listeners are unregistered.
            this.tf_IdleWarning = Root.GetChildByName<Sprite>("popup_IdleTimeout").GetChildByName<TextBase>("tf_IdleWarning");
            Root.Stage.AddChild(this.tf_IdleWarning);
            this.mc_death = this.GetChildByName<ContainerBase>("mc_death");
            this.mc_deathBg = this.mc_death.GetChildByName<Sprite>("mc_deathBg");
            this.tf_respawnTime = this.mc_death.GetChildByName<TextBase>("tf_respawnTime");
            this.mc_minimapInterfaceHolder = this.GetChildByName<Sprite>("mc_minimapInterfaceHolder");
            this.mc_minimapScreen = this.mc_minimapInterfaceHolder.GetChildByName<Sprite>("mc_minimapScreen");
            this.mc_miniMap = this.mc_minimapScreen.GetChildByName<MobaHUDMinimap>("mc_miniMap");
            // Init runs before MastCamera is set. Every camera move from the touch handlers goes
            // through MastCamera.
            this.mc_miniMap.Init(this._mobaBridge, TooltipComponent.Instance);
            this.mc_miniMap.MastCamera = base.GetMobaCamera();
            this.mc_hiddenDragZoneHolder = this.GetChildByName<ContainerBase>("mc_hiddenDragZoneHolder");
            this.mc_hiddenDragZone = this.mc_hiddenDragZoneHolder.GetChildByName<Sprite>("mc_hiddenDragZone");
            this.mc_playerScore = this.GetChildByName<ContainerBase>("mc_playerScore");
            this.mc_playerScoreBg = this.mc_playerScore.GetChildByName<BitmapBase>("mc_playerScoreBg");
            this.mc_playerKillIcon = this.mc_playerScore.GetChildByName<BitmapBase>("mc_playerKillIcon");
            this.mc_playerDeathIcon = this.mc_playerScore.GetChildByName<BitmapBase>("mc_playerDeathIcon");
            this.mc_playerAssistIcon = this.mc_playerScore.GetChildByName<BitmapBase>("mc_playerAssistIcon");
            this.tf_playerKill = this.mc_playerScore.GetChildByName<TextBase>("tf_playerKill");
            this.tf_playerDeath = this.mc_playerScore.GetChildByName<TextBase>("tf_playerDeath");
            this.tf_playerAssist = this.mc_playerScore.GetChildByName<TextBase>("tf_playerAssist");
            this.mc_settings = this.GetChildByName<ContainerBase>("mc_settings");
            this.mc_latency = this.mc_settings.GetChildByName<ContainerBase>("mc_latency");
            this.mc_latencyIcon = this.mc_latency.GetChildByName<BitmapBase>("mc_latencyIcon");
            this.tf_latency = this.mc_latency.GetChildByName<TextBase>("tf_latency");
            // Placeholder texts that stay until the first ping event and the first coin reward
            // replace them.
            this.tf_latency.SetText("--");
            this.tf_shopGold = this.mc_settings.GetChildByName<TextBase>("tf_coins");
            this.tf_shopGold.SetText("0");
            this.mc_killNotification = this.GetChildByName<MobaHUDKillNotification>("mc_killNotification");
            this.mc_commands = this.GetChildByName<ContainerBase>("mc_commands");
            this.mc_skillBtnsHolder = this.mc_commands.GetChildByName<Sprite>("mc_skillBtnsHolder");
            // Stays hidden until _skillBtnsInit allows it.
            this.mc_skillBtnsHolder.SetVisible(false);
            this.tf_countdown = this.GetChildByName<TextBase>("tf_countdown");
            this.mc_countdownHolder = this.GetChildByName<Sprite>("mc_countdownHolder");
            this.tf_countdownBg = this.mc_countdownHolder.GetChildByName<TextBase>("tf_countdownBg");
            this.mc_countdownDecoHolder = this.mc_countdownHolder.GetChildByName<Sprite>("mc_countdownDecoHolder");
            this.tf_countdownDeco = this.mc_countdownDecoHolder.GetChildByName<TextBase>("tf_countdownDeco");
            // Both talent panels share the tooltip component. The talent handlers switch between
            // the selection and the tree by toggling their visibility.
            this.mc_talentSelection = this.mc_commands.GetChildByName<MobaHUDTalentSelection>("mc_talentSelection");
            this.mc_talentTree = this.mc_commands.GetChildByName<MobaHUDTalentsTree>("mc_talentTree");
            this.mc_talentSelection.Init(TooltipComponent.Instance);
            this.mc_talentTree.Init(TooltipComponent.Instance);
            this.mc_scoreboard = this.GetChildByName<MobaHUDScoreboard>("mc_scoreboard");
            this.mc_quickChatScreen = this.GetChildByName<Sprite>("mc_quickChatScreen");
            this.mc_quickChat = this.mc_quickChatScreen.GetChildByName<MobaHUDQuickChat>("mc_quickChat");
            // The live-ops feed goes inside the MP_Pause clip when the root holds that clip.
            // Otherwise it goes on the stage.
            DisplayObject firstChildByName = base.Root.GetChildByName("MP_Pause");
            // The type test also rules out null, so a missing MP_Pause sends the feed to the
            // stage.
            if (firstChildByName != null && firstChildByName is MovieClip)
            {
                ((MovieClip)firstChildByName).AddChild(this._LiveOpsFeed);
            }
            else
            {
                base.Root.Stage.AddChild(this._LiveOpsFeed);
            }
        }
        protected override void RegisterBaseListeners()
        {
            base.RegisterBaseListeners();
            // The quick chat, listening once on the stage, lists the game's quick-chat messages, whose index its select sends.
            this.mc_quickChat.RefreshData(GameApplication.Instance.GameDefinition.GetComponent<MOBADataComponent>(true).MOBAQuickChat);
        }
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            // A tap on the quick-chat screen opens or closes its list; a touch ending on a row selects it.
            this.mc_quickChatScreen.TouchEnd += this.QuickChatScreenTouchEnd;
            this.mc_quickChat.GetChildByName<ListView>("list_quickChat").ItemTouchEnd += this.QuickChatItemSelectHandler;
        }
        /// <summary>
        /// Trace by state. None sets current to None and shows no commands. Sleep leaves current
        /// unchanged and also hides the minimap and the drag zone. Idle sets current to None and
        /// shows the idle warning. Out-of-area shows the commands but switches control to Disabled.
        /// Active shows the commands and the drag zone and hides the warning. Any other state keeps
        /// the defaults of false. Whatever the state, a visible scoreboard hides all six panels.
        /// </summary>
        private void OnPlayerActivityStateChangedEvent(object sender, PlayerActivityState e)
        {
            bool visible = false;
            bool showDragZone = false;
            // Starts from the current mode, so only the out-of-area state changes the control mode
            // passed on below.
            ControlModeManager.ControlMode controlType = this._controlModeManager.CurrentControlMode;
            PlayerActivityState playerActivityState = e;
            // Inactive, Sleep and Idle go one way, the rest the other.
            if (playerActivityState == PlayerActivityState.None || playerActivityState == PlayerActivityState.Sleep || playerActivityState == PlayerActivityState.AFK_CHARACTER)
            {
                if (playerActivityState != PlayerActivityState.None)
                {
                    if (playerActivityState == PlayerActivityState.AFK_CHARACTER)
                    {
                        this.current = PlayerActivityState.None;
                        this.tf_IdleWarning.SetVisible(true);
                    }
                }
                else
                {
                    this.current = PlayerActivityState.None;
                }
            }
            else if (playerActivityState != PlayerActivityState.OOA_CHARACTER)
            {
                if (playerActivityState == PlayerActivityState.ACTIVE_CHARACTER)
                {
                    this.current = PlayerActivityState.ACTIVE_CHARACTER;
                    visible = true;
                    showDragZone = true;
                    this.tf_IdleWarning.SetVisible(false);
                }
            }
            else
            {
                this.current = PlayerActivityState.OOA_CHARACTER;
                visible = true;
                controlType = ControlModeManager.ControlMode.Disabled;
            }
            this.mc_commands.SetVisible(!this.mc_scoreboard.Visible && visible);
            this.mc_playerScore.SetVisible(!this.mc_scoreboard.Visible);
            this.mc_settings.SetVisible(!this.mc_scoreboard.Visible);
            this.mc_quickChat.SetVisible(!this.mc_scoreboard.Visible);
            this.mc_miniMap.SetVisible(!this.mc_scoreboard.Visible && e != PlayerActivityState.Sleep);
            this.mc_hiddenDragZoneHolder.SetVisible(!this.mc_scoreboard.Visible && showDragZone && e != PlayerActivityState.Sleep);
            // The mode is applied even when it is unchanged. The second argument is always false
            // here.
            this._controlModeManager.SetControlMode(controlType, false);
        }
        protected override void UnregisterBaseListeners()
        {
            base.UnregisterBaseListeners();
        }
        /// <summary>
        /// Besides removing the two quick-chat handlers added on focus, this hides the idle
        /// warning. It also puts the player's activity state back to None, with its started flag
        /// cleared.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            this.mc_quickChatScreen.TouchEnd -= this.QuickChatScreenTouchEnd;
            // The list is looked up by name again, so the handler is removed from the same
            // list_quickChat it was added to.
            this.mc_quickChat.GetChildByName<ListView>("list_quickChat").ItemTouchEnd -= this.QuickChatItemSelectHandler;
            this.tf_IdleWarning.SetVisible(false);
            this._myPlayerComponent.ActivityStateStarted = false;
            this._myPlayerComponent.ActivityState = PlayerActivityState.None;
        }
        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
            // A modal's focus-in carries HUD.ModalData; the menu stack's own focus-in its menu
            // event, which names no modal.
            HUD.ModalData data = e as HUD.ModalData;
            base.OnFocusIn(sender, e);
            if (data?.modal is MinimizedChat)
            {
                this.SetMinimizedChatVisibility();
                this.mc_latency.SetVisible(false);
            }
        }
        /// <summary>
        /// Losing focus brings latency back, hides the minimized chat and closes the scoreboard,
        /// undoing what focus-in and touch handlers changed.
        /// </summary>
        protected override void OnFocusOut(object sender, System.EventArgs e)
        {
            base.OnFocusOut(sender, e);
            this.mc_latency.SetVisible(true);
            Root.MinimizedChat.SetVisible(false);
            if (this.mc_scoreboard.Visible)
            {
                this.mc_scoreboard.Hide();
            }
        }
        /// <summary>
        /// A touch on the team score opens the scoreboard, which from then on hides the command,
        /// score, settings, chat and minimap panels in the visibility methods.
        /// </summary>
        private void TeamScoreTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            this.mc_scoreboard.Show();
        }
        /// <summary>
        /// When the app comes back, the quick chat's keyboard closes, the talent selection
        /// re-applies its choice, and the menu sound plays.
        /// </summary>
        protected override void AppFocusGainedHandler()
        {
            base.AppFocusGainedHandler();
            this.mc_quickChat.DeactivateKeyboard();
            this.mc_talentSelection.ReselectSelectedTalent();
            this._soundBridge.PlaySFX("menu_in");
        }
        protected override void AppFocusLostHandler()
        {
            base.AppFocusLostHandler();
            if (this.mc_scoreboard.Visible)
            {
                this.mc_scoreboard.Hide();
            }
        }
        public override void OnFocusRegained()
        {
            base.OnFocusRegained();
            this.mc_talentSelection.ReselectSelectedTalent();
            // A visible kill notification passes 0 as the modal count. Otherwise the count is how
            // many HUD modals are visible, for example 2 with two popups open.
            base.OnModalClosedHandler((!this.mc_killNotification.Visible) ? this.GetVisibleModalsHud().Count : 0);
            if (this.mc_scoreboard.Visible)
            {
                this.mc_scoreboard.Hide();
            }
            // Restarts the ping, update and draw ticks that Pause stopped.
            this.ModifyTimer();
            // Runs focus-in again with the minimized chat as the modal. When that object is a
            // MinimizedChat, this takes the branch that resets chat visibility and hides
            // latency.
            this.OnFocusIn(this, new HUD.ModalData(Root.MinimizedChat));
        }
        public override void OnSystemThrobberEnd()
        {
            base.OnSystemThrobberEnd();
            Root.Stage.AddChild(this.tf_IdleWarning);
            this.SetMinimizedChatVisibility();
        }
        private void TalentsBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Opening the talent selection clears the pending talent level count and swaps the
            // tree for the selection.
            this._myPlayerComponent.NumPendingTalentLevels = 0;
            this.mc_talentSelection.SetVisible(true);
            this.mc_talentTree.SetVisible(false);
        }
        protected override void ChampionsItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            base.ChampionsItemTouchEndHandler(sender, e);
            this.mc_talentSelection.ReselectSelectedTalent();
        }
        protected override void ShowResultScreenHandler(object sender, HudComponent.ResultScreenEventArgs e)
        {
            base.ShowResultScreenHandler(sender, e);
            // The result modal opens five seconds after the base handler runs, through
            // ShowResultScreenDelayedCall.
            DelayedCall(5f, this.ShowResultScreenDelayedCall, null);
        }
        protected override void ShowResultScreenDelayedCall(object param)
        {
            base.OpenModal("modal_mobaResult");
        }
        private void OnEnterMobaBeginnerModeHandler(object sender, System.EventArgs e)
        {
            this.mc_talentSelection.SetVisible(true);
            this.mc_talentTree.SetVisible(false);
            this.mc_skillBtnsHolder.SetVisible(this._skillBtnsInit);
            // Beginner mode lines the command group up with the team score background's X.
            this.mc_commands.AsSprite().X = this.mc_teamScoreBg.AsSprite().X;
        }
        /// <summary>
        /// While RoundCountdownEnded is false, the number shows, the holder is visible and the
        /// state is Visible. Once it is true, the holder hides and the state becomes Inactive. The
        /// deco text then reads the fight string. With NewValue 0 or less the main text is also
        /// overwritten by that string and the fight sound plays; with, say, 2 the number stays and
        /// the other sound plays.
        /// </summary>
        private void OnCountdownUpdateHandler(object sender, MultiplayerComponent.CountdownUpdateEvent e)
        {
            this.tf_countdown.SetText(e.NewValue.ToString());
            if (e.RoundCountdownEnded)
            {
                this.tf_countdownDeco.SetText(LocalizationManager.GetString("ID_TS_UI_COUNTDOWN_FIGHT"));
                if (e.NewValue <= 0)
                {
                    this.tf_countdown.SetText(LocalizationManager.GetString("ID_TS_UI_COUNTDOWN_FIGHT"));
                    this._soundBridge.PlaySFX("mobashowdown_fight");
                }
                else
                {
                    this._soundBridge.PlaySFX("mobashowdown");
                }
            }
            this.mc_countdownHolder.SetVisible(!e.RoundCountdownEnded);
            this._multiplayerComponent.CountdownState = (!e.RoundCountdownEnded ? MultiplayerComponent.MultiplayerCountdownState.Visible : MultiplayerComponent.MultiplayerCountdownState.Inactive);
        }
        private void MinimapTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // The move listener stays on the stage until MinimapTouchOutHandler or
            // MinimapTouchEndHandler removes it.
            base.Stage.AddEventListener(EventType.TOUCH_MOVE, this.MinimapTouchMoveHandler, false);
        }
        private void MinimapTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            // Without a restrained rect on the minimap the touch is ignored.
            if (this.mc_miniMap.GetRestrainedRec() == null)
            {
                return;
            }
            // Unrotated, the touch's offset from the stage centre is scaled by 0.00041666668, with
            // stage X feeding mapY and negated stage Y feeding mapX. For example, a touch 240 px
            // right of centre gives mapY 0.1.
            float verticalOffset = touchEvent.LocationInStage.Y - Root.Stage.StageHeight * 0.5f;
            float mapY = (touchEvent.LocationInStage.X - Root.Stage.StageWidth * 0.5f) * 0.00041666668f;
            float mapX = -verticalOffset * 0.00041666668f;
            if (Root.Stage.RotationZ == 90f)
            {
                // At 90 degrees the position is normalised to -1..1 on each axis instead. A touch
                // in the upper half (mapY below 0) flips mapX's sign.
                mapY = (touchEvent.LocationInStage.Y / Root.Stage.StageHeight - 0.5f) * 2f;
                mapX = (touchEvent.LocationInStage.X / Root.Stage.StageWidth - 0.5f) * 2f;
                if (mapY < 0f)
                {
                    mapX *= -1f;
                }
            }
            else if (Root.Stage.RotationZ == 180f)
            {
                // At 180 degrees both axes swap and change sign.
                float previousMapY = mapY;
                mapY = -mapX;
                mapX = -previousMapY;
            }
            // The vertical term subtracts CAMERA_OFFSET_V times the raw pixel offset from centre,
            // not the scaled value.
            this.mc_miniMap.MastCamera.UpdateOriginByMapCoord(mapX, mapY - MobaCamera.CAMERA_OFFSET_V * verticalOffset, -1f);
        }
        private void MinimapTouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.Stage.RemoveEventListener(EventType.TOUCH_MOVE, this.MinimapTouchMoveHandler, false);
        }
        private void MinimapTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.MinimapTouchOutHandler(sender, touchEvent);
        }
        private void DeathScreenTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            base.Stage.AddEventListener(EventType.TOUCH_MOVE, this.DeathScreenTouchMoveHandler, false);
        }
        private void DeathScreenTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            // Dragging on the death screen moves the camera exactly as a minimap drag does.
            this.MinimapTouchMoveHandler(sender, touchEvent);
        }
        private void DeathScreenTouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.Stage.RemoveEventListener(EventType.TOUCH_MOVE, this.DeathScreenTouchMoveHandler, false);
        }
        private void HiddenDragZoneTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // Stops the minimap from following the latest camera while the player drags.
            this.mc_miniMap.ChangeFromLatestCamera = false;
            Root.Stage.AddEventListener(EventType.TOUCH_MOVE, this.HiddenDragZoneTouchMoveHandler, false);
        }
        private void HiddenDragZoneTouchOverHandler(object sender, TouchEventArgs touchEvent)
        {
            this.mc_miniMap.ChangeFromLatestCamera = false;
            Root.Stage.AddEventListener(EventType.TOUCH_MOVE, this.HiddenDragZoneTouchMoveHandler, false);
        }
        private void HiddenDragZoneTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            // The move counts only when it is at least 15 px inside the zone's left and right
            // edges and at least 16 px below its top; the bottom is not checked. For example, with
            // X 100 and Width 400, stage X must lie in 115..485.
            this._isCameraMoving = false;
            float horizontalInset = 15f;
            float topInset = 16f;
            bool rightOfLeftInset = touchEvent.LocationInStage.X >= this.mc_hiddenDragZone.X + horizontalInset;
            bool leftOfRightInset = touchEvent.LocationInStage.X <= this.mc_hiddenDragZone.X + this.mc_hiddenDragZone.Width - horizontalInset;
            bool belowTopInset = touchEvent.LocationInStage.Y >= this.mc_hiddenDragZone.Y + topInset;
            if (rightOfLeftInset && leftOfRightInset && belowTopInset)
            {
                this._isCameraMoving = true;
                // Unrotated, the camera moves against the finger: a 24 px drag right gives dx
                // -0.01.
                float dx = -touchEvent.MovementX * 0.00041666668f;
                float dy = -touchEvent.MovementY * 0.00041666668f;
                if (Root.Stage.RotationZ == 90f)
                {
                    // At 90 degrees the axes swap with the smaller factor 0.00013333334, and a
                    // negative dy flips dx's sign.
                    dy = -touchEvent.MovementX * 0.00013333334f;
                    dx = touchEvent.MovementY * 0.00013333334f;
                    if (dy < 0f)
                    {
                        dx *= -1f;
                    }
                }
                else if (Root.Stage.RotationZ == 180f)
                {
                    // At 180 degrees the camera moves with the finger instead of against it.
                    dx = touchEvent.MovementX * 0.00041666668f;
                    dy = touchEvent.MovementY * 0.00041666668f;
                }
                // The vertical step is reduced by its own share of CAMERA_OFFSET_V, that is dy *
                // (1 - CAMERA_OFFSET_V).
                this.mc_miniMap.MastCamera.UpdateOriginBy(dx, dy - MobaCamera.CAMERA_OFFSET_V * dy, -1f);
            }
        }
        private void HiddenDragZoneTouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            // Both the removal and this release run on leaving the zone.
            Root.Stage.RemoveEventListener(EventType.TOUCH_MOVE, this.HiddenDragZoneTouchMoveHandler, false);
            this.ReleaseCameraMoving(false);
        }
        private void CommandsChatTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The minimized chat's visibility is worked out before the chat modal opens, and the
            // chat is then hidden outright.
            this.SetMinimizedChatVisibility();
            this.OpenModal("modal_mobaChat");
            Root.MinimizedChat.SetVisible(false);
        }
        /// <summary>
        /// When the ping has not changed, a counter grows each check, and on the sixth unchanged
        /// check (++ past 5) the ping is zeroed and shown as poor (frame 3). For example, readings
        /// of 80 on six checks in a row give the poor state. A new value restarts tick_ping and
        /// shows good or fair against _pingLimit. The last line writes the stored ping in both
        /// cases, so a poor reading shows 0.
        /// </summary>
        private void OnLatencyUpdateHandler(ITween tween, object param)
        {
            if (this._prevLatencyValue == this._multiplayerComponent.PingValue)
            {
                if (++this._prevLatencyCondition > 5)
                {
                    this._multiplayerComponent.PingValue = 0;
                    this._prevLatencyCondition = 0;
                    this.tf_latency.StringID = "ID_TS_UI_LATENCY_POOR";
                    this.mc_latencyIcon.SetFrame(3);
                }
            }
            else
            {
                this.tick_ping.Play();
                this.tf_latency.SetText(this._multiplayerComponent.PingValue.ToString());
                this._prevLatencyValue = this._multiplayerComponent.PingValue;
                if (this._multiplayerComponent.PingValue < this._pingLimit)
                {
                    this.tf_latency.StringID = "ID_TS_UI_LATENCY_GOOD";
                    this.mc_latencyIcon.SetFrame(1);
                }
                else
                {
                    this.tf_latency.StringID = "ID_TS_UI_LATENCY_FAIR";
                    this.mc_latencyIcon.SetFrame(2);
                }
            }
            this.tf_latency.SetText(this._multiplayerComponent.PingValue.ToString());
        }
        private void AttackTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // While the tween sits in its delay pause, a new attack touch leaves it alone.
            // Otherwise each touch restarts the two-second countdown, so the locks reset two
            // seconds after the last such touch.
            if (!this.tween_resetAdvancedBtns.InDelayPause)
            {
                this.tween_resetAdvancedBtns.Kill();
                // Duration and callbacks are set while the tween is stopped, before it is replayed.
                this.tween_resetAdvancedBtns.InitDuration(2f);
                this.tween_resetAdvancedBtns.OnComplete = this.OnAdvancedBtnsReset;
                this.tween_resetAdvancedBtns.OnStart = null;
                this.tween_resetAdvancedBtns.Play();
            }
        }
        private void OnAdvancedBtnsReset(ITween tween, object param)
        {
            // Clears both advanced skill locks together, dash first.
            this._myPlayerComponent.ResetSkillLockDash();
            this._myPlayerComponent.ResetSkillLockAttack();
        }
        /// <summary>
        /// Per-tick callbacks: one re-applies the command panel visibility and the other refreshes
        /// the XP bar.
        /// </summary>
        private void OnUpdate(ITween tween, object param)
        {
            this.UpdateCommands();
        }
        private void OnDraw(ITween tween, object param)
        {
            this.UpdateXpBar();
        }
        protected override void OnRefreshBuffs(ITween tween = null, object param = null)
        {
            this._playerScore = null;
        }
        private void MOBAPingEventHandler(object sender, PingComponent.MOBAPingEventArgs e)
        {
            // Each ping pushes the watchdog out to the check interval plus 2 s, for example 3000
            // ms giving 5 s. If no ping arrives in that time, OnPingCountReset runs.
            this.tick_ping.InitDuration((float)this._pingCheckInterval * 0.001f + 2f);
            this.tick_ping.OnComplete = this.OnPingCountReset;
            this.tick_ping.Play();
            this._multiplayerComponent.PingValue = e.Ping;
            this.tf_latency.SetText(this._multiplayerComponent.PingValue.ToString());
            if (this._multiplayerComponent.PingValue < this._pingLimit)
            {
                this.tf_latency.StringID = "ID_TS_UI_LATENCY_GOOD";
                this.mc_latencyIcon.SetFrame(1);
            }
            else
            {
                this.tf_latency.StringID = "ID_TS_UI_LATENCY_FAIR";
                this.mc_latencyIcon.SetFrame(2);
            }
            // A buff refresh with an empty list aimed at the avatar icon holder. A touch on the
            // ping readout sends the same refresh.
            this.RefreshBuff(this, new HUD.BuffData(this.mc_playerAvatarIconHolder, new List<HUD.BuffRefreshData>()));
        }
        private void PingTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.RefreshBuff(this, new HUD.BuffData(this.mc_playerAvatarIconHolder, new List<HUD.BuffRefreshData>()));
        }
        private void OnPingCountReset(ITween tween, object param)
        {
            // The ping count is reset only when a ping component is set; the repeat counter is
            // cleared either way.
            if (this._pingComponent != null)
            {
                this._pingComponent.ResetPingCount();
            }
            this._prevLatencyCondition = 0;
        }
        private void MinimapScreenTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            this.CloseModal("modal_mobaChat");
        }
        private void QuickChatScreenTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // Passing nulls calls the toggle as if its own button had been pressed.
            this.mc_quickChat.QuickChatToggleBtnHandler(null, null);
        }
        private void QuickChatItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            ListViewItem item = (ListViewItem)e.DisplayItem;
            // The chosen row is disabled and hidden before the message is sent.
            item.MouseEnabled = false;
            item.SetVisible(false);
            int dataIndex = e.ItemIndex;
            // The index also indexes the game's quick-chat presets, so it must be inside that list.
            this._multiplayerComponent.SendQuickChatMessage(GameApplication.Instance.GameDefinition.GetComponent<MOBADataComponent>(true).MOBAQuickChat[dataIndex].StringId);
        }
        private void CommandsAttackTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        private void CommandsDefenceTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        private void CommandsRallyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        private void OnMOBAKillNotificationHandler(CharacterComponent killerCharacter, CharacterComponent deadCharacter)
        {
            // A killer and victim at the same Position produce no entry. The two flags tell the
            // feed whether the owner's character is the killer or the victim.
            if (killerCharacter.Position != deadCharacter.Position)
            {
                this.mc_killNotification.Push(killerCharacter, deadCharacter, killerCharacter == base.GetOwnerCharacter(), deadCharacter == base.GetOwnerCharacter());
            }
        }
        private void OnMOBASkillAuthorizedHandler(SkillComponent.SkillHudPositionId hudPosition)
        {
            this._multiplayerComponent.SetSkillHudPos(hudPosition);
        }
		private void OnMobaRewardEarnedEventHandler(object sender, PlayerProfileComponent.MobaRewardEventArgs e)
		{
			(Root.CurrentMenu as MobaHUD).tf_shopGold.SetText(e.RewardData.RewardMobaCoins.ToString());
		}
        private void OnMOBATeamScoreChanged(int playerScore, int enemyScore)
        {
            // Team 1 always shows the player's team, and team 2 the enemy.
            this.tf_scoreTeam1.SetText(playerScore.ToString());
            this.tf_scoreTeam2.SetText(enemyScore.ToString());
            this._playerTeamScore = playerScore;
            this._enemyTeamScore = enemyScore;
        }
        private void OnUpdateMiniMap(List<MinimapComponent.MinimapObject> characters, Rect cameraRect)
        {
            MobaCamera mobaCamera = base.GetMobaCamera();
            Vector3 camOrigin = mobaCamera.GetOrigin();
            // When the camera check passes, only the object ratio is refreshed and this frame's
            // characters are not drawn.
            if (mobaCamera.IsUpdatedOriginTo((float)MobaHUDMinimap.EXPANDED_DISTANCE, false))
            {
                this.mc_miniMap.SetupObjectRatio();
                return;
            }
            // Otherwise the minimap targets the player's own character before drawing the
            // characters and the camera rect.
            this.mc_miniMap.TargetClosest = this._multiplayerComponent.MyPlayer.CharacterObject;
            this.mc_miniMap.Update(characters, cameraRect, camOrigin);
        }
        protected override void CharacterInfoUpdateHandler(object sender, HudComponent.PlayerCharacterInfoUpdateEventArgs e)
        {
            base.CharacterInfoUpdateHandler(sender, e);
            // With no character, the idle sign, when present, hides.
            if (e.Character == null && this.mc_idle != null)
            {
                this.mc_idle.SetVisible(false);
            }
        }
        protected override void HealthBarRegisterHandler(object sender, HealthBarRegisterEventArgs e)
        {
            base.HealthBarRegisterHandler(sender, e);
        }
        /// <summary>
        /// The MOBA HUD's bars are the MOBA's: each carries its player's name, level and experience.
        /// </summary>
        protected override HUDHealthBar CreateHealthBar()
        {
            return new MobaHUDHealthBar(this._combatTextPool);
        }
        protected override void HealthBarUpdateHandler(object sender, HealthBarInfoChangedEventArgs e)
        {
            base.HealthBarUpdateHandler(sender, e);
            // The bar shows its player's name, which the update carries (none for a character of no player).
            (this._healthBarsByGO.GetValueOrDefault(e.Owner) as MobaHUDHealthBar)?.PlayerName = e.PlayerName;
        }
        protected override void SkillUpdateHandler(object sender, HudComponent.SkillInfoUpdateEventArgs e)
        {
            base.SkillUpdateHandler(sender, e);
            // Every child of the holder must be a HUDSkillButton, or the cast throws. Visibility
            // changes only when IsTriggeredOnAuthority is set.
            foreach (DisplayObject current in this.mc_skillBtnsHolder.GetChildren())
            {
                HUDSkillButton skillInfoBtnMOBA = (HUDSkillButton)current;
                if (this._multiplayerComponent.IsTriggeredOnAuthority)
                {
                    skillInfoBtnMOBA.SetVisible(this._myPlayerComponent.IsSkillAdvanced((SkillComponent.SkillHudPositionId)skillInfoBtnMOBA.SkillButtonId));
                }
            }
        }
        private void OnMOBATalentRequireSelectionEventHandler(object sender, HudComponent.MOBATalentRequireSelectionEventArgs e)
        {
            // The talent choice list and the way of choosing come straight from the event.
            this.mc_talentSelection.RefreshData(e.TalentsToChooseFrom, e.ChoiceMethod);
        }
        private void OnTalentSelectionClosed()
        {
            // Closing the talent selection restores the skill holder and the command group's
            // alignment, as beginner mode does.
            this.mc_skillBtnsHolder.SetVisible(this._skillBtnsInit);
            this.mc_commands.AsSprite().X = this.mc_teamScoreBg.AsSprite().X;
        }
        private void MoveTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // Stage moves go to the base joystick handler from this touch on.
            base.Stage.AddEventListener(EventType.TOUCH_MOVE, base.JoystickTouchEventHandler, false);
        }
        protected override void StageResizedHandler(object sender, System.EventArgs e)
        {
            // Anchors are refreshed at once. Portrait positions are recomputed 0.5 s later by
            // OnStageResizedDelayed, through a tween that is not kept.
            base.StageResizedHandler(sender, e);
            this.RefreshAnchoring();
            this.mc_miniMap.RefreshCameraRangeLoop();
            TweenLite tween = TweenLite.To(null, 0.5f, new TweenLiteOptions().OnComplete(this.OnStageResizedDelayed));
        }
        protected override void RefreshAnchoring()
        {
            // Centred on the default stage width, not the current one.
            this.mc_teamScore.X = HUD.DEFAULT_STAGE_WIDTH * 0.5f;
            this.mc_miniMap.RefreshCameraRangeLoop();
            this.mc_talentTree.RefreshAnchoring();
            this.mc_scoreboard.RefreshAnchoring();
            if (Root.MinimizedChat != null)
            {
                this.SetMinimizedChatVisibility();
            }
        }
        protected override void ModifyTimer()
        {
            base.ModifyTimer();
            base.ModifyTime(10.0);
            // tick_ping gets the check interval plus 1 s here, one second less than after a ping
            // event. tick_update runs every second, and tick_draw every 0.0333 s, about 30 times a
            // second.
            this.tick_ping.InitDuration((float)this._pingCheckInterval * 0.001f + 1f);
            this.tick_ping.Play();
            this.tick_update.InitDuration(1f);
            this.tick_update.Play();
            this.tick_draw.InitDuration(0.033333335f);
            this.tick_draw.Play();
        }
        protected override void Pause()
        {
            base.Pause();
            // Pause stops all four tweens; ModifyTimer restarts three of them, and the reset tween
            // restarts on the next attack touch.
            this.tick_ping.Kill();
            this.tick_update.Kill();
            this.tick_draw.Kill();
            this.tween_resetAdvancedBtns.Kill();
        }
        protected override void RefreshSelectedChampionState(GameObject character)
        {
            base.RefreshSelectedChampionState(character);
            this.mc_miniMap.TargetClosest = character;
        }
        protected override void SetInterfaceVisibility()
        {
            // Runs from the update tick. Trace: None hides all six panels, since each 'false &&
            // ...' is false. Sleep returns, and Idle falls through, both leaving the panels as
            // they are. Out-of-area and Active show all six unless the scoreboard is visible. Any
            // other state returns at once. current is updated before the branches, so a state is
            // applied once until it changes.
            PlayerActivityState currentActivityState = this._myPlayerComponent.ActivityState;
            if (currentActivityState == this.current)
            {
                return;
            }
            this.current = currentActivityState;
            bool scoreboardHidden = !this.mc_scoreboard.Visible;
            PlayerActivityState playerActivityState = currentActivityState;
            if (playerActivityState == PlayerActivityState.None || playerActivityState == PlayerActivityState.Sleep || playerActivityState == PlayerActivityState.AFK_CHARACTER)
            {
                if (playerActivityState != PlayerActivityState.None)
                {
                    if (playerActivityState != PlayerActivityState.AFK_CHARACTER)
                    {
                        return;
                    }
                }
                else
                {
                    this.mc_commands.SetVisible(false && scoreboardHidden);
                    this.mc_playerScore.SetVisible(false && scoreboardHidden);
                    this.mc_latency.SetVisible(false && scoreboardHidden);
                    this.mc_quickChat.SetVisible(false && scoreboardHidden);
                    this.mc_miniMap.SetVisible(false && scoreboardHidden);
                    this.mc_hiddenDragZoneHolder.SetVisible(false && scoreboardHidden);
                    return;
                }
            }
            else
            {
                if (playerActivityState != PlayerActivityState.OOA_CHARACTER && playerActivityState != PlayerActivityState.ACTIVE_CHARACTER)
                {
                    return;
                }
                this.mc_commands.SetVisible(scoreboardHidden);
                this.mc_playerScore.SetVisible(scoreboardHidden);
                this.mc_latency.SetVisible(scoreboardHidden);
                this.mc_quickChat.SetVisible(scoreboardHidden);
                this.mc_miniMap.SetVisible(scoreboardHidden);
                this.mc_hiddenDragZoneHolder.SetVisible(scoreboardHidden);
            }
        }
        protected override void SetMinimizedChatVisibility()
        {
            List<PopUp> visibleModalsHud = this.GetVisibleModalsHud();
            // With a modal open, the minimized chat hides.
            if (visibleModalsHud.Count > 0)
            {
                Root.MinimizedChat.SetVisible(false);
                return;
            }
            Root.MinimizedChat.SetVisible(true);
        }
        private void RefreshPlayersXp()
        {
        }
        /// <summary>
        /// The command group follows the player each tick: the interface shows as the player's
        /// activity state wants it, and the skill buttons once they are set up.
        /// </summary>
        private void UpdateCommands()
        {
            // The panels are re-applied first and the skill holder afterwards, so the holder
            // follows the flag whatever the state did to the commands.
            this.SetInterfaceVisibility();
            this.mc_skillBtnsHolder.SetVisible(this._skillBtnsInit);
        }
        /// <summary>
        /// The player's MOBA health bar shows how far the player's experience is toward the next
        /// level.
        /// </summary>
        private void UpdateXpBar()
        {
            PlayerComponent.MasterOfGunsProgression progression = this._myPlayerComponent.MasterOfGuns;
            // The bar is found by the player's character object; a missing or non-MOBA bar is
            // skipped.
            MobaHUDHealthBar healthBar = this._healthBarsByGO.GetValueOrDefault(this._myPlayerComponent.CharacterObject) as MobaHUDHealthBar;
            int required = progression.GetRequiredXPForNextLevel();
            if (healthBar != null && required > 0)
            {
                // The cast makes this float division: 30 XP of 120 required gives 0.25. The check
                // on required above avoids dividing by zero.
                healthBar.XpPercent = (float)progression.GetXP() / required;
            }
        }
        /// <summary>
        /// The players a kill entry shows changed: the portraits are shown again.
        /// </summary>
        private void OnPlayerStatusChangedEvent(object sender, System.EventArgs e)
        {
            this.RefreshPortraits();
        }
        private void RefreshPortraits()
        {
            // The minimap's portrait refreshes every time; the avatar holder changes only in
            // beginner mode.
            this.mc_miniMap.UpdatePortrait();
            if (this._multiplayerComponent.IsInBeginnerMode)
            {
                // The holder is emptied so that the portrait is its only child.
                this.mc_playerAvatarIconHolder.RemoveAllChildren();
                this.mc_playerAvatarIconHolder.AddChild(this.mc_Portrait);
                if (this.mc_Portrait.mc_bgRing0 != null)
                {
                    this.mc_Portrait.mc_bgRing0.SetVisible(false);
                }
                if (this.mc_Portrait.mc_bg0 != null)
                {
                    this.mc_Portrait.mc_bg0.SetVisible(false);
                    // The shift is relative, so each call moves bg0 a further 2 left and 1 along
                    // Y.
                    this.mc_Portrait.mc_bg0.X = this.mc_Portrait.mc_bg0.X - 2f;
                    this.mc_Portrait.mc_bg0.Y = this.mc_Portrait.mc_bg0.Y + 1f;
                }
                this.mc_Portrait.mc_bg1.SetVisible(false);
            }
        }
        private void ReleaseCameraMoving(bool force = false)
        {
        }
        public override void OnBackKeyPress()
        {
            base.OnBackKeyPress();
            // Back also closes the zoomed telescope view when it is showing.
            DisplayObject displayObject = this.GetChildByName("mc_telescopeZoomed");
            if (displayObject.Visible)
            {
                displayObject.SetVisible(false);
            }
        }
        private void OnStageResizedDelayed(ITween tween, object param)
        {
            // Every MovieClip child of the stage recalculates the positions of both portraits.
            base.Root.Stage.GetChildren().ForEach(new Action<DisplayObject>(this.RecalculatePortraitPositions));
        }
        private void RecalculatePortraitPositions(DisplayObject x)
        {
            if (x is MovieClip)
            {
                (x as MovieClip).RecalculatePosition(this.mc_Portrait);
                (x as MovieClip).RecalculatePosition(this.mc_respawn_Portrait);
            }
        }
        private void SetMinimapTarget(DisplayObject x)
        {
            this.mc_miniMap.TargetClosest = x;
        }
        private void SetClosestMinimapTarget(DisplayObject x)
        {
            this.mc_miniMap.TargetClosest = x;
        }
        private void AddKillEntryStatusListener(DisplayObject x)
        {
            // Each child passed in must be a kill notification item, or the cast throws. Add and
            // Remove must pair, or an entry keeps refreshing portraits.
            MobaHUDKillNotificationItem mobaHUDKillNotificationEntry = (MobaHUDKillNotificationItem)x;
            mobaHUDKillNotificationEntry.UserStatusUpdate += this.OnPlayerStatusChangedEvent;
        }
        private void RemoveKillEntryStatusListener(DisplayObject x)
        {
            MobaHUDKillNotificationItem mobaHUDKillNotificationEntry = (MobaHUDKillNotificationItem)x;
            mobaHUDKillNotificationEntry.UserStatusUpdate -= this.OnPlayerStatusChangedEvent;
        }
        private void HideChildren(DisplayObject x)
        {
            ((DisplayObjectContainer)x).GetChildren().ForEach(child => child.SetVisible(false));
        }
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Written explicitly for the interface, so it runs only through an IFastAccess
            // reference.
            HUD.FastAccessMap.SetFastValue<MobaHUD>(MobaHUD.__FastAccessMap, this, token, level, value);
        }
    }
}
