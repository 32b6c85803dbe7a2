/*
 * Keeps the one running HUD, reachable through Get() from its OnStart to its OnStop, and relays
 * game-side calls to a UI layer. The UI layer plugs in through public delegate fields and events.
 * Calls flow one way, through null-conditional invokes, so a handler or event left unassigned
 * makes the matching call show nothing. Popup state lives here rather than in the UI: a
 * confirmation is marked pending until one of its buttons answers, and an invite box counts as
 * modal while it holds an invite, so IsModalActive can be asked at any time. Key presses come from
 * the world's GameInputManagerComponent between start and stop. A mission's end travels from
 * ShowResultScreen through PlayerProfileComponent.EndMission and back into EndMissionCallback,
 * which raises ShowResultScreenEvent.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Ixtarex.Engine.Keyboard;
using static Ixtarex.Engine.MainLoop;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;

namespace Game
{
    /** @ingroup HUD */
    [Scriptable]
    [KeepInHeadlessMode(false)]
    [Component("UI/Hud", false)]
    public partial class HudComponent : Component, IFastAccess
    {
        /// <summary>
        /// One button of a popup: the text id of its label and a callback taking a string argument,
        /// which the buttons built by AskConfirmationPopup ignore.
        /// </summary>
        public class ButtonAction
        {
            private string textId;

            private Action<string> callback;

            public string TextId
            {
                set
                {
                }
            }

            public Action<string> Callback
            {
                set
                {
                }
            }

            public ButtonAction()
            {
            }
        }

        /// <summary>
        /// The throbber handler's shape: ShowThrobber calls it with isVisible true and
        /// alwaysVisible true, and the caller later calls the same delegate with isVisible false
        /// and the same key to hide it.
        /// </summary>
        public delegate void ShowThrobberDelegate(bool isVisible, string key, bool alwaysVisible);

        public delegate void ShowClientServerStateThrobberDelegate(bool isVisible, GameClientComponent.ClientConnectedState state);

        public delegate void RemovePartyDelegate();

        /// <summary>
        /// icon and dismissAfter have defaults, so AskErrorPopup and AskConfirmationPopup leave
        /// them out and the UI gets icon null and dismissAfter true; actions is null when the popup
        /// has no buttons of its own.
        /// </summary>
        public delegate void ShowErrorPopupDelegate(string title, string message, bool allowClose, List<ButtonAction> actions, string icon = null, bool dismissAfter = true);

        public delegate void ShowHandoverCodeSuccessPopup();

        public delegate void ShowTimerDelegate(float time);

        /// <summary>
        /// Arguments of FadeInFadeOutEvent; FadeIn, Duration and EndCallback are readonly fields,
        /// so they can only be given while the object is built.
        /// </summary>
        public class FadeInFadeOutEventArgs : EventArgs
        {
            public readonly bool FadeIn;

            public readonly float Duration;

            public readonly Action EndCallback;

            public FadeInFadeOutEventArgs(bool fadeIn, float duration, Color color, Action endCallback)
            {
            }
        }

        private static bool showDebugFPS;

        /// <summary>
        /// Written only by the OnShowThrobber setter and read only by ShowThrobber, which both
        /// invokes it and hands it back to the caller.
        /// </summary>
        private ShowThrobberDelegate showThrobber;

        private ShowClientServerStateThrobberDelegate showServerConnectionThrobber;

        private ShowTimerDelegate showTimer;

        public RemovePartyDelegate OnRemoveParty;

        public Action OnClearThrobber;

        /// <summary>
        /// Assigned by the UI. AskErrorPopup and AskConfirmationPopup both show through it. With it
        /// unassigned, neither shows anything, yet AskConfirmationPopup still marks a confirmation
        /// as pending.
        /// </summary>
        public ShowErrorPopupDelegate OnShowErrorPopup;

        public ShowErrorPopupDelegate OnShowErrorScrollablePopup;

        public ShowErrorPopupDelegate OnShowDebugPopup;

        public ShowHandoverCodeSuccessPopup OnShowHandoverCodeSuccess;

        private Dictionary<FactionComponent, List<PlayerComponent>> players;

        private FactionComponent playerFaction;

        private FactionComponent enemyFaction;

        private static bool canLockSkills;

        private bool hudReady;

        private List<Action> functionsToCallWhenHudIsReady;

        public UpdateFPSTextDelegate UpdateFPSText;

        public RemoveDebugTextDelegate RemoveDebugText;

        public RemoveSocialHUBLeaderboardNameDelegate RemoveSocialHUBLeaderboardName;

        public GetSocialHUBIconUIBitmapDelegate GetSocialHUBIconUIBitmap;

        private TacticalModeComponent tacticalModeComponent;

        private MainCharacterManagerComponent mainCharCmp;

        private float totalTime;

        private long count;

        private bool beginMeasureFPS;

        public static string recordFpsName;

        private bool checkRotation;

        private Orientation savedOrientation;

        private MultiplayerComponent _multiplayer;

        private bool isAutomodeAvailable;

        private SoundEmitter loadingMusic;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [Debug("Debug")]
        public static bool ShowDebugFPS
        {
            set
            {
            }
        }

        /// <summary>
        /// Write-only: the UI stores its throbber handler here, and an assignment replaces any
        /// handler set before.
        /// </summary>
        public ShowThrobberDelegate OnShowThrobber
        {
            set
            {
                showThrobber = value;
            }
        }

        /// <summary>
        /// Shows the throbber under that key through the UI's handler (OnShowThrobber) and answers
        /// that handler, which hides it again when called with isVisible false; null without one.
        /// </summary>
        public ShowThrobberDelegate ShowThrobber(World world, string key, string text)
        {
            // With no handler set, nothing is shown and the null returned below leaves the caller
            // nothing to hide.
            showThrobber?.Invoke(true, key, true);
            // The caller hides the throbber by invoking what it got back, for example
            // ShowThrobber(w, "load", t) followed by result?.Invoke(false, "load", true).
            return showThrobber;
        }

        /// <summary>
        /// Shows that error box through the UI's handler (OnShowErrorPopup): its localized text,
        /// with no title, and the player may close it.
        /// </summary>
        public void AskErrorPopup(BoxID boxId)
        {
            // The box id's ToString() form is the localization key. The title is null, allowClose
            // is true and no buttons are given, so the player can only dismiss the popup.
            OnShowErrorPopup?.Invoke(null, World.Localization.Get(boxId.ToString()), true, null);
        }

        /// <summary>
        /// Asks the player to confirm through the UI's error popup handler (OnShowErrorPopup): its
        /// confirm button answers true, its cancel button false.
        /// </summary>
        public void AskConfirmationPopup(string textId, string title, Action<bool> answer)
        {
            // Each button clears confirmationPending before calling answer. If answer opens
            // another confirmation, that call sets the flag true again and it stays true; clearing
            // it after answer would wipe the new popup's pending state.
            List<ButtonAction> actions = new List<ButtonAction>
            {
                new ButtonAction { TextId = "Confirm", Callback = id => { confirmationPending = false; answer(true); } },
                new ButtonAction { TextId = "Cancel", Callback = id => { confirmationPending = false; answer(false); } },
            };
            // Set before the handler runs, so a UI that calls a button back at once still leaves
            // the flag cleared, not set.
            confirmationPending = true;
            // allowClose is false because only the two buttons clear confirmationPending; a popup
            // closed any other way would leave IsModalActive true.
            OnShowErrorPopup?.Invoke(title, World.Localization.Get(textId), false, actions);
        }

        /// <summary>
        /// Set while a confirmation popup (AskConfirmationPopup) waits for the player's answer.
        /// </summary>
        private bool confirmationPending;

        /// <summary>
        /// The group play invite the invite box shows; null while the box is closed.
        /// </summary>
        private Newtonsoft.Json.Linq.JObject inviteMessageData;

        /// <summary>
        /// Set when the player answered the invite box, which closes it by hand, or the game closed it
        /// on the player's answer (its auto close is then over); cleared when a box is shown.
        /// </summary>
        private bool inviteMessageBoxManuallyClosed;

        /// <summary>
        /// The UI's handler of the group play invite box: shows that invite (null closes the box)
        /// for the seconds given before it declines by itself, and calls the action when the player
        /// closes it by hand.
        /// </summary>
        public Action<Newtonsoft.Json.Linq.JObject, float?, Action> OnShowInviteMessagebox;

        /// <summary>
        /// True while a popup holds the player: a confirmation awaiting its answer or an invite box
        /// holding an invite.
        /// </summary>
        public bool IsModalActive()
        {
            // An invite box counts from ShowInviteMessagebox with a non-null invite until its
            // close action runs, ShowInviteMessagebox(null) is called, or
            // ReleaseMobaChampionBadgedInviteLock runs; inviteMessageBoxManuallyClosed plays no
            // part here.
            return confirmationPending || inviteMessageData != null;
        }

        /// <summary>
        /// Shows the group play invite box for that invite through the UI's handler
        /// (OnShowInviteMessagebox), declining by itself after autoDeclineDelaySec seconds; the
        /// player may close it by hand. Null closes the box.
        /// </summary>
        public void ShowInviteMessagebox(Newtonsoft.Json.Linq.JObject messageData, float? autoDeclineDelaySec)
        {
            // A null invite clears the modal hold at once, before the UI is told to close the box.
            inviteMessageData = messageData;
            // For example, ShowInviteMessagebox(invite, 10f) sets the flag false and
            // ShowInviteMessagebox(null, null) sets it true.
            inviteMessageBoxManuallyClosed = messageData == null;
            // The close action is a closure over this HUD. The UI calls it when the player closes
            // the box by hand, and it resets the same two fields the call above set.
            OnShowInviteMessagebox?.Invoke(messageData, autoDeclineDelaySec, () =>
            {
                // Clearing the invite turns IsModalActive false, and setting the flag makes
                // GetInviteMessageBoxManuallyClosedFlag report the hand close.
                inviteMessageData = null;
                inviteMessageBoxManuallyClosed = true;
            });
        }

        /// <summary>
        /// Shows the invite box of a host's (captain's) group play invite, as ShowInviteMessagebox.
        /// </summary>
        public void ShowCaptainInviteMessagebox(Newtonsoft.Json.Linq.JObject messageData, float autoDeclineDelaySec)
        {
            // The float widens to float?, so a captain's invite box is always given a countdown
            // and never gets the null delay that ShowInviteMessagebox accepts.
            ShowInviteMessagebox(messageData, autoDeclineDelaySec);
        }

        /// <summary>
        /// True when the player closed the last invite box by hand.
        /// </summary>
        public bool GetInviteMessageBoxManuallyClosedFlag()
        {
            // Also true after the box was closed with a null invite. It is false from the showing
            // of an invite until that box's close action runs.
            return inviteMessageBoxManuallyClosed;
        }

        /// <summary>
        /// The running HUD's invite box lets go of the invite it holds (its countdown ran out).
        /// </summary>
        public static void ReleaseMobaChampionBadgedInviteLock()
        {
            // Static so it can be called without a HUD reference; with no HUD running it does
            // nothing. It touches neither inviteMessageBoxManuallyClosed nor
            // OnShowInviteMessagebox, so only IsModalActive changes.
            if (current != null)
                current.inviteMessageData = null;
        }

        public ShowClientServerStateThrobberDelegate OnShowServerConnectionThrobber
        {
            set
            {
            }
        }

        public event ShowTimerDelegate OnShowTimer;

        /// <summary>
        /// Raised by OnHUDReady with EventArgs.Empty.
        /// </summary>
        public event EventHandler HUDReadyEvent;

        /// <summary>
        /// Raised by UpdateSkillInfo, one event per HUD place updated.
        /// </summary>
        public event EventHandler<SkillInfoUpdateEventArgs> SkillInfoUpdateEvent;

        public event EventHandler<SkillMeterUpdateEventArgs> SkillMeterUpdateEvent;

        public event EventHandler<SkillUsedByAIEventArgs> SkillUsedByAIEvent;

        public event EventHandler<UpdateCharacterComboEventArgs> UpdateCharacterComboEvent;

        public event EventHandler<PlayerCharacterInfoUpdateEventArgs> PlayerCharacterInfoUpdateEvent;

        public event EventHandler<FadeInFadeOutEventArgs> FadeInFadeOutEvent;

        /// <summary>
        /// Raised by EndMissionCallback once the mission's end has come back from
        /// PlayerProfileComponent.EndMission.
        /// </summary>
        public event EventHandler<ResultScreenEventArgs> ShowResultScreenEvent;

        public event EventHandler<bool> SendResultScreenEvent;

        public event EventHandler<EncounterStartEventArgs> ShowEncounterStartEvent;

        public event EventHandler<ChangeAutomodeAvailabilityEventArgs> ChangeAutomodeAvailabilityEvent;

        public event EventHandler<SkipTransitionEventArgs> TransitionBeginEvent;

        public event EventHandler<SkipTransitionEventArgs> TransitionEndEvent;

        public event EventHandler<bool> AutoModeActivatedEvent;

        /// <summary>
        /// Raised by OnKeyPress for each key the input manager reports while this HUD is
        /// subscribed, between OnStart and OnStop.
        /// </summary>
        public event EventHandler<KeyPressEventArgs> KeyPressedEvent;

        public event EventHandler<Orientation> OrientationChangedEvent;

        [Scriptable]
        public event EventHandler<SocialHUBFeaturePressedEventArgs> SocialHUBFeaturePressedEvent;

        public event EventHandler<string> SocialHUBRequestMenuEvent;

        public event EventHandler<SocialHUBChestStatusEventArgs> SocialHUBChestStatusEvent;

        [Scriptable]
        public event EventHandler<SkipTransitionEventArgs> SkipTransitionEvent;

        [Scriptable]
        public event EventHandler VictoryAnimationSetupFinishedEvent;

        public event EventHandler<GuildWarLivesEventArgs> GuildWarLivesEvent;

        public event MOBATeamScoreChangedDelegate MOBATeamScoreChanged;

        public event MOBAPlayerSkillNowAuthorizedDelegate MOBAPlayerSkillNowAuthorizedEvent;

        public event EventHandler<MOBATalentRequireSelectionEventArgs> MOBATalentRequireSelectionEvent;

        [Debug("AI")]
        public static bool CanLockSkills
        {
            set
            {
            }
        }

        public event EventHandler<GameObject> CharacterChangedEvent;

        /// <summary>
        /// Showing and hiding both go through this one event. Listeners tell them apart by
        /// ErrorMessageEventArgs.Visible and match them by Id.
        /// </summary>
        public event EventHandler<ErrorMessageEventArgs> ErrorMessageEvent;

        public event EventHandler<CharacterIntroEventArgs> CharacterIntroEvent;

        public bool HUDReady
        {
            get
            {
                return hudReady;
            }
            private set
            {
            }
        }

        public event MOBAKillNotificationDelegate MOBAKillNotificationEvent;

        [Scriptable]
        public event SocialHubPushMenuDelegate SocialHubPushMenu;

        public void DispatchSocialHubPushMenu()
        {
        }

        /// <summary>
        /// The HUD that is running, set from its start to its stop.
        /// </summary>
        private static HudComponent current;

        /// <summary>
        /// The world's input manager whose key presses the HUD hands on, from its start to its stop.
        /// </summary>
        private GameInputManagerComponent inputManager;

        /// <summary>
        /// The messages the HUD is sent (Component.ReceiveMessage), each named as itself: an
        /// interface registers, a character's HUD is added or removed, its health changed, it died.
        /// </summary>
        public const string RegisterMessageID = "RegisterMessageID";
        public const string AddHudCharacter = "AddHudCharacter";
        public const string RemoveHudCharacter = "RemoveHudCharacter";
        public const string UpdateCharacterHealthMessageID = "UpdateCharacterHealthMessageID";
        public const string ReceiverDeathMessageID = "ReceiverDeathMessageID";

        /// <summary>
        /// The HUD colours of the player's side and of the others (set by the template).
        /// </summary>
        public Color AllyHudColor { get; set; }
        public Color EnemyHudColor { get; set; }

        /// <summary>
        /// The colour a character's HUD takes: the ally colour for the player's faction, else the
        /// enemy colour.
        /// </summary>
        public Color GetCharacterHudColor(CharacterComponent character)
        {
            // A null character, or one without a faction, gets EnemyHudColor. So only a character
            // whose faction reports IsPlayerFaction is drawn in the ally colour.
            return character != null && character.Faction != null && character.Faction.IsPlayerFaction ? AllyHudColor : EnemyHudColor;
        }

        /// <summary>
        /// The running HUD, or null when no HUD has started.
        /// </summary>
        public static HudComponent Get()
        {
            // Also null again after the running HUD's OnStop. A HUD that was created but not yet
            // started is not returned.
            return current;
        }

        /// <summary>
        /// Adds a new HUD to the object and returns it.
        /// </summary>
        public static HudComponent Create(GameObject owner)
        {
            // current is set only in OnStart, so Get() returns this HUD only once the engine has
            // started it.
            HudComponent hud = new HudComponent();
            owner.AddComponent(hud);
            // The returned HUD has no UI handlers yet; calls made through it before the UI assigns
            // them show nothing.
            return hud;
        }

        public override void OnStart()
        {
            // The most recently started HUD wins; an earlier one stays running but is no longer
            // what Get() returns.
            current = this;
            // The keys the world's input manager hears reach the HUD's listeners.
            inputManager = World.Root.GetComponent<GameInputManagerComponent>(true);
            // Paired with the unsubscribe in OnStop. Without it, the input manager would keep
            // calling OnKeyPress on a stopped HUD. If no input manager is found, no keys reach
            // KeyPressedEvent.
            inputManager?.KeyPressedEvent += OnKeyPress;
        }

        public override void OnPostStart()
        {
        }

        private void HudComponent_TutorialBeginEvent(object sender, TutorialEventArgs e)
        {
        }

        public override void OnStop()
        {
            // Only the HUD that is current clears it. An older HUD stopping after a newer one
            // started leaves the newer one reachable through Get().
            if (current == this)
                current = null;
            // Uses the manager stored in OnStart rather than a fresh lookup, so the handler is
            // removed from the same object it was added to.
            inputManager?.KeyPressedEvent -= OnKeyPress;
        }

        public override void OnUpdate()
        {
        }

        public void OnKeyPress(Key key)
        {
            // Each key press gets a new KeyPressEventArgs, with this HUD as the sender.
            KeyPressedEvent?.Invoke(this, new KeyPressEventArgs(key));
        }

        private void CharacterChangedHandler(object sender, MainCharacterChangedEventArgs e)
        {
        }

        public void StartMeasureFPS()
        {
        }

        [Scriptable]
        public void FadeIn(Color color, float duration, MethodBlock.EventOut done)
        {
        }

        [Scriptable]
        public void FadeOut(Color color, float duration, MethodBlock.EventOut done)
        {
        }

        /// <summary>
        /// Tells the UI the skill now in that HUD place.
        /// </summary>
        internal void UpdateSkillInfo(SkillComponent.SkillHudPositionId hudPosition, SkillComponent skill, bool characterSwitch)
        {
            // characterSwitch travels to listeners as SkillInfoUpdateEventArgs.CharacterSwitch,
            // next to the HUD place and the skill.
            SkillInfoUpdateEvent?.Invoke(this, new SkillInfoUpdateEventArgs(hudPosition, skill, characterSwitch));
        }

        internal void UpdateSkillMeter(SkillComponent.SkillHudPositionId hudPosition, MeterComponent meter, int numberOfFillsToDisplayHUDVFX)
        {
        }

        internal void OnSkillUsedByAI(SkillComponent skill)
        {
        }

        internal void UpdateCharacterCombo(int comboValue, bool visible, float timerRatio, float damageBonus)
        {
        }

        internal void UpdatePlayerCharacterInfo(GameObject playerCharacter, int? guildWarDeathCount = default(int?))
        {
        }

        public void ToggleAutomode()
        {
        }

        public void EndMissionCallback(MissionResult result)
        {
            // The UI shows the victory screen for a succeeded mission, the defeat screen otherwise,
            // once the game server has answered the mission's end and its rewards are the player's.
            ResultScreenEventArgs args = new ResultScreenEventArgs();
            // MissionStatus keeps the exact status code beside the two-valued GameResult.
            args.MissionStatus = result.StatusCode;
            // Only Status.Success maps to Victory, and every other status maps to Defeat; for
            // example a result with StatusCode Success yields GameResult Victory.
            args.GameResult = result.StatusCode == MissionResult.Status.Success ? ResultScreenEventArgs.Result.Victory : ResultScreenEventArgs.Result.Defeat;
            // The animation flag is taken from the result that came back, not from the
            // playAnimation argument ShowResultScreen was given.
            args.PlayAnimation = result.PlayAnimation;
            args.MissionResult = result;
            // With no subscriber, the result is dropped here and no screen is shown.
            ShowResultScreenEvent?.Invoke(this, args);
        }

        public void SendMissionTimerTracking()
        {
        }

        /// <summary>
        /// EndMissionCallback is passed as the reply handler, so the result screen is raised from
        /// that callback rather than from this method. PlayerProfileComponent.Instance must be set,
        /// or this call throws.
        /// </summary>
        public void ShowResultScreen(MissionResult.Status status, bool playAnimation = true, bool isAutoReplay = false)
        {
            // The mission played ends on the game server; its answer comes back to EndMissionCallback.
            PlayerProfileComponent.Instance.EndMission(status, playAnimation, EndMissionCallback, false, isAutoReplay);
        }

        [Scriptable]
        public bool IsAutomodeAvailable
        {
            set
            {
            }
        }

        [Scriptable]
        public void ShowEncounterStartText(string stringToDisplay)
        {
        }

        [Scriptable]
        public void ShowChampionSelectMenu(string levelToLoad, Difficulty difficulty, string levelID, GameMode gameMode)
        {
        }

        [Scriptable]
        public void OnBeginTransition(string transitionId, bool allowSkip = true, bool canAutoSkip = false)
        {
        }

        public void OnSkipTransition(string transitionId)
        {
        }

        [Scriptable]
        public void OnEndTransition(string transitionId)
        {
        }

        [Scriptable]
        public void ShowTimer(float time)
        {
        }

        /// <summary>
        /// Tells the UI to show that error message (ErrorMessageEvent), under its id.
        /// </summary>
        [Scriptable]
        public void ShowErrorMessage(string errorMessage, string id = null, string type = null)
        {
            // The argument order is id, type, message, visible, which differs from this method's
            // own parameter order; visible true marks it as a show.
            ErrorMessageEvent?.Invoke(this, new ErrorMessageEventArgs(id, type, errorMessage, true));
        }

        /// <summary>
        /// Tells the UI to hide the error message of that id (ErrorMessageEvent).
        /// </summary>
        [Scriptable]
        public void HideErrorMessage(string id)
        {
            // A hide carries only the id and Visible false, with type and message null.
            ErrorMessageEvent?.Invoke(this, new ErrorMessageEventArgs(id, null, null, false));
        }

        [Scriptable]
        public void ShowCharacterIntro(string characterName, string transitionID, bool canBeSkipped = true)
        {
        }

        [Scriptable]
        public void WaitForHUD(MethodBlock.EventOut hudReady)
        {
        }

        public void PlayerGiveUp()
        {
        }

        public void OnPressSocialHUBFeature(string featureName)
        {
        }

        public void OnSocialHUBRequestMenuEvent(string menuID)
        {
        }

        internal void SocialHUBChestStatus(SocialHUBChestStatusEventArgs statusArgs)
        {
        }

        internal void GuildWarLivesChanged(bool playerFaction, int numberOfLives)
        {
        }

        [Scriptable]
        public void FinishVictoryAnimationSetup()
        {
        }

        private void ReadyToReceiveDebugTexts()
        {
        }

        /// <summary>
        /// The HUD listens: those that send it the player character's info are told so.
        /// </summary>
        public void OnHUDReady()
        {
            // Raised on each call with EventArgs.Empty. A listener that subscribes after the call
            // is not told by it.
            HUDReadyEvent?.Invoke(this, EventArgs.Empty);
        }

        private void HUDCall(Action action)
        {
        }

        public void PlayLoadingMusic(string label)
        {
        }

        public void StopLoadingMusic()
        {
        }

        public void PauseLoadingMusic()
        {
        }

        public void ResumeLoadingMusic()
        {
        }

        private void OnPlayerCreated(IRoutedEventNode sender, PlayerEventArgs e)
        {
        }

        private void AddMOBAPlayer(PlayerComponent player)
        {
        }

        private void PlayerFactionChanged(PlayerComponent player, FactionComponent oldFaction, FactionComponent newFaction)
        {
        }

        private void PlayerPropertyChanged(Component sender, string propertyName)
        {
        }

        private void PlayerSkillNowAuthorizedEvent(object sender, SkillComponent.SkillHudPositionId e)
        {
        }

        /// <summary>
        /// Raised when the MOBA action buttons are to be refreshed (the UI listens).
        /// </summary>
        public static event Action MOBAActionButtonsRefreshRequested;

        /// <summary>
        /// The event is static, so its subscribers hear it whichever HUD instance calls this
        /// method. It carries no sender and no arguments.
        /// </summary>
        public void RefreshMOBAActionButtons()
        {
            MOBAActionButtonsRefreshRequested?.Invoke();
        }

        public void RefreshMOBAScore()
        {
        }

        private void OnMOBATeamScoreChanged()
        {
        }

        internal void MOBAKillNotification(CharacterComponent killerCharacter, CharacterComponent deadCharacter)
        {
        }

        public HudComponent()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        static HudComponent()
        {
        }

        public delegate bool UpdateFPSTextDelegate(string fps);

        public delegate void RemoveDebugTextDelegate(string id);

        public delegate void MOBAKillNotificationDelegate(CharacterComponent killerCharacter, CharacterComponent deadCharacter);

        public class HideErrorMessageEventArgs : EventArgs
        {
            private string errorId;

            public HideErrorMessageEventArgs(string id)
            {
            }

            public string id
            {
                set
                {
                }
            }
        }

        public class ChangeAutomodeAvailabilityEventArgs : EventArgs
        {
            private bool isAvailable;

            public bool IsAvailable
            {
                set
                {
                }
            }

            public ChangeAutomodeAvailabilityEventArgs()
            {
            }
        }

        public class ChampionSelectionEventArgs : EventArgs
        {
            private string levelToLoad;

            private Difficulty difficulty;

            private string levelID;

            private GameMode gameMode;

            public string LevelToLoad
            {
                set
                {
                }
            }

            public Difficulty Difficulty
            {
                set
                {
                }
            }

            public string LevelID
            {
                set
                {
                }
            }

            public GameMode GameMode
            {
                set
                {
                }
            }

            public ChampionSelectionEventArgs()
            {
            }
        }

        /// <summary>
        /// Its fields are readonly and set once in the constructor, so no listener can reassign
        /// what later listeners of SkillInfoUpdateEvent receive.
        /// </summary>
        public class SkillInfoUpdateEventArgs : EventArgs
        {
            public readonly SkillComponent.SkillHudPositionId HudPosition;

            public readonly SkillComponent SkillToUpdate;

            public readonly bool CharacterSwitch;

            public SkillInfoUpdateEventArgs(SkillComponent.SkillHudPositionId hudPosition, SkillComponent skill, bool characterSwitch)
            {
                HudPosition = hudPosition;
                SkillToUpdate = skill;
                CharacterSwitch = characterSwitch;
            }
        }

        public class SkillMeterUpdateEventArgs : EventArgs
        {
            public readonly SkillComponent.SkillHudPositionId HudPosition;

            public readonly MeterComponent MeterToUpdate;

            public readonly int NumberOfFillsToDisplayHUDVFX;

            public SkillMeterUpdateEventArgs(SkillComponent.SkillHudPositionId hudPosition, MeterComponent meter, int numberOfFillsToDisplayHUDVFX)
            {
            }
        }

        public class SkillUsedByAIEventArgs : EventArgs
        {
            public readonly SkillComponent.SkillHudPositionId HudPosition;

            public SkillUsedByAIEventArgs(SkillComponent.SkillHudPositionId hudPosition)
            {
            }
        }

        public class UpdateCharacterComboEventArgs : EventArgs
        {
            public readonly int ComboValue;

            public readonly bool Visible;

            public readonly float TimerRatio;

            public readonly float DamageBonus;

            public UpdateCharacterComboEventArgs(int comboValue, bool visible, float timerRatio, float damageBonus)
            {
            }
        }

        public class PlayerCharacterInfoUpdateEventArgs : EventArgs
        {
            public readonly CharacterComponent Character;

            /// <summary>
            /// Null when the caller gives no count, as the default of UpdatePlayerCharacterInfo's
            /// guildWarDeathCount does.
            /// </summary>
            public int? GuildWarDeathCount;

            public PlayerCharacterInfoUpdateEventArgs(CharacterComponent character, int? guildWarDeathCount)
            {
            }
        }

        /// <summary>
        /// Built by EndMissionCallback. Among the members here, only MissionStatus, GameResult,
        /// PlayAnimation and MissionResult have getters listeners can read.
        /// </summary>
        public class ResultScreenEventArgs : EventArgs
        {
            /// <summary>
            /// EndMissionCallback picks Victory only for MissionResult.Status.Success and Defeat
            /// for every other status.
            /// </summary>
            public enum Result
            {
                Defeat = 0,
                Victory = 1
            }

            private MissionResult.Status missionStatus;

            private Result gameResult;

            private bool playAnimation;

            private bool isTimeout;

            private bool isEventOver;

            private int completedRounds;

            private List<bool> guildWarRoundResults;

            private Dictionary<int, int> guildWarPlayerDeathCount;

            private List<List<int>> guildWarEnemyDeathCount;

            public MissionResult.Status MissionStatus
            {
                get
                {
                    return missionStatus;
                }
                set
                {
                    missionStatus = value;
                }
            }

            public Result GameResult
            {
                get
                {
                    return gameResult;
                }
                set
                {
                    gameResult = value;
                }
            }

            public bool PlayAnimation
            {
                get
                {
                    return playAnimation;
                }
                set
                {
                    playAnimation = value;
                }
            }

            /// <summary>
            /// The mission's result as the game server ended it (its rewards), which the result
            /// screen shows.
            /// </summary>
            public MissionResult MissionResult { get; set; }

            public bool IsTimeout
            {
                set
                {
                }
            }

            public bool IsEventOver
            {
                set
                {
                }
            }

            public int CompletedRounds
            {
                set
                {
                }
            }

            public List<bool> GuildWarRoundResults
            {
                set
                {
                }
            }

            public Dictionary<int, int> GuildWarPlayerDeathCount
            {
                set
                {
                }
            }

            public List<List<int>> GuildWarEnemyDeathCount
            {
                set
                {
                }
            }

            public ResultScreenEventArgs()
            {
            }
        }

        public class EncounterStartEventArgs : EventArgs
        {
            private string stringToDisplay;

            private string sound;

            public string StringToDisplay
            {
                set
                {
                }
            }

            public string Sound
            {
                set
                {
                }
            }

            public EncounterStartEventArgs()
            {
            }
        }

        public class ErrorMessageEventArgs : EventArgs
        {
            private string id;

            private string type;

            private string message;

            private bool visible;

            /// <summary>
            /// Stores all four values as given. ShowErrorMessage passes visible true with its
            /// message, and HideErrorMessage passes visible false with null type and message.
            /// </summary>
            public ErrorMessageEventArgs(string id, string type, string message, bool visible)
            {
                this.id = id;
                this.type = type;
                this.message = message;
                this.visible = visible;
            }

            /// <summary>
            /// The key that pairs a hide with the show it undoes; it may be null when
            /// ShowErrorMessage was called without an id.
            /// </summary>
            public string Id
            {
                get
                {
                    return id;
                }
                set
                {
                }
            }

            public string Type
            {
                set
                {
                }
            }

            public string Message
            {
                get
                {
                    return message;
                }
                set
                {
                }
            }

            /// <summary>
            /// True for a message to show and false for one to hide; this flag alone tells a show
            /// from a hide.
            /// </summary>
            public bool Visible
            {
                get
                {
                    return visible;
                }
                set
                {
                }
            }
        }

        public class CharacterIntroEventArgs : EventArgs
        {
            private string characterName;

            private string transitionID;

            private bool canBeSkipped;

            public string CharacterName
            {
                set
                {
                }
            }

            public string TransitionID
            {
                set
                {
                }
            }

            public bool CanBeSkipped
            {
                set
                {
                }
            }

            public CharacterIntroEventArgs()
            {
            }
        }

        public class SocialHUBFeaturePressedEventArgs : EventArgs
        {
            private string featureName;

            public string FeatureName
            {
                set
                {
                }
            }

            public SocialHUBFeaturePressedEventArgs(string featureName)
            {
            }
        }

        public class SocialHUBChestStatusEventArgs : EventArgs
        {
            public enum ChestStatus
            {
                Ready = 0,
                Collect = 1,
                Waiting = 2
            }

            private object id;

            private ChestStatus status;

            private string currencyID;

            private int amount;

            public object ID
            {
                set
                {
                }
            }

            public Vector2 ScreenPosition
            {
                set
                {
                }
            }

            public ChestStatus Status
            {
                set
                {
                }
            }

            public string CurrencyID
            {
                set
                {
                }
            }

            public int Amount
            {
                set
                {
                }
            }

            public Time RemainingTime
            {
                set
                {
                }
            }

            public SocialHUBChestStatusEventArgs()
            {
            }
        }

        /// <summary>
        /// Used by TransitionBeginEvent, TransitionEndEvent and SkipTransitionEvent. Both
        /// properties have private setters, so listeners can read them but not change them.
        /// </summary>
        public class SkipTransitionEventArgs : EventArgs
        {
            private string transitionID;

            private bool canBeSkipped;

            public string TransitionID
            {
                get
                {
                    return transitionID;
                }
                private set
                {
                }
            }

            public bool CanBeSkipped
            {
                get
                {
                    return canBeSkipped;
                }
                private set
                {
                }
            }

            public SkipTransitionEventArgs(string transitionId, bool allowSkip = true)
            {
            }
        }

        /// <summary>
        /// The key is a readonly field set from OnKeyPress's argument, one new instance per press.
        /// </summary>
        public class KeyPressEventArgs : EventArgs
        {
            public readonly Key key;

            public KeyPressEventArgs(Key key)
            {
                this.key = key;
            }
        }

        public class GuildWarLivesEventArgs : EventArgs
        {
            public readonly bool PlayerFaction;

            public int NumberOfLives;

            public GuildWarLivesEventArgs(bool playerFaction, int numberOfLives)
            {
            }
        }

        public class MOBATalentRequireSelectionEventArgs : EventArgs
        {
            public readonly MOBATalent[] TalentsToChooseFrom;

            public readonly Action<MOBATalent> ChoiceMethod;

            public MOBATalentRequireSelectionEventArgs(MOBATalent[] talentsToChooseFrom, Action<MOBATalent> choiceMethod)
            {
            }
        }

        /// <summary>
        /// The player side's score comes first and the enemy side's second.
        /// </summary>
        public delegate void MOBATeamScoreChangedDelegate(int playerScore, int enemyScore);

        public delegate void MOBAPlayerSkillNowAuthorizedDelegate(SkillComponent.SkillHudPositionId hudPosition);

        public delegate void RemoveSocialHUBLeaderboardNameDelegate(object id);

        /// <summary>
        /// Both bitmaps are out parameters, so any handler must assign diffuse and alpha before it
        /// returns, as C# requires of out arguments.
        /// </summary>
        public delegate void GetSocialHUBIconUIBitmapDelegate(string iconPath, string text, out BitmapData diffuse, out BitmapData alpha);

        /// <summary>
        /// Uses the standard sender-and-EventArgs shape, so handlers written for an EventHandler
        /// match it.
        /// </summary>
        public delegate void SocialHubPushMenuDelegate(object sender, EventArgs args);
    }
}
