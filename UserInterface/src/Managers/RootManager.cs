using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using UserInterface.Bridges;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus;
using Event = Ixtarex.Engine.UI.Flash.Events.Event;
using UserInterface.Utilities;
using static Game.HudComponent;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Managers
{
    public partial class RootManager : MovieClip , IFastAccess
    {
        /// <summary>
        /// Single shared instance, assigned only from inside this class. It is null until the root
        /// exists, so the static debug setters below check it before use.
        /// </summary>
        public static RootManager Instance { get; private set; }

        /// <summary>
        /// Each debug switch is a write-only static property tagged for the "Menu" debug category.
        /// Setting the value is what triggers the action.
        /// </summary>
        [Debug("Menu")]
        public static bool ShowHUDInterface
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The pointcut state follows the HUD switch on both branches. It runs before any
                // component is shown or hidden, and it is skipped when no root instance exists.
                Instance?.SetPointcutsState(value);

                // Showing and hiding mirror each other on the main HUD.
                if (value)
                {
                    Instance?.MainHudManager.Show();
                }
                else
                {
                    Instance?.MainHudManager.Hide();
                }
            }
        }

        [Debug("Menu")]
        public static bool ShowBossHealthBar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Instance == null)
                    return;
            }
        }

        [Debug("Menu")]
        public static bool ProducerCaptureDisplay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Instance == null)
                    return;
            }
        }

        [Debug("Menu")]
        public static bool VideoCaptureDisplay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Instance == null)
                    return;
            }
        }

        [Debug("Menu")]
        public static bool ShowIphonexLoss
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// The two stacks and the bounds sprite can be replaced only by this class or a subclass.
        /// Other code reads them.
        /// </summary>
        public MenuStack PopUpStack { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public MenuStack MenuStack { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// The menu on top of the menu stack; null when there is none.
        /// </summary>
        public UserInterface.Components.MenuBase CurrentMenu { get { return MenuStack?.Top as UserInterface.Components.MenuBase; } }

        /// <summary>
        /// The menu of that name on the menu or pop-up stack; null when none is so named.
        /// </summary>
        public UserInterface.Components.MenuBase GetMenu(string name)
        {
            foreach (MenuStack stack in new[] { MenuStack, PopUpStack })
                if (stack != null)
                    foreach (Menu menu in stack.Menus)
                        if (menu.Name == name)
                            return menu as UserInterface.Components.MenuBase;
            return null;
        }

        private VFXManager vfxPool;

        /// <summary>
        /// The effects the menus show, handed out and taken back by file (made on the running world
        /// when first asked for).
        /// </summary>
        public VFXManager VFXPool
        {
            get
            {
                if (vfxPool == null)
                    vfxPool = new VFXManager(GameApplication.Instance.World);
                return vfxPool;
            }
        }

        /// <summary>
        /// Asks the player to confirm, with the text of that alert type; the answer goes to the callback.
        /// </summary>
        public void ShowConfirmationAlert(GenericAlertType type, PopUpAnswerHandler callback)
        {
            GenericAlert.Instance.Alert(new PopUpArgs { MessageStrID = type.ToString(), ShowConfirmButton = true, ShowCancelButton = true, Callback = callback });
        }

        /// <summary>
        /// Closes the menus open at the screen's side, over the current screen: the pop-ups.
        /// </summary>
        public void CloseAllRightPanelMenus()
        {
            PopUpStack.PopAllAbove(null);
        }
        public Sprite MasterBounds { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public EnvironmentTypes Environment { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public GameMode ActiveGameMode { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public GameDatabase GameDataBase { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Lookup tables keyed by concrete type, so each control or bridge type maps to at most one
        /// entry.
        /// </summary>
        public Dictionary<Type, Control> ControlsByType { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public Dictionary<Type, Bridge> BridgesByType { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public Random Random { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public GlobalEventDispatcher GlobalEventDispatcher { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public VFXManager VfxManager { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public Type RootClass { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public CancellationTokenSource RootCancellationTokenSource { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Other code can set this but cannot read it back. Only this class reads the value.
        /// </summary>
        public string RootMusic { [MethodImpl(MethodImplOptions.NoInlining)] set; private get; }

        public PlayerProfileComponent Profile { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Public setter: any caller can flip this flag, so it does not by itself prove
        /// initialization has finished.
        /// </summary>
        public bool HasBeenInitialized { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool IsWiderThanMaster { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public delegate void RootEventHandler();

        /// <summary>
        /// Raised with no arguments. Handlers read whatever state they need from the root.
        /// </summary>
        public event RootEventHandler RootInitialized;

        /// <summary>
        /// Raised with the root and its menu stack once a root has made its stacks, bridges and
        /// menus, before its first push: the game's parts that follow the menus join them here.
        /// </summary>
        public static event Action<RootManager, object> MenuStackInit;

        /// <summary>
        /// The main HUD of the root that shows one, shown and hidden by ShowHUDInterface.
        /// </summary>
        public Control MainHudManager { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The chat the menus show over them, minimized or whole, when the root has one.
        /// </summary>
        public Control MinimizedChat { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public Menu Chat { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Whether the menus show their cheat buttons; off unless set.
        /// </summary>
        public bool ShowCheat { [MethodImpl(MethodImplOptions.NoInlining)] set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The help pages of the journal's quest menus (MenuBase.helpPageId).
        /// </summary>
        public const string Help_JournalQuestsDaily = "JournalQuestsDaily";
        public const string Help_JournalQuestsAchievements = "JournalQuestsAchievements";

        /// <summary>
        /// The client settings of the configuration (delays the menus wait...).
        /// </summary>
        public ConfigurationGroup Config { get { return Configuration.GetConfigurationGroup(ConfigurationType.CLIENT_CONFIG); } }

        private Dictionary<DelayedDelegate, Ixtarex.Engine.UI.Animation.Tween> _callbacks = new Dictionary<DelayedDelegate, Ixtarex.Engine.UI.Animation.Tween>();

        /// <summary>
        /// Calls the callback once the delay (milliseconds) has passed, unless RemoveCallback comes first.
        /// </summary>
        public void AddCallback(DelayedDelegate callback, int delay)
        {
            RemoveCallback(callback);
            _callbacks[callback] = DelayedCall(delay / 1000f, param => { _callbacks.Remove(callback); callback(param); });
        }

        public void RemoveCallback(DelayedDelegate callback)
        {
            Ixtarex.Engine.UI.Animation.Tween tween;
            if (_callbacks.TryGetValue(callback, out tween))
            {
                _callbacks.Remove(callback);
                tween.Kill();
            }
        }

        /// <summary>
        /// Saves the player's profile.
        /// </summary>
        public void WriteSaveData()
        {
            Profile.SaveLocalProfile();
        }

        /// <summary>
        /// Raised when the back key is pressed, for the menu on top to answer.
        /// </summary>
        public event EventHandler BackKeyPress;

        /// <summary>
        /// The root builds itself once it is on the stage.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RootManager() : base()
        {
            AddedToStage += WaitForStage;
        }

        #region Debug
        /// <summary>
        /// Write-only debug pair. A number set here is formatted with StringFormat.NumberFormat and
        /// passed to the next property, which only writes the text to debug output and stores
        /// nothing.
        /// </summary>
        public double DebugNumberToFormat {[MethodImpl(MethodImplOptions.NoInlining)] set => DebugNumberFormatted = StringFormat.NumberFormat(value); }
        public string DebugNumberFormatted {[MethodImpl(MethodImplOptions.NoInlining)] set => Debug.WriteLine(value); }
        #endregion

        /// <summary>
        /// Both parameters default to null, so this can be called directly as well as attached as
        /// an event handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WaitForStage(object sender = null, EventArgs e = null)
        {
            AddedToStage -= WaitForStage;
            RemovedFromStage += RemovedFromStageHandler;
            GameApplication.Instance.World.PlayModeChanged += WorldPlayModeChangedHandler;
            GameApplication.Instance.World.Root.GetComponent<HudComponent>(true)?.KeyPressedEvent += KeyPressedEventHandler;

            CreateLayers();
            CreateSystemInstances();
            CreateBridges();
            CreateControls();
            RegisterMenus();
            MenuStackInit?.Invoke(this, MenuStack);
            InitiateFlow();
            // A root made on a level the world loaded shows the loading screen over its first
            // screen; the screen fades out, the level being in.
            if (StandsOnLoadedLevel())
            {
                // Such a level comes after the boot, which loads it once the profile is in.
                CatchUpProfileLoaded();
                MenuStack.Push(typeof(UserInterface.Loading.LoadingScreen), GameApplication.Instance.World.CurrentLevelPath);
            }

            HasBeenInitialized = true;
            RootInitialized?.Invoke();
        }

        /// <summary>
        /// Whether the movie this root stands in belongs to the level the world loaded (a child
        /// of the world's root other than its level components).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool StandsOnLoadedLevel()
        {
            World world = GameApplication.Instance.World;
            GameObject level = Stage?.Component?.GameObject;
            while (level?.Parent != null && level.Parent != world.Root)
                level = level.Parent;
            return level?.Parent == world.Root && level != world.LevelComponents;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            RemovedFromStage -= RemovedFromStageHandler;
            Destroy();
        }

        /// <summary>
        /// Whether the meta flow's hub was asked for over its first loading screen, once a flow.
        /// </summary>
        private bool hubAsked;

        /// <summary>
        /// The profile is heard in (all its data, as its catching up reads) on the thread that loaded
        /// it: the root answers on the game's thread, once its own start (its first screen, its
        /// catching up) is done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileHeard()
        {
            GameApplication.Instance.Context.Post(() => ProfileLoaded(Profile, new ProfileComponent.ProfileEventArgs(Profile)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileLoaded(object sender, EventArgs e)
        {
            // The meta flow waits on its first loading screen for the player's profile; once it
            // is in, the hub shows over the loading screen, once.
            if (this is RootMeta && !hubAsked)
            {
                hubAsked = true;
                MenuStack.PopAllAbove(typeof(UserInterface.Loading.FirstLoading));
                MenuStack.Push(typeof(UserInterface.Menus.Main.Main));
            }
        }

        /// <summary>
        /// A profile already loaded is not heard loading again, so its handler runs at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CatchUpProfileLoaded()
        {
            if (Profile != null && Profile.AllDataLoaded)
                ProfileLoaded(Profile, new ProfileComponent.ProfileEventArgs(Profile));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProfileUnloaded(object sender, EventArgs e)
        {
            // Without a profile the meta flow goes back to its first loading screen.
            hubAsked = false;
            if (this is RootMeta)
                MenuStack.PopAllAbove(typeof(UserInterface.Loading.FirstLoading));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WorldPlayModeChangedHandler(object sender, PlayModeChangedEventArgs e)
        {
            // The root's flow follows the world's play: when the world stops, its menus and
            // pop-ups leave; when it plays again, the flow starts over (the profile still loaded,
            // past its wait for the profile).
            if (e.PlayMode == PlayMode.Stop)
            {
                hubAsked = false;
                MenuStack.PopAllAbove(null);
                PopUpStack.PopAllAbove(null);
            }
            else if (e.PlayMode == PlayMode.Play && e.PreviousPlayMode == PlayMode.Stop)
            {
                InitiateFlow();
                CatchUpProfileLoaded();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void PreloadIrisAssets()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Destroy()
        {
            GameApplication.Instance?.World?.PlayModeChanged -= WorldPlayModeChangedHandler;
            GameApplication.Instance?.World?.Root.GetComponent<HudComponent>(true)?.KeyPressedEvent -= KeyPressedEventHandler;
            Profile?.OnDataLoaded -= ProfileHeard;
            Profile?.GameObject.RemoveHandler(ProfileComponent.ProfileUnloaded, ProfileUnloaded);
            MenuStack?.Destroy();
            PopUpStack?.Destroy();
            foreach (Bridge bridge in BridgesByType.Values)
                bridge.Destroy();
            RootCancellationTokenSource?.Cancel();
            UserInterface.Components.ButtonBase.DestroySpamTimer();

            if (Instance == this)
                Instance = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DebugChangedHandler(EventDispatcher sender, Event e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AppFocusGainedHandler()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnFocusRegained(ITween tween, object param)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnStageResize(object sender, EventArgs e)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateLayoutByRequest()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void UpdateLayout()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshFillerDisplay()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowFiller()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void CreateLayers()
        {
            MasterBounds = new Sprite();
            AddChild(MasterBounds);

            // Pop-ups show over the menus, so their layer is added last.
            Sprite menus = new Sprite();
            AddChild(menus);
            MenuStack = new MenuStack(menus);

            Sprite popUps = new Sprite();
            AddChild(popUps);
            PopUpStack = new MenuStack(popUps);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateSystemInstances()
        {
            Instance = this;
            RootClass = GetType();
            Random = new Random();
            RootCancellationTokenSource = new CancellationTokenSource();
            GlobalEventDispatcher = new GlobalEventDispatcher();
            ControlsByType = new Dictionary<Type, Control>();
            BridgesByType = new Dictionary<Type, Bridge>();
            Profile = PlayerProfileComponent.Instance;
            Profile?.OnDataLoaded += ProfileHeard;
            Profile?.GameObject.AddHandler(ProfileComponent.ProfileUnloaded, ProfileUnloaded);
            GameDataBase = GameDatabase.Instance;
            UserInterface.Components.ButtonBase.CreateSpamTimer();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void CreateBridges()
        {

        }

        /// <summary>
        /// The multiplayer bridge, made while the game's client and matchmaking run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void CreateMultiplayerBridge()
        {
            if (Game.GameClientComponent.Get() != null && Game.GameMatchmakingComponent.Instance != null)
            {
                Bridges.Multiplayer.MultiplayerBridge multiplayerBridge = new Bridges.Multiplayer.MultiplayerBridge();
                BridgesByType[typeof(Bridges.Multiplayer.MultiplayerBridge)] = multiplayerBridge;
                multiplayerBridge.Init();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void CreateControls()
        {
            // The top bar with the wallet shows over the menus, for the menus to show and hide.
            Control freemiumBar = (Control)Library.CreateInstance(typeof(UserInterface.Controls.FreemiumBar.FreemiumBar).FullName, null);
            AddChild(freemiumBar);
            ControlsByType[typeof(UserInterface.Controls.FreemiumBar.FreemiumBar)] = freemiumBar;

            // The system throbber shows over them while the game's requests run (the HUD's throbber).
            Control throbber = (Control)Library.CreateInstance(typeof(UserInterface.Controls.Throbber.SystemThrobber).FullName, null);
            AddChild(throbber);
            throbber.Visible = false;
            ControlsByType[typeof(UserInterface.Controls.Throbber.SystemThrobber)] = throbber;
            HudComponent.Get().OnShowThrobber = OnShowThrobber;
            GlobalEventDispatcher.OnThrobberShow += ThrobberShowHandler;
            GlobalEventDispatcher.OnThrobberHide += ThrobberHideHandler;
            HudComponent.Get().OnShowErrorPopup = OnShowErrorPopUp;

            // The notification banner shows the game's notifications over the menus, one at a time.
            Control notifications = (Control)Library.CreateInstance(typeof(UserInterface.Controls.NotificationManager.NotificationManager).FullName, null);
            AddChild(notifications);
            ControlsByType[typeof(UserInterface.Controls.NotificationManager.NotificationManager)] = notifications;

            // The minimized chat shows the last message over the menus.
            MinimizedChat = (Control)Library.CreateInstance(typeof(UserInterface.Controls.FreemiumBar.MinimizedChat).FullName, null);
            AddChild(MinimizedChat);

            // The alerts show over the menus and the pop-ups, hidden until one is dispatched.
            GenericAlert alert = (GenericAlert)Library.CreateInstance(typeof(GenericAlert).FullName, null);
            alert.IsMainInstance = true;
            AddChild(alert);
            alert.Visible = false;
            ControlsByType[typeof(GenericAlert)] = alert;
            GlobalEventDispatcher.OnGenericAlertShow += GenericAlertShowHandler;
            GlobalEventDispatcher.OnGenericAlertHide += GenericAlertHideHandler;
        }

        /// <summary>
        /// An alert dispatched through the GlobalEventDispatcher shows on the root's generic alert,
        /// after those already waiting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GenericAlertShowHandler(EventDispatcher sender, PopUpArgs args)
        {
            ((GenericAlert)ControlsByType[typeof(GenericAlert)]).Alert(args);
        }

        /// <summary>
        /// The hide of an alert closes it when it is the one shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GenericAlertHideHandler(EventDispatcher sender, PopUpArgs args)
        {
            GenericAlert alert = (GenericAlert)ControlsByType[typeof(GenericAlert)];
            if (alert.CurrentGenericAlert == args)
                alert.Hide();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void RegisterMenus()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void InitiateFlow()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMobaMatchedHandler(GameMode mode)
        {

        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void InitializeBitmapCache()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowDebugPopUp(string title, string message, bool allowClose, List<ButtonAction> actions, string icon, bool dismissAfter)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowErrorPopUp(string title, string message, bool allowClose, List<ButtonAction> actions, string icon, bool dismissAfter)
        {
            // The game's error shows on the root's generic alert, as the bridges' alerts do; an error
            // without a title shows none (the alert's own default title is empty).
            GlobalEventDispatcher.DispatchOnGenericAlertShow(new PopUpArgs { TitleStrID = title ?? string.Empty, MessageStrID = message,
                ShowCloseButton = allowClose, IconPath = icon, DismissAfter = dismissAfter });

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowErrorScrollablePopUp(string title, string message, bool allowClose, List<ButtonAction> actions, string icon, bool dismissAfter)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowErrorPopUpCallback(object sender, PopUpAnswer args)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowThrobber(bool isVisible, string key, bool alwaysVisible = true)
        {
            UserInterface.Controls.Throbber.SystemThrobber throbber = (UserInterface.Controls.Throbber.SystemThrobber)ControlsByType[typeof(UserInterface.Controls.Throbber.SystemThrobber)];
            if (isVisible)
                throbber.TransactionBegin(key, alwaysVisible);
            else
                throbber.TransactionEnd(key);
        }

        /// <summary>
        /// A loading lock dispatched through the GlobalEventDispatcher shows the system throbber
        /// under its system key until the lock's hide.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ThrobberShowHandler(EventDispatcher sender, Event e)
        {
            OnShowThrobber(true, UserInterface.Controls.Throbber.Throbber.KEY_SYSTEM);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ThrobberHideHandler(EventDispatcher sender, Event e)
        {
            OnShowThrobber(false, UserInterface.Controls.Throbber.Throbber.KEY_SYSTEM);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClearThrobber()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowServerConnectionThrobber(bool isVisible, GameClientComponent.ClientConnectedState state)
        {

        }

        /// <summary>
        /// The localized text of the id with its {0}, {1}... replaced by the values in order.
        /// </summary>
        public string GetLocFormattedText(string id, string[] values)
        {
            return string.Format(GameApplication.Instance.World.Localization.Get(id), values);
        }

        /// <summary>
        /// Rewards came in: the balances the top bar shows are read again from the profile.
        /// </summary>
        public void UpdateResourceBalance(List<LevelRewardData> rewards)
        {
            Control freemiumBar;
            if (rewards.Count > 0 && ControlsByType.TryGetValue(typeof(UserInterface.Controls.FreemiumBar.FreemiumBar), out freemiumBar))
                ((UserInterface.Controls.FreemiumBar.FreemiumBar)freemiumBar).RefreshProfileData();
        }

        /// <summary>
        /// How long, in seconds, a text given to Notify shows.
        /// </summary>
        public const float NOTIFY_DURATION = 3f;

        /// <summary>
        /// Shows the text on the notification banner for a while.
        /// </summary>
        public void Notify(string text)
        {
            Control notifications;
            if (ControlsByType.TryGetValue(typeof(UserInterface.Controls.NotificationManager.NotificationManager), out notifications))
                ((UserInterface.Controls.NotificationManager.NotificationManager)notifications).DisplayText(text, NOTIFY_DURATION);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseCachedData(string key)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCachedData<T>(string key, T value)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseAlertPopup(bool isSystemAlert)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TimeoutAlert(bool isTransaction = false, string bodyStrId = null, string titleStrId = null, bool isTimeoutHandled = false)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TimeoutCallback(object sender, PopUpAnswer args)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnknownAlert(bool isTransaction = false, string debugMsg = null)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChampionInventoryFullAlert()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void championInventoryCallback(object sender, PopUpAnswer args)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SpecialShopCallback(object sender, PopUpAnswer args)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GuildShopCallback(object sender, PopUpAnswer args)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearPendingRedirections()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GearInventoryFullAlert()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GearInventoryCallback(object sender, PopUpAnswer args)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void KeyPressedEventHandler(object sender, KeyPressEventArgs e)
        {
            if (e.key == Keyboard.Key.Back)
                OnBackKeyPress();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnBackKeyPress()
        {
            BackKeyPress?.Invoke(this, EventArgs.Empty);

            // A pop-up answers through BackKeyPress; with none open, the menu on top answers (one
            // of the engine's own, as the debug menu, has no answer of its own: it is popped).
            if (PopUpStack.Top == null)
            {
                if (CurrentMenu != null)
                    CurrentMenu.OnBackKeyPress();
                else
                    MenuStack.Pop();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnMenuKeyPress()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PushDebugMenu(string category = null)
        {
            // The debug menu opens on the category asked for, or on all of its items.
            MenuStack.Push(typeof(DebugMenu), category);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPointcutsState(bool isEnabled)
        {

        }

        /// <summary>
        /// Forwards the token, level and value unchanged to the MovieClip helper, with this
        /// instance as the target.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            MovieClip.fastaccess_set0(this, token, level, value);
        }
    }
}
