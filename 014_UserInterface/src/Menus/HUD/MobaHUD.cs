using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Rendering;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.HUD
{
    public class MobaHUD : HUD, Ixtarex.Aspects.IFastAccess
    {
		/// <summary>
		/// Screen states for this HUD.
		/// </summary>
		private enum MobaHUDStates
		{
			Undefined,
			StartScreen,
            Battlefield
		}

        private bool _skillBtnsInit;
        private bool _isCameraMoving;
        private int _pingLimit;
        private MobaHUD.MobaHUDStates _currentState = MobaHUD.MobaHUDStates.Undefined;
        private int _pingCheckInterval;
        private int _updateInterval;
        private int _drawInterval;
        private int _prevLatencyValue;
        private int _prevLatencyCondition;
        private int _playerTeamScore;
        private int _enemyTeamScore;
        private TweenLite tick_ping;
        private TweenLite tick_update;
        private TweenLite tick_draw;
        private TweenLite tween_resetAdvancedBtns;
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
        private PlayerActivityState current;
        /// <summary>
        /// Static map passed to the shared fast-access helper in SetFastValue.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        public MobaHUD()
        {
        }
        /// <summary>
        /// Looks up every HUD element by name, so the view must contain these names. Elements
        /// fetched from a parent are fetched after that parent.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            this._LiveOpsFeed = base.View.GetChildAs<MovieClipBase>("mc_liveOpsFeed", false);
            this._multiplayerComponent = (MultiplayerComponent)base.Parent;
            this._mobaBridge = (MultiplayerBridge)base.Bridge;
            this._soundBridge = SoundBridge.Instance;
            this._skillBtnsInit = false;
            this._isCameraMoving = false;
            this._playerTeamScore = 0;
            this._enemyTeamScore = 0;
            this._playerScore = null;
            this.mc_teamScore = base.View.GetChildAs<ContainerBase>("mc_teamScore", true);
            this.mc_teamScoreBg = this.mc_teamScore.GetChildAs<BitmapBase>("mc_teamScoreBg", false);
            this.tf_scoreTeam1 = this.mc_teamScore.GetChildAs<TextBase>("tf_scoreTeam1", false);
            this.tf_scoreTeam2 = this.mc_teamScore.GetChildAs<TextBase>("tf_scoreTeam2", false);
            this.tf_elapsedTime = this.mc_teamScore.GetChildAs<TextBase>("tf_elapsedTime", false);
            // The idle warning is taken out of the idle-timeout popup and put directly on the
            // stage, so it can show while HUD groups are hidden.
            this.tf_IdleWarning = Bridges.BridgeSystem.TranslateClip(Root.UI.GetChildByName("popup_IdleTimeout"), false, "").GetChildAs<TextBase>("tf_IdleWarning", false);
            Root.Stage.AddChild(this.tf_IdleWarning);
            this.mc_death = base.View.GetChildAs<ContainerBase>("mc_death", true);
            this.mc_deathBg = this.mc_death.GetChildAs<Sprite>("mc_deathBg", false);
            this.tf_respawnTime = this.mc_death.GetChildAs<TextBase>("tf_respawnTime", false);
            this.mc_minimapInterfaceHolder = base.View.GetChildAs<Sprite>("mc_minimapInterfaceHolder", false);
            this.mc_minimapScreen = this.mc_minimapInterfaceHolder.GetChildAs<Sprite>("mc_minimapScreen", false);
            this.mc_miniMap = this.mc_minimapScreen.GetChildAs<MobaHUDMinimap>("mc_miniMap", false);
            this.mc_miniMap.Init(base.Bridge, Root.TooltipView);
            // The minimap drives this camera when it is dragged, so it is set right after the
            // minimap's Init.
            this.mc_miniMap.MastCamera = base.GetMobaCamera();
            this.mc_hiddenDragZoneHolder = base.View.GetChildAs<ContainerBase>("mc_hiddenDragZoneHolder", true);
            this.mc_hiddenDragZone = this.mc_hiddenDragZoneHolder.GetChildAs<Sprite>("mc_hiddenDragZone", false);
            this.mc_playerScore = base.View.GetChildAs<ContainerBase>("mc_playerScore", true);
            this.mc_playerScoreBg = this.mc_playerScore.GetChildAs<BitmapBase>("mc_playerScoreBg", false);
            this.mc_playerKillIcon = this.mc_playerScore.GetChildAs<BitmapBase>("mc_playerKillIcon", false);
            this.mc_playerDeathIcon = this.mc_playerScore.GetChildAs<BitmapBase>("mc_playerDeathIcon", false);
            this.mc_playerAssistIcon = this.mc_playerScore.GetChildAs<BitmapBase>("mc_playerAssistIcon", false);
            this.tf_playerKill = this.mc_playerScore.GetChildAs<TextBase>("tf_playerKill", false);
            this.tf_playerDeath = this.mc_playerScore.GetChildAs<TextBase>("tf_playerDeath", false);
            this.tf_playerAssist = this.mc_playerScore.GetChildAs<TextBase>("tf_playerAssist", false);
            this.mc_settings = base.View.GetChildAs<ContainerBase>("mc_settings", true);
            this.mc_latency = this.mc_settings.GetChildAs<ContainerBase>("mc_latency", false);
            this.mc_latencyIcon = this.mc_latency.GetChildAs<BitmapBase>("mc_latencyIcon", false);
            this.tf_latency = this.mc_latency.GetChildAs<TextBase>("tf_latency", false);
            // Placeholder until the first ping result arrives.
            this.tf_latency.SetText("--");
            this.tf_shopGold = this.mc_settings.GetChildAs<TextBase>("tf_coins", false);
            // Placeholder until the first reward event sets the coin count.
            this.tf_shopGold.SetText("0");
            this.mc_killNotification = base.View.GetChildAs<MobaHUDKillNotification>("mc_killNotification", false);
            this.mc_commands = base.View.GetChildAs<ContainerBase>("mc_commands", true);
            this.mc_skillBtnsHolder = this.mc_commands.GetChildAs<Sprite>("mc_skillBtnsHolder", false);
            // Skill buttons stay hidden until they are shown with _skillBtnsInit.
            this.mc_skillBtnsHolder.SetVisible(false, false);
            this.tf_countdown = base.View.GetChildAs<TextBase>("tf_countdown", false);
            this.mc_countdownHolder = base.View.GetChildAs<Sprite>("mc_countdownHolder", false);
            this.tf_countdownBg = this.mc_countdownHolder.GetChildAs<TextBase>("tf_countdownBg", false);
            this.mc_countdownDecoHolder = this.mc_countdownHolder.GetChildAs<Sprite>("mc_countdownDecoHolder", false);
            this.tf_countdownDeco = this.mc_countdownDecoHolder.GetChildAs<TextBase>("tf_countdownDeco", false);
            this.mc_talentSelection = this.mc_commands.GetChildAs<MobaHUDTalentSelection>("mc_talentSelection", false);
            this.mc_talentTree = this.mc_commands.GetChildAs<MobaHUDTalentsTree>("mc_talentTree", false);
            this.mc_talentSelection.Init(Root.TooltipView);
            this.mc_talentTree.Init(Root.TooltipView);
            this.mc_scoreboard = base.View.GetChildAs<MobaHUDScoreboard>("mc_scoreboard", false);
            this.mc_quickChatScreen = base.View.GetChildAs<Sprite>("mc_quickChatScreen", false);
            this.mc_quickChat = this.mc_quickChatScreen.GetChildAs<MobaHUDQuickChat>("mc_quickChat", false);
            // The live-ops feed goes inside the MP_Pause clip when that clip exists and has a
            // child movie clip. Otherwise it goes on the stage.
            DisplayObject firstChildByName = EntitiesManager.GetFirstChildByName(base.Root.MP, "MP_Pause");
            if (firstChildByName != null && EntitiesManager.HasChildMovieClip(firstChildByName))
            {
                firstChildByName.ToMovieClip().AddChild(this._LiveOpsFeed);
            }
            else
            {
                base.Root.Stage.AddChild(this._LiveOpsFeed);
            }
        }
        protected override void RegisterBaseListeners()
        {
            base.RegisterBaseListeners();
        }
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
        }
        /// <summary>
        /// Sets HUD visibility and input mode for a new activity state. Inactive and Idle both
        /// record Inactive, and only Idle shows the idle warning. OutOfBounds keeps the commands
        /// visible but sets the control type to None. Only Active shows the drag zone.
        /// </summary>
        private void OnPlayerActivityStateChangedEvent(object sender, PlayerActivityState e)
        {
            bool visible = false;
            bool flag = false;
            ControlType controlType = Root.Input.GetControlType(ControlType.MOBA_ATTACK);
            PlayerActivityState playerActivityState = e;
            // The branches depend on the enum order: values up to Idle go one way, the rest the
            // other.
            if (playerActivityState <= PlayerActivityState.Idle)
            {
                if (playerActivityState != PlayerActivityState.Inactive)
                {
                    if (playerActivityState == PlayerActivityState.Idle)
                    {
                        this.current = PlayerActivityState.Inactive;
                        this.tf_IdleWarning.SetVisible(true, false);
                    }
                }
                else
                {
                    this.current = PlayerActivityState.Inactive;
                }
            }
            else if (playerActivityState != PlayerActivityState.OutOfBounds)
            {
                if (playerActivityState == PlayerActivityState.Active)
                {
                    this.current = PlayerActivityState.Active;
                    visible = true;
                    flag = true;
                    this.tf_IdleWarning.SetVisible(false, false);
                }
            }
            else
            {
                this.current = PlayerActivityState.OutOfBounds;
                visible = true;
                controlType = ControlType.None;
            }
            // An open scoreboard hides every group below, whatever the state.
            this.mc_commands.SetVisible(!this.mc_scoreboard.IsVisible() && visible, false);
            this.mc_playerScore.SetVisible(!this.mc_scoreboard.IsVisible(), false);
            this.mc_settings.SetVisible(!this.mc_scoreboard.IsVisible(), false);
            this.mc_quickChat.SetVisible(!this.mc_scoreboard.IsVisible(), false);
            // Sleep hides the minimap and the drag zone even when the player is active.
            this.mc_miniMap.SetVisible(!this.mc_scoreboard.IsVisible() && e != PlayerActivityState.Sleep, false);
            this.mc_hiddenDragZoneHolder.SetVisible(!this.mc_scoreboard.IsVisible() && flag && e != PlayerActivityState.Sleep, false);
            Root.Input.SetControlType(controlType);
        }
        protected override void UnregisterBaseListeners()
        {
            base.UnregisterBaseListeners();
        }
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            this.tf_IdleWarning.SetVisible(false, false);
            // Leaving focus resets activity tracking, so the next focus starts from Inactive.
            this._myPlayerComponent.ActivityStateStarted = false;
            this._myPlayerComponent.CurrentActivityState = PlayerActivityState.Inactive;
        }
        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
            // Direct cast: focus-in events must carry HUD.ModalData, or this throws
            // InvalidCastException.
            HUD.ModalData data = (HUD.ModalData)e;
            base.OnFocusIn(sender, e);
            // The latency widget is hidden only while the minimized chat has focus.
            if (data.modal is MobaHUDMinimizedChat)
            {
                this.SetMinimizedChatVisibility();
                this.mc_latency.SetVisible(false, false);
            }
        }
        protected override void OnFocusOut(object sender, System.EventArgs e)
        {
            base.OnFocusOut(sender, e);
            this.mc_latency.SetVisible(true, false);
            this.mc_minimizedChat.SetVisible(false, false);
            if (this.mc_scoreboard.IsVisible())
            {
                // The scoreboard is closed at once, with no animation, when focus is lost.
                this.mc_scoreboard.CloseInstantBtnHandler(null, null);
            }
        }
        private void TeamScoreTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            this.mc_scoreboard.OpenBtnHandler(sender, touchEvent);
        }
        protected override void AppFocusGainedHandler()
        {
            base.AppFocusGainedHandler();
            this.mc_quickChat.DeactivateKeyboard();
            this.mc_talentSelection.ReselectSelectedTalent();
            this._soundBridge.PlaySFXInGroup("menu_in", SoundGroup.SOUND_MENU, 0f, false);
        }
        protected override void AppFocusLostHandler()
        {
            base.AppFocusLostHandler();
            if (this.mc_scoreboard.IsVisible())
            {
                this.mc_scoreboard.CloseInstantBtnHandler(null, null);
            }
        }
        public override void OnFocusRegained()
        {
            base.OnFocusRegained();
            this.mc_talentSelection.ReselectSelectedTalent();
            // Passes 0 while a kill notification is showing, else the number of visible HUD
            // modals.
            base.OnModalClosedHandler((!this.mc_killNotification.IsVisible()) ? this.GetVisibleModalsHud().Count : 0);
            if (this.mc_scoreboard.IsVisible())
            {
                this.mc_scoreboard.CloseInstantBtnHandler(null, null);
            }
            this.ModifyTimer();
            // Runs focus-in again with the minimized chat as the modal. When that object is a
            // MobaHUDMinimizedChat, this takes the branch that resets chat visibility and hides
            // latency.
            this.OnFocusIn(this, new HUD.ModalData(this.mc_minimizedChat));
        }
        public override void OnSystemThrobberEnd()
        {
            base.OnSystemThrobberEnd();
            // Added to the stage again after the system throbber ends.
            Root.Stage.AddChild(this.tf_IdleWarning);
            this.SetMinimizedChatVisibility();
        }
        private void TalentsBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Opening talent selection sets the player's skill points to 0.
            this._myPlayerComponent.SkillPoints = 0;
            this.mc_talentSelection.SetVisible(true, false);
            this.mc_talentTree.SetVisible(false, false);
        }
        protected override void ChampionsItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            base.ChampionsItemTouchEndHandler(sender, e);
            this.mc_talentSelection.ReselectSelectedTalent();
        }
        protected override void ShowResultScreenHandler(object sender, HudComponent.ResultScreenEventArgs e)
        {
            base.ShowResultScreenHandler(sender, e);
            // The result modal opens 5 seconds after the base handler runs.
            GameLoader.Instance.Core.Schedule(new Action<object>(this.ShowResultScreenDelayedCall), 5.0, false, null);
        }
        protected override void ShowResultScreenDelayedCall(object param)
        {
            ModalBase modalBase = (ModalBase)base.OpenModal("modal_mobaResult");
            modalBase.Init(Root.Core.CurrentGameState, new ModalBase.CloseModalDelegate(base.CloseModal), this._mobaBridge, "");
            Root.StateMachine.Trigger("GamepadHideCursor");
        }
        private void OnEnterMobaBeginnerModeHandler(object sender, System.EventArgs e)
        {
            this.mc_talentSelection.SetVisible(true, false);
            this.mc_talentTree.SetVisible(false, false);
            this.mc_skillBtnsHolder.SetVisible(this._skillBtnsInit, false);
            // Commands are aligned to the X of the team score background.
            this.mc_commands.ToSprite().SetX(this.mc_teamScoreBg.ToSprite().GetX());
        }
        /// <summary>
        /// The countdown text always shows the value. Sounds and the fight text change only when
        /// the event is not visible. A value of 0 or below plays the fight sound, otherwise the
        /// regular countdown sound.
        /// </summary>
        private void OnCountdownUpdateHandler(object sender, MultiplayerComponent.CountdownUpdateEvent e)
        {
            this.tf_countdown.SetText(e.CountdownValue.ToString());
            if (!e.IsVisible)
            {
                this.tf_countdownDeco.SetText(Root.LocalizationManager.GetString(UILocalizationIds.ID_TS_UI_COUNTDOWN_FIGHT));
                if (e.CountdownValue <= 0)
                {
                    this.tf_countdown.SetText(Root.LocalizationManager.GetString(UILocalizationIds.ID_TS_UI_COUNTDOWN_FIGHT));
                    this._soundBridge.PlaySFXInGroup("mobashowdown_fight", SoundGroup.SOUND_MENU, 0f, false);
                }
                else
                {
                    this._soundBridge.PlaySFXInGroup("mobashowdown", SoundGroup.SOUND_MENU, 0f, false);
                }
            }
            this.mc_countdownHolder.SetVisible(e.IsVisible, false);
            // The component's countdown state follows the event's visibility.
            this._multiplayerComponent.CountdownState = (e.IsVisible ? MultiplayerComponent.MultiplayerCountdownState.Visible : MultiplayerComponent.MultiplayerCountdownState.Inactive);
        }
        private void MinimapTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            base.Stage.AddEventListener(TouchEventType.TOUCH_MOVE, new EventHandler(this.MinimapTouchMoveHandler), false);
        }
        /// <summary>
        /// Maps a touch point to map coordinates and moves the camera origin there. It does nothing
        /// until the minimap has a restrained rect.
        /// </summary>
        private void MinimapTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.mc_miniMap.GetRestrainedRec() == null)
            {
                return;
            }
            // Touch offset in pixels from the vertical centre of the stage. It is also used below
            // for the vertical camera correction in every orientation.
            float num = touchEvent.StageY - Root.Stage.GetStageHeight() * 0.5f;
            // Horizontal offset from the centre, scaled by 1/2400: a touch 240 px right of centre
            // gives 0.1.
            float num2 = (touchEvent.StageX - Root.Stage.GetStageWidth() * 0.5f) * 0.00041666668f;
            float num3 = -num * 0.00041666668f;
            if ((float)Root.Stage.Orientation == 90f)
            {
                // At 90 degrees both axes are normalised to -1..1 instead. A touch at three
                // quarters of the stage height gives 0.5.
                num2 = (touchEvent.StageY / Root.Stage.GetStageHeight() - 0.5f) * 2f;
                num3 = (touchEvent.StageX / Root.Stage.GetStageWidth() - 0.5f) * 2f;
                // At 90 degrees, a negative horizontal value flips the sign of the vertical one.
                if (num2 < 0f)
                {
                    num3 *= -1f;
                }
            }
            else if ((float)Root.Stage.Orientation == 180f)
            {
                // At 180 degrees the axes swap and both change sign.
                float num8 = num2;
                num2 = -num3;
                num3 = -num8;
            }
            this.mc_miniMap.MastCamera.UpdateOriginByMapCoord(num3, num2 - MobaCamera.CAMERA_OFFSET_V * num, -1f);
        }
        private void MinimapTouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.Stage.RemoveEventListener(TouchEventType.TOUCH_MOVE, new EventHandler(this.MinimapTouchMoveHandler), false);
        }
        private void MinimapTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.MinimapTouchOutHandler(sender, touchEvent);
        }
        private void DeathScreenTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            base.Stage.AddEventListener(TouchEventType.TOUCH_MOVE, new EventHandler(this.DeathScreenTouchMoveHandler), false);
        }
        /// <summary>
        /// Dragging on the death screen moves the camera the same way as the minimap.
        /// </summary>
        private void DeathScreenTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            this.MinimapTouchMoveHandler(sender, touchEvent);
        }
        private void DeathScreenTouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.Stage.RemoveEventListener(TouchEventType.TOUCH_MOVE, new EventHandler(this.DeathScreenTouchMoveHandler), false);
        }
        private void HiddenDragZoneTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            this.mc_miniMap.ChangeFromLatestCamera = false;
            Root.Stage.AddEventListener(TouchEventType.TOUCH_MOVE, new EventHandler(this.HiddenDragZoneTouchMoveHandler), false);
        }
        private void HiddenDragZoneTouchOverHandler(object sender, TouchEventArgs touchEvent)
        {
            this.mc_miniMap.ChangeFromLatestCamera = false;
            Root.Stage.AddEventListener(TouchEventType.TOUCH_MOVE, new EventHandler(this.HiddenDragZoneTouchMoveHandler), false);
        }
        /// <summary>
        /// Moves the camera by the finger's movement, but only inside the drag zone. The zone is
        /// inset 15 px from its left and right edges and 16 px from its top. The bottom is not
        /// checked. _isCameraMoving is true only for moves inside that area.
        /// </summary>
        private void HiddenDragZoneTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            this._isCameraMoving = false;
            float num = 15f;
            float num2 = 16f;
            bool flag = touchEvent.StageX >= this.mc_hiddenDragZone.GetX() + num;
            bool flag2 = touchEvent.StageX <= this.mc_hiddenDragZone.GetX() + this.mc_hiddenDragZone.GetWidth() - num;
            bool flag3 = touchEvent.StageY >= this.mc_hiddenDragZone.GetY() + num2;
            if (flag && flag2 && flag3)
            {
                this._isCameraMoving = true;
                // Movement is negated and scaled by 1/2400, so a 24 px drag moves the origin 0.01
                // the other way.
                float num3 = -touchEvent.MovementX * 0.00041666668f;
                float num4 = -touchEvent.MovementY * 0.00041666668f;
                if ((float)Root.Stage.Orientation == 90f)
                {
                    // At 90 degrees the axes swap and use a smaller scale of 1/7500. A negative
                    // vertical step flips the horizontal one.
                    num4 = -touchEvent.MovementX * 0.00013333334f;
                    num3 = touchEvent.MovementY * 0.00013333334f;
                    if (num4 < 0f)
                    {
                        num3 *= -1f;
                    }
                }
                else if ((float)Root.Stage.Orientation == 180f)
                {
                    // At 180 degrees movement is not negated, so the drag direction is reversed.
                    num3 = touchEvent.MovementX * 0.00041666668f;
                    num4 = touchEvent.MovementY * 0.00041666668f;
                }
                // The vertical step is reduced by its own share of CAMERA_OFFSET_V, that is num4 *
                // (1 - CAMERA_OFFSET_V).
                this.mc_miniMap.MastCamera.UpdateOriginBy(num3, num4 - MobaCamera.CAMERA_OFFSET_V * num4, -1f);
            }
        }
        private void HiddenDragZoneTouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.Stage.RemoveEventListener(TouchEventType.TOUCH_MOVE, new EventHandler(this.HiddenDragZoneTouchMoveHandler), false);
            this.ReleaseCameraMoving(false);
        }
        private void CommandsChatTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Chat visibility is set before the chat modal opens. The minimized chat is then
            // hidden while the full chat is open.
            this.SetMinimizedChatVisibility();
            this.OpenModal("modal_mobaChat");
            this.mc_minimizedChat.SetVisible(false, false);
        }
        /// <summary>
        /// Periodic latency check. Six unchanged readings in a row force latency to 0 and show the
        /// poor rating with icon frame 3. A changed reading restarts the ping timer and shows good
        /// (below _pingLimit, frame 1) or fair (frame 2).
        /// </summary>
        private void OnLatencyUpdateHandler(ITween tween, object param)
        {
            if (this._prevLatencyValue == this._multiplayerComponent.Latency)
            {
                // Pre-increment: the counter reaches 6 on the sixth equal reading, then starts
                // again from 0.
                if (++this._prevLatencyCondition > 5)
                {
                    this._multiplayerComponent.Latency = 0;
                    this._prevLatencyCondition = 0;
                    this.tf_latency.SetAsLocalizedText("ID_TS_UI_LATENCY_POOR");
                    this.mc_latencyIcon.SetFrame(3);
                }
            }
            else
            {
                this.tick_ping.Restart(false, true);
                this.tf_latency.SetText(this._multiplayerComponent.Latency.ToString());
                this._prevLatencyValue = this._multiplayerComponent.Latency;
                if (this._multiplayerComponent.Latency < this._pingLimit)
                {
                    this.tf_latency.SetAsLocalizedText("ID_TS_UI_LATENCY_GOOD");
                    this.mc_latencyIcon.SetFrame(1);
                }
                else
                {
                    this.tf_latency.SetAsLocalizedText("ID_TS_UI_LATENCY_FAIR");
                    this.mc_latencyIcon.SetFrame(2);
                }
            }
            // The last write to tf_latency is the numeric value.
            this.tf_latency.SetText(this._multiplayerComponent.Latency.ToString());
        }
        /// <summary>
        /// Starts a 2 second tween that ends by unlocking the dash and attack skills. It does
        /// nothing while the tween is in its delay pause.
        /// </summary>
        private void AttackTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            if (!this.tween_resetAdvancedBtns.InDelayPause)
            {
                this.tween_resetAdvancedBtns.Pause();
                // Duration and callbacks are set while the tween is paused, before it is replayed.
                this.tween_resetAdvancedBtns.Duration = 2.0;
                this.tween_resetAdvancedBtns.Events.OnComplete = new TweenEvent(this.OnAdvancedBtnsReset);
                this.tween_resetAdvancedBtns.Events.OnStart = null;
                this.tween_resetAdvancedBtns.From(null, 0.0, -1, false, false, null);
            }
        }
        private void OnAdvancedBtnsReset(ITween tween, object param)
        {
            this._myPlayerComponent.ResetSkillLockDash();
            this._myPlayerComponent.ResetSkillLockAttack();
        }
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
            // The cached player score is dropped whenever buffs refresh.
            this._playerScore = null;
        }
        /// <summary>
        /// Each ping result re-arms a timeout of the check interval plus 2 s (3000 ms gives 5 s).
        /// The latency is stored and rated against _pingLimit, and buffs are refreshed with an
        /// empty list.
        /// </summary>
        private void MOBAPingEventHandler(object sender, PingComponent.MOBAPingEventArgs e)
        {
            this.tick_ping.Init(null, (float)this._pingCheckInterval * 0.001f + 2f, null, false, -1, false, false, false, -1f, false, null, 1);
            this.tick_ping.Events.OnComplete = new TweenEvent(this.OnPingCountReset);
            this.tick_ping.Play();
            this._multiplayerComponent.Latency = e.Ping;
            this.tf_latency.SetText(this._multiplayerComponent.Latency.ToString());
            if (this._multiplayerComponent.Latency < this._pingLimit)
            {
                this.tf_latency.SetAsLocalizedText("ID_TS_UI_LATENCY_GOOD");
                this.mc_latencyIcon.SetFrame(1);
            }
            else
            {
                this.tf_latency.SetAsLocalizedText("ID_TS_UI_LATENCY_FAIR");
                this.mc_latencyIcon.SetFrame(2);
            }
            this.RefreshBuff(this, new HUD.BuffData(this.mc_playerAvatarIconHolder, new List<HUD.BuffRefreshData>()));
        }
        private void PingTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.RefreshBuff(this, new HUD.BuffData(this.mc_playerAvatarIconHolder, new List<HUD.BuffRefreshData>()));
        }
        private void OnPingCountReset(ITween tween, object param)
        {
            // The ping component may be unset, but the unchanged-reading counter is cleared either
            // way.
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
            this.mc_quickChat.QuickChatToggleBtnHandler(null, null);
        }
        private void QuickChatItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            // The chosen item is locked and hidden so it cannot be sent twice.
            ListViewItem item = (ListViewItem)e.DisplayItem;
            item.InputLocked = true;
            item.SetVisible(false, false);
            int dataIndex = e.DataIndex;
            // DataIndex also indexes QUICK_CHAT_IDS, so it must be inside that array.
            this._multiplayerComponent.SendQuickChat(dataIndex, MOBAHUDQuickChatPresets.QUICK_CHAT_IDS[dataIndex]);
        }
        private void CommandsAttackTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Team commands send a fixed code with no payload.
            this._multiplayerComponent.SendQuickChat(LANG_CHARACTERS.CODE.DOWN, null);
        }
        private void CommandsDefenceTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this._multiplayerComponent.SendQuickChat(LANG_CHARACTERS.CODE.RIGHT_TRIANGLE, null);
        }
        private void CommandsRallyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this._multiplayerComponent.SendQuickChat(LANG_CHARACTERS.CODE.UP, null);
        }
        private void OnMOBAKillNotificationHandler(CharacterComponent killerCharacter, CharacterComponent deadCharacter)
        {
            // No notice when killer and victim share an entity position.
            if (killerCharacter.EntityPos != deadCharacter.EntityPos)
            {
                this.mc_killNotification.DisplayKillNotification(killerCharacter, deadCharacter);
            }
        }
        private void OnMOBASkillAuthorizedHandler(SkillComponent.SkillHudPositionId hudPosition)
        {
            this._multiplayerComponent.SetSkillHudPos(hudPosition);
        }
		private void OnMobaRewardEarnedEventHandler(object sender, PlayerProfileComponent.MobaRewardEventArgs e)
		{
			(HUD.Instance as MobaHUD).tf_shopGold.SetText(e.Reward.ToString());
		}
        private void OnMOBATeamScoreChanged(int playerScore, int enemyScore)
        {
            this.tf_scoreTeam1.SetText(playerScore.ToString());
            this.tf_scoreTeam2.SetText(enemyScore.ToString());
            // A rise in either team's score takes the first colour, a fall the second, no change
            // the third. The comparison uses the scores from the previous call, so the fields are
            // updated only at the end.
            if (playerScore > this._playerTeamScore || enemyScore > this._enemyTeamScore)
            {
                this.tf_scoreTeam1.Init(new AS3.gs.ColorTweenParams(0.2f, 16531568), true);
                this.tf_scoreTeam2.Init(new AS3.gs.ColorTweenParams(0.2f, 16531568), true);
            }
            else if (playerScore < this._playerTeamScore || enemyScore < this._enemyTeamScore)
            {
                this.tf_scoreTeam1.Init(new AS3.gs.ColorTweenParams(0.2f, 14803100), true);
                this.tf_scoreTeam2.Init(new AS3.gs.ColorTweenParams(0.2f, 14803100), true);
            }
            else
            {
                this.tf_scoreTeam1.Init(new AS3.gs.ColorTweenParams(0.2f, 16777215), true);
                this.tf_scoreTeam2.Init(new AS3.gs.ColorTweenParams(0.2f, 16777215), true);
            }
            BitmapAsset bitmapAsset = (BitmapAsset)this.mc_teamScoreBg.GetAsset();
            // The asset name is the background's export name plus "_RED" when the
            // MOBA_PLAYER_WELCOMED save flag is false, else "_BLUE".
            bitmapAsset.Init(base.Root.Core.EntitiesManager.BitmapAssets.GetAssetByElementName("MOBA_BG_TOP_GRADIENT_" + this.mc_teamScoreBg.m_Movie.ExportName + ((!Root.Save.GetBoolValue(Save.BoolValue.MOBA_PLAYER_WELCOMED)) ? "_RED" : "_BLUE")));
            this.mc_teamScoreBg.ApplyNewAsset(bitmapAsset, false);
            this._playerTeamScore = playerScore;
            this._enemyTeamScore = enemyScore;
        }
        private void OnUpdateMiniMap(List<MinimapComponent.MinimapObject> characters, Rect cameraRect)
        {
            MobaCamera mobaCamera = GetMobaCamera();
            Vector3 camOrigin = mobaCamera.GetOrigin();
            // While the camera reports an origin update to EXPANDED_DISTANCE, only the object
            // ratio is recomputed and this frame's character update is skipped.
            if (mobaCamera.IsUpdatedOriginTo((float)MobaHUDMinimap.EXPANDED_DISTANCE, false))
            {
                this.mc_miniMap.SetupObjectRatio();
                return;
            }
            this.mc_miniMap.TargetClosest = this._multiplayerComponent.Target;
            this.mc_miniMap.Update(characters, cameraRect, camOrigin);
        }
        protected override void CharacterInfoUpdateHandler(object sender, HudComponent.PlayerCharacterInfoUpdateEventArgs e)
        {
            base.CharacterInfoUpdateHandler(sender, e);
            if (e.Player == null && this.mc_idle != null)
            {
                this.mc_idle.SetVisible(false, false);
            }
        }
        protected override void HealthBarRegisterHandler(object sender, HealthBarRegisterEventArgs e)
        {
            base.HealthBarRegisterHandler(sender, e);
            (e.InfoContainer as HealthBarInfoContainerMOBA).Player = e._player;
        }
        protected override void HealthBarUpdateHandler(object sender, HealthBarInfoChangedEventArgs e)
        {
            HealthBarInfoContainerMOBA healthBarInfoContainerMOBA = (HealthBarInfoContainerMOBA)e._container;
            // Fills in the owner's player once, when flagged, and clears the flag so it is not
            // repeated. This runs before the base handler so the base sees the player.
            if (healthBarInfoContainerMOBA.Player == null && healthBarInfoContainerMOBA.GetBoolValue(HealthBarInfoContainer.BoolValue.REFRESH_OWNER))
            {
                healthBarInfoContainerMOBA.Player = base.GetOwnerCharacter().EntityPlayer;
                healthBarInfoContainerMOBA.SetValue(HealthBarInfoContainer.BoolValue.REFRESH_OWNER, false);
            }
            base.HealthBarUpdateHandler(sender, e);
        }
        protected override void SkillUpdateHandler(object sender, HudComponent.SkillInfoUpdateEventArgs e)
        {
            base.SkillUpdateHandler(sender, e);
            // Every child of the holder must be a SkillInfoBtnMOBA, or the cast throws. Visibility
            // changes only when IsTriggeredOnAuthority is set.
            foreach (DisplayObject current in this.mc_skillBtnsHolder.GetChildren())
            {
                SkillInfoBtnMOBA skillInfoBtnMOBA = (SkillInfoBtnMOBA)current;
                if (this._multiplayerComponent.IsTriggeredOnAuthority)
                {
                    skillInfoBtnMOBA.SetVisible(this._myPlayerComponent.IsSkillAdvanced(skillInfoBtnMOBA.SkillIndex), false);
                }
            }
        }
        private void OnMOBATalentRequireSelectionEventHandler(object sender, HudComponent.MOBATalentRequireSelectionEventArgs e)
        {
            this.mc_talentSelection.OnTalentSelectionRequired(e.TalentSlots);
        }
        private void OnTalentSelectionClosed()
        {
            this.mc_skillBtnsHolder.SetVisible(this._skillBtnsInit, false);
            this.mc_commands.ToSprite().SetX(this.mc_teamScoreBg.ToSprite().GetX());
        }
        private void MoveTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            base.Stage.AddEventListener(TouchEventType.TOUCH, new EventHandler(base.JoystickTouchEventHandler), false);
        }
        protected override void StageResizedHandler(object sender, System.EventArgs e)
        {
            base.StageResizedHandler(sender, e);
            this.RefreshAnchoring();
            this.mc_miniMap.RefreshCameraRangeLoop();
            // Portrait positions are recalculated 0.5 s after the resize, apart from the immediate
            // anchoring.
            TweenLite tween = Root.TweenSystem.CreateDelayedCall(new TweenEvent(this.OnStageResizedDelayed), 0.5f, true, null);
            Root.TweenSystem.AddTween(tween);
        }
        protected override void RefreshAnchoring()
        {
            // Centred on the default stage width, not the current width.
            this.mc_teamScore.SetX(HUD.DEFAULT_STAGE_WIDTH * 0.5f);
            this.mc_miniMap.RefreshCameraRangeLoop();
            this.mc_talentTree.RefreshAnchoring();
            this.mc_scoreboard.RefreshAnchoring();
            if (this.mc_minimizedChat != null)
            {
                this.SetMinimizedChatVisibility();
            }
        }
        /// <summary>
        /// Restarts the timers: ping every check interval plus 1 s (3000 ms gives 4 s), commands
        /// every 1 s, XP bar every 1/30 s, about 30 times a second.
        /// </summary>
        protected override void ModifyTimer()
        {
            base.ModifyTimer();
            base.ModifyTime(10.0);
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
            this.tick_ping.Pause();
            this.tick_update.Pause();
            this.tick_draw.Pause();
            this.tween_resetAdvancedBtns.Pause();
        }
        protected override void RefreshSelectedChampionState(GameObject character)
        {
            base.RefreshSelectedChampionState(character);
            this.mc_miniMap.TargetClosest = character;
        }
        protected override void SetInterfaceVisibility()
        {
            PlayerActivityState currentActivityState = this._myPlayerComponent.CurrentActivityState;
            // Runs only when the state changes. The new state is stored before any branch, so Idle
            // and unlisted states are recorded without changing visibility.
            if (currentActivityState == this.current)
            {
                return;
            }
            this.current = currentActivityState;
            bool flag = !this.mc_scoreboard.IsVisible();
            PlayerActivityState playerActivityState = currentActivityState;
            if (playerActivityState <= PlayerActivityState.Idle)
            {
                if (playerActivityState != PlayerActivityState.Inactive)
                {
                    if (playerActivityState != PlayerActivityState.Idle)
                    {
                        return;
                    }
                }
                else
                {
                    // Inactive hides all these groups whatever the scoreboard state.
                    this.mc_commands.SetVisible(false && flag, false);
                    this.mc_playerScore.SetVisible(false && flag, false);
                    this.mc_latency.SetVisible(false && flag, false);
                    this.mc_quickChat.SetVisible(false && flag, false);
                    this.mc_miniMap.SetVisible(false && flag, false);
                    this.mc_hiddenDragZoneHolder.SetVisible(false && flag, false);
                    return;
                }
            }
            else
            {
                if (playerActivityState != PlayerActivityState.OutOfBounds && playerActivityState != PlayerActivityState.Active)
                {
                    return;
                }
                // Active and OutOfBounds show the groups unless the scoreboard is open.
                this.mc_commands.SetVisible(flag, false);
                this.mc_playerScore.SetVisible(flag, false);
                this.mc_latency.SetVisible(flag, false);
                this.mc_quickChat.SetVisible(flag, false);
                this.mc_miniMap.SetVisible(flag, false);
                this.mc_hiddenDragZoneHolder.SetVisible(flag, false);
            }
        }
        protected override void SetMinimizedChatVisibility()
        {
            List<ModalBase> visibleModalsHud = this.GetVisibleModalsHud();
            // With a modal open, the minimized chat shows only when the first visible modal is the
            // quick chat customizer.
            if (visibleModalsHud.Count > 0)
            {
                this.mc_minimizedChat.SetVisible(visibleModalsHud[0] is QuickChatCustomizeModalHud, false);
                return;
            }
            this.mc_minimizedChat.SetVisible(true, false);
        }
        private void RefreshPlayersXp()
        {
        }
        private void RefreshPortraits()
        {
            this.mc_miniMap.UpdatePortrait();
            if (this.IsInBeginnerMode())
            {
                // Players with index 0 or 1 use local stats 0, others use 1. For example, index 2
                // gives 1.
                this.mc_Portrait.InitAsFrontEndProgression(Root.Core.CurrentGameState.BridgeSystem.GetLocalPlayerStatsByIndex((this.GetOwnerCharacter().EntityPlayer.Index <= 1) ? 0 : 1));
                this.mc_playerAvatarIconHolder.RemoveChildrenByQuery(null);
                this.mc_playerAvatarIconHolder.AddChild(this.mc_Portrait);
                if (this.mc_Portrait.mc_bgRing0 != null)
                {
                    this.mc_Portrait.mc_bgRing0.SetVisible(false, false);
                }
                if (this.mc_Portrait.mc_bg0 != null)
                {
                    this.mc_Portrait.mc_bg0.SetVisible(false, false);
                    // The shift is relative to the current position, so every call moves it again.
                    this.mc_Portrait.mc_bg0.SetX(this.mc_Portrait.mc_bg0.GetX() - 2f);
                    this.mc_Portrait.mc_bg0.SetY(this.mc_Portrait.mc_bg0.GetY() + 1f);
                }
                this.mc_Portrait.mc_bg1.SetVisible(false, false);
            }
        }
        private void ReleaseCameraMoving(bool force = false)
        {
        }
        public override void OnBackKeyPress()
        {
            base.OnBackKeyPress();
            DisplayObject displayObject = base.View.GetChildByName("mc_telescopeZoomed");
            if (displayObject.IsVisible())
            {
                displayObject.SetVisible(false, false);
            }
        }
        private void OnStageResizedDelayed(ITween tween, object param)
        {
            // Runs for every stage child. Only movie clips recalculate the two portraits.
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
            // x must be a kill notification entry, or the cast throws.
            MobaHUDKillNotificationEntry mobaHUDKillNotificationEntry = (MobaHUDKillNotificationEntry)x;
            mobaHUDKillNotificationEntry.AddEventListener(MobaHUDKillNotificationEntry.USER_STATUS_UPDATE, new EventHandler(this.OnPlayerStatusChangedEvent), false);
        }
        private void RemoveKillEntryStatusListener(DisplayObject x)
        {
            MobaHUDKillNotificationEntry mobaHUDKillNotificationEntry = (MobaHUDKillNotificationEntry)x;
            mobaHUDKillNotificationEntry.RemoveEventListener(MobaHUDKillNotificationEntry.USER_STATUS_UPDATE, new EventHandler(this.OnPlayerStatusChangedEvent), false);
        }
        private void HideChildren(DisplayObject x)
        {
            x.SetChildrenVisible(false, null, false);
        }
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Forwards the fast-access write to the shared helper with this class's static map.
            HUD.FastAccessMap.SetFastValue<MobaHUD>(MobaHUD.__FastAccessMap, this, token, level, value);
        }
    }
}
