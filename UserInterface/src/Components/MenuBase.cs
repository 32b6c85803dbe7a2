using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Managers;
using UserInterface.Controls;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Extensions;
using UserInterface.Utilities;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Components
{
    /// <summary>
    /// Base for full menus. Each setter stores its value and forwards it to the root's top bar, tutorial
    /// bridge and menu stack only once Init has resolved Root. Init replays every stored value, so the setters
    /// may run before the menu reaches the stage.
    /// </summary>
    public class MenuBase : Menu, IFastAccess
    {
        #region Fields

        protected CancellationTokenSource taskTokenSource;
        protected TweenCancellationToken tweenCancellationToken;
        /// <summary>
        /// The tweens this menu keeps, from Add until Remove.
        /// </summary>
        private List<Tween.ITween> _tweens = new List<Tween.ITween>();
        protected List<string> tutorialTargets;
        /// <summary>
        /// The help page this menu opens (RootManager's Help_* ids).
        /// </summary>
        protected string helpPageId;
        /// <summary>
        /// The menus this one holds and shows with it.
        /// </summary>
        protected List<MenuBase> childMenus;
        /// <summary>
        /// This menu's own id, under which the tutorial bridge keeps the targets it registers.
        /// </summary>
        protected readonly string uniqueId = System.Guid.NewGuid().ToString();
        /// <summary>
        /// Whether the memory this menu uses is logged; every menu is, from its construction.
        /// </summary>
        private bool _isMemoryLogged;
        private bool _IsDataUpToDate;
        private Controls.Background.BackgroundType _BackgroundType;
        private Controls.FreemiumBar.FreemiumDisplayType _FreemiumDisplayType;
        private string _ViewId;
        private string _TitleStrId;
        private bool? _IsFirstFocus;
        private bool? _IsReadyForWelcomeScreen;
        private bool _IsFullScreen;
        private bool _ShowFreemiumBar;
        private bool _ShowMinimizedChat;
        private List<string> _Currencies;
        private List<string> _Energies;

        #endregion

        #region Properties

        public RootManager Root { get; protected set; }

        /// <summary>
        /// The param this menu was pushed with, read while it is added (its Init).
        /// </summary>
        public object Params
        {
            get { return Root.MenuStack.CurrentParam; }
        }

        /// <summary>
        /// Whether the player's level-up pop-up waits (a claim's reward is being shown on the menu).
        /// </summary>
        public bool LockLevelUpFlow { get; set; }

        public bool IsDataUpToDate
        {
            set
            {
                // The setter acts only on a change, so assigning the same value again does not
                // call RefreshTexts.
                if (_IsDataUpToDate != value)
                {
                    _IsDataUpToDate = value;

                    RefreshTexts();
                }
            }
        }

        public Controls.Background.BackgroundType BackgroundType
        {
            set
            {
                if (_BackgroundType != value)
                {
                    _BackgroundType = value;

                    RefreshBackground(_BackgroundType);
                }
            }
        }

        public Controls.FreemiumBar.FreemiumDisplayType FreemiumDisplayType
        {
            set
            {
                if (_FreemiumDisplayType != value)
                {
                    _FreemiumDisplayType = value;

                    RefreshFreemiumBarDisplay();
                }
            }
        }

        public string ViewId
        {
            set
            {
                if (value != _ViewId)
                {
                    _ViewId = value;

                    // Until Init sets Root, the id is only stored. Init creates the view later, so
                    // it is not created twice.
                    if (Root != null)
                    {
                        TutorialBridgeRef?.NotifyEnterView(_ViewId);
                    }
                }
            }
        }

        public string TitleStrId
        {
            set
            {
                if (value != _TitleStrId)
                {
                    _TitleStrId = value;

                    // A null title is stored but never sent, so clearing the title leaves the last
                    // one shown by the top bar.
                    if (Root != null && _TitleStrId != null)
                    {
                        FreemiumBarRef?.Title = _TitleStrId;
                    }
                }
            }
        }

        public bool? IsFirstFocus
        {
            set
            {
                if (_IsFirstFocus != value)
                {
                    _IsFirstFocus = value;

                    if (Root != null)
                    {
                    }
                }
            }
        }

        public bool? IsReadyForWelcomeScreen
        {
            set
            {
                if (_IsReadyForWelcomeScreen != value)
                {
                    _IsReadyForWelcomeScreen = value;

                    if (Root != null)
                    {
                    }
                }
            }
        }

        public bool IsFullScreen
        {
            set
            {
                if (_IsFullScreen != value)
                {
                    _IsFullScreen = value;

                    if (Root != null)
                    {
                        IsKeepingBelowVisible = !_IsFullScreen;
                    }
                }
            }
        }

        public bool ShowFreemiumBar
        {
            set
            {
                if (_ShowFreemiumBar != value)
                {
                    _ShowFreemiumBar = value;

                    RefreshFreemiumBarDisplay();
                }
            }
        }

        public bool ShowMinimizedChat
        {
            set
            {
                if (_ShowMinimizedChat != value)
                {
                    _ShowMinimizedChat = value;

                    RefreshMinimizedChatDisplay();
                }
            }
        }

        public List<string> Currencies
        {
            set
            {
                // Compared by reference: passing the same list instance again, even after changing
                // its contents, sends nothing.
                if (_Currencies != value)
                {
                    _Currencies = value;

                    if (Root != null && _Currencies != null)
                    {
                        FreemiumBarRef?.Currencies = _Currencies;
                    }
                }
            }
        }

        public List<string> Energies
        {
            set
            {
                if (_Energies != value)
                {
                    _Energies = value;

                    if (Root != null && _Energies != null)
                    {
                        FreemiumBarRef?.Energies = _Energies;
                    }
                }
            }
        }

        public Bridges.Tutorial.TutorialBridge TutorialBridgeRef { get { return RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(Bridges.Tutorial.TutorialBridge)) as Bridges.Tutorial.TutorialBridge; } }

        public Bridges.Tracking.TrackingBridge TrackingBridgeRef { get { return RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(Bridges.Tracking.TrackingBridge)) as Bridges.Tracking.TrackingBridge; } }

        /// <summary>
        /// The bridge of type T that the UI root registered, for the menu to keep.
        /// </summary>
        protected T AttachBridge<T>() where T : Bridges.Bridge
        {
            return RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(T)) as T;
        }

        public Controls.FreemiumBar.FreemiumBar FreemiumBarRef { get { return RootManager.Instance?.ControlsByType.GetValueOrDefault(typeof(Controls.FreemiumBar.FreemiumBar)) as Controls.FreemiumBar.FreemiumBar; } }

        /// <summary>
        /// Shows the text on the root's notification banner; with autoHide the banner hides after
        /// the duration (seconds).
        /// </summary>
        protected void SetNotification(string text, float duration, bool autoHide)
        {
            (RootManager.Instance?.ControlsByType.GetValueOrDefault(typeof(Controls.NotificationManager.NotificationManager)) as Controls.NotificationManager.NotificationManager)?.DisplayText(text, autoHide ? duration : 0f);
        }

        /// <summary>
        /// The milliseconds the menu's requests may take: 0, no deadline.
        /// </summary>
        public int TimeOut { get; set; }

        private string _mockup;
        private bool _showMockup;

        public string Mockup
        {
            set
            {
                if (_mockup != value)
                {
                    _mockup = value;

                    DisplayMockup();
                }
            }
        }

        public bool ShowMockup
        {
            set
            {
                if (_showMockup != value)
                {
                    _showMockup = value;

                    DisplayMockup();
                }
            }
        }

        #endregion

        #region Variables

        protected BitmapBase mockup;

        #endregion

        #region Initialization

        public MenuBase() : base()
        {
            // WARNING : this constructor is called before the object is fully initialized 
            // as a Sprite since it takes the GFX asset as parameter. We can't call a singnificant
            // amount of base's functions from here.

            taskTokenSource = new CancellationTokenSource();
            tweenCancellationToken = new TweenCancellationToken();
            tutorialTargets = new List<string>();

            // Initialize the memory manager for this menu
            //
            _isMemoryLogged = true;

            // Init and Destroy follow stage membership, so a menu added to the stage again runs
            // Init again.
            AddedToStage += OnAdded;
            RemovedFromStage += OnRemoved;
        }

        #endregion

        #region Core methods

        private void OnAdded(object sender, EventArgs e)
        {
            Init();
        }

        private void OnRemoved(object sender, EventArgs e)
        {
            Destroy();
        }

        /// <summary>
        /// When no root is up, Root stays null. Every setter then keeps storing values without
        /// forwarding them, and Destroy also does nothing.
        /// </summary>
        protected virtual void Init()
        {
            if (RootManager.Instance == null)
            {
                return;
            }

            Root = RootManager.Instance;
            // A menu added to the stage again gets new sources for those its Destroy disposed.
            taskTokenSource ??= new CancellationTokenSource();
            tweenCancellationToken ??= new TweenCancellationToken();

            GameApplication.Instance.World.Localization.LanguageChanged += LanguageChangedHandler;

            Push += PreparePush;
            FocusIn += PrepareFocusIn;
            FocusOut += PrepareFocusOut;
            Pop += PreparePop;

            // The view is created first because every later call addresses it by _ViewId.
            if (_ViewId != null)
            {
                TutorialBridgeRef?.NotifyEnterView(_ViewId);
            }

            if (_TitleStrId != null)
            {
                FreemiumBarRef?.Title = _TitleStrId;
            }

            // Only true is replayed; a stored false is not sent here.
            if (_IsFullScreen)
            {
                IsKeepingBelowVisible = !_IsFullScreen;
            }

            // NONE is not replayed, so no background request is made for it.
            if (_BackgroundType != UserInterface.Controls.Background.BackgroundType.NONE)
            {
                RefreshBackground(_BackgroundType);
            }

            if (_ShowFreemiumBar)
            {
                RefreshFreemiumBarDisplay();
            }

            if (_ShowMinimizedChat)
            {
                RefreshMinimizedChatDisplay();
            }

            if (_Currencies != null)
            {
                FreemiumBarRef?.Currencies = _Currencies;
            }

            if (_Energies != null)
            {
                FreemiumBarRef?.Energies = _Energies;
            }

            // We moved the generation of the tutorialTargets list after the Init to generate the components before.
            if (tutorialTargets.Count > 0)
            {
                // Targets registered while components were built are sent in one batch. Setting
                // the list to null afterwards means later Register/Unregister calls go only to the
                // bridge, one at a time.
                TutorialBridgeRef?.SetTutorialTargets(this.uniqueId, this.tutorialTargets);

                // Cleaning the list asap.
                tutorialTargets.Clear();
                tutorialTargets = null;
            }
        }

        /// <summary>
        /// The listeners are unregistered first, as a pop does, so a destroyed menu listens to nothing.
        /// Root is cleared next so setters and Refresh methods stop reaching the root's controls
        /// during teardown. Because of that, the overlays are removed directly below rather than
        /// through the Refresh methods.
        /// </summary>
        protected virtual void Destroy()
        {
            if (RootManager.Instance == null)
            {
                return;
            }

            UnregisterBaseListeners();
            UnregisterFocusedListeners();

            Root = null;

            // After this, the token fields are null, so InvokeCancellationTokens skips them.
            taskTokenSource.Dispose();
            taskTokenSource = null;

            tweenCancellationToken.Dispose();
            tweenCancellationToken = null;

            RegisterTutorialTarget("MENU_ROOT", this, -X, -Y);
            // The menu takes away the overlays it asked for, those the others asked for staying.
            if (_ShowMinimizedChat)
                RootManager.Instance.MinimizedChat?.Hide();
            if (_ShowFreemiumBar)
                FreemiumBarRef?.Hide();

            GameApplication.Instance.World.Localization.LanguageChanged -= LanguageChangedHandler;
            if (tutorialTargets != null)
            {
                tutorialTargets.Clear();
            }

            Push -= PreparePush;
            FocusIn -= PrepareFocusIn;
            FocusOut -= PrepareFocusOut;
            Pop -= PreparePop;

            // Runs after every handler is detached, so no menu event reaches a disposed menu
            // through these handlers.
            Dispose();
        }

        private void LanguageChangedHandler(Culture? from, Culture to)
        {
            RefreshTexts();
        }

        /// <summary>
        /// Base listeners are always added on push. Focused listeners are added here only if the
        /// menu already has focus; otherwise PrepareFocusIn adds them. The subclass hook runs after
        /// both.
        /// </summary>
        private void PreparePush(object sender, MenuEventArgs e)
        {
            RegisterBaseListeners();

            if (IsFocused)
            {
                RegisterFocusedListeners();
            }

            OnPush(sender, e);
        }

        protected virtual void OnPush(object sender, MenuEventArgs e) { }

        private void PrepareFocusIn(object sender, EventArgs e)
        {
            RegisterFocusedListeners();
            TrackingBridgeRef?.FocusMenu(GetType().Name);

            OnFocusIn(sender, e);
        }

        protected virtual void OnFocusIn(object sender, EventArgs e) {
        }

        private void PrepareFocusOut(object sender, EventArgs e)
        {
            UnregisterFocusedListeners();

            OnFocusOut(sender, e);
        }

        protected virtual void OnFocusOut(object sender, EventArgs e) { }

        /// <summary>
        /// Listeners are removed and running tweens and tasks are cancelled before OnPop, so
        /// subclasses see a menu that is already quiet. The sources are not recreated here.
        /// </summary>
        private void PreparePop(object sender, EventArgs e)
        {
            UnregisterBaseListeners();
            UnregisterFocusedListeners();

            tweenCancellationToken.Invoke();
            taskTokenSource.Cancel();

            OnPop(sender, e);
        }

        protected virtual void OnPop(object sender, EventArgs e) { }

        protected virtual void RegisterBaseListeners() { }

        protected virtual void UnregisterBaseListeners() { }

        protected virtual void RegisterFocusedListeners() { }

        /// <summary>
        /// The field loses the touches' focus if it holds it.
        /// </summary>
        protected void FocusRemove(InteractiveObject field)
        {
            if (FlashEngine.Instance.TouchManager.Focus == field)
                FlashEngine.Instance.TouchManager.ResetFocus();
        }

        protected virtual void UnregisterFocusedListeners() { }

        /// <summary>
        /// With reinstantiate false, the sources stay cancelled and anything that later uses their
        /// tokens sees cancellation at once. With true, fresh sources replace them for new work.
        /// </summary>
        protected virtual void InvokeCancellationTokens(bool reinstantiate = false)
        {
            if (taskTokenSource != null)
            {
                taskTokenSource.Cancel();
                if (reinstantiate)
                    taskTokenSource = new CancellationTokenSource();
            }

            if (tweenCancellationToken != null)
            {
                tweenCancellationToken.Invoke();
                if (reinstantiate)
                    tweenCancellationToken = new TweenCancellationToken();
            }
        }

        /// <summary>
        /// Does nothing until Init has set Root.
        /// </summary>
        public void RefreshMinimizedChatDisplay()
        {
            if (Root != null)
            {
                if (_ShowMinimizedChat)
                {
                    Root.MinimizedChat.Show();
                }
                else
                {
                    if (Root.Chat != null)
                    {
                        Root.MinimizedChat.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// The display type is pushed only while the bar is shown. A type changed while hidden is
        /// sent when the bar is shown again.
        /// </summary>
        public void RefreshFreemiumBarDisplay()
        {
            if (Root != null)
            {
                if (_ShowFreemiumBar)
                {
                    FreemiumBarRef?.Show();
                    FreemiumBarRef?.DisplayType = _FreemiumDisplayType;
                }
                else
                {
                    FreemiumBarRef?.Hide();
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The menu's text controls read their string ids again, so a language change reaches the
        /// texts already shown.
        /// </summary>
        public virtual void RefreshTexts()
        {
            RefreshTexts(this);
        }

        internal static void RefreshTexts(DisplayObjectContainer container)
        {
            for (int i = 0; i < container.NumChildren; i++)
            {
                DisplayObject child = container.GetChildAt(i);
                (child as TextBase)?.RefreshText();
                (child as ButtonBase)?.RefreshText();
                if (child is DisplayObjectContainer)
                    RefreshTexts((DisplayObjectContainer)child);
            }
        }

        /// <summary>
        /// A source already cancelled, for example by a pop, is replaced first, so work started by
        /// this menu afterwards gets a live token.
        /// </summary>
        public virtual async void RefreshBackground(Controls.Background.BackgroundType type)
        {
            if (taskTokenSource.IsCancellationRequested)
            {
                taskTokenSource = new CancellationTokenSource();
            }

            if (Root != null)
            {
                Task task = UserInterface.Controls.Background.Background.CURRENT?.SetBackground(type) ?? Task.CompletedTask;

                try
                {
                    await task;
                }
                catch (TaskCanceledException e)
                {
                    Console.WriteLine("TaskCanceledException thrown: {0}", e.Message);
                }
            }
        }

        /// <summary>
        /// The back key leaves the menu: it pops off its stack.
        /// </summary>
        public virtual void OnBackKeyPress()
        {
            MenuStack.Pop();
        }

        /// <summary>
        /// The home key leaves for the home screen: every menu above it leaves.
        /// </summary>
        public virtual void OnHomeKeyPress()
        {
            RootManager.Instance.routerManager.RouteHomeMobile();
        }

        /// <summary>
        /// Shows the pop-up over this menu, as a child of it.
        /// </summary>
        public void ShowPopUp(PopUp popUp)
        {
            AddChild(popUp);
            popUp.Show();
        }

        /// <summary>
        /// Takes the top-most pop-up shown over this menu off it.
        /// </summary>
        public void RemovePopUp()
        {
            for (int i = NumChildren - 1; i >= 0; i--)
            {
                PopUp popUp = GetChildAt(i) as PopUp;
                if (popUp != null)
                {
                    RemoveChild(popUp);
                    return;
                }
            }
        }

        /// <summary>
        /// The id is also kept in tutorialTargets until Init sends the batch, and the bridge gets
        /// the target immediately either way.
        /// </summary>
        public virtual void RegisterTutorialTarget(string targetId, DisplayObject target, float offsetX = 0f, float offsetY = 0f, object setupParam = null)
        {
            if (tutorialTargets != null)
            {
                tutorialTargets.Add(targetId);
            }

            TutorialBridgeRef?.RegisterTutorialTarget(uniqueId, targetId, target, offsetX, offsetY, setupParam);
        }

        public virtual void UnregisterTutorialTarget(string targetId)
        {
            if (tutorialTargets != null)
            {
                tutorialTargets.Remove(targetId);
            }

            TutorialBridgeRef?.RemoveTutorialTarget(uniqueId, targetId);
        }

        public virtual void UnregisterAllTutorialTargets()
        {
            if (tutorialTargets != null)
            {
                tutorialTargets.Clear();
            }

            TutorialBridgeRef?.ClearTutorialTargets(uniqueId);
        }

        public virtual void OnFocusRegained() { }

        public virtual void OnSystemThrobberBegin() { }
        public virtual void OnSystemThrobberEnd() { }

        #endregion

        #region Custom methods

        /// <summary>
        /// Any previous image is removed before the new one loads, so only one mockup is a child at
        /// a time.
        /// </summary>
        private void DisplayMockup()
        {
            if (mockup != null)
            {
                RemoveChild(mockup);
            }

            if (_mockup != null)
            {
                mockup = new BitmapBase(_mockup);
                AddChild(mockup);

                if (_showMockup)
                {
                    mockup.Visible = true;
                }
                else
                {
                    mockup.Visible = false;
                }

                // Swapping with the current background puts the mockup at the background's depth.
                SwapChildren(mockup, UserInterface.Controls.Background.Background.CURRENT);
            }
        }

        /// <summary>
        /// A fade of the menu out and back in that calls onComplete at its end; it starts when made.
        /// </summary>
        public TweenMax CrossFadeTween(TweenDelegate onComplete)
        {
            return new TweenMax(this, 300, new { Alpha = 0, UseYoyo = true, Repeat = 1, OnComplete = onComplete }, false, TweenMax.NO_TAG, null);
        }

        /// <summary>
        /// Takes the menu's add-ons of that type (its children that extend it, as the back key's) off it.
        /// </summary>
        protected void RemoveAddOn<T>() where T : DisplayObject
        {
            for (int i = NumChildren - 1; i >= 0; i--)
            {
                if (GetChildAt(i) is T)
                    RemoveChildAt(i);
            }
        }

        private readonly Dictionary<string, List<Delegate>> _typedListeners = new Dictionary<string, List<Delegate>>();

        /// <summary>
        /// The listener hears the menu's events of that type whose arguments are a T (DispatchEvent).
        /// </summary>
        protected void AddEventListener<T>(string type, Action<T> listener)
        {
            if (!_typedListeners.TryGetValue(type, out List<Delegate> listeners))
                _typedListeners[type] = listeners = new List<Delegate>();
            listeners.Add(listener);
        }

        /// <summary>
        /// No listener of the menu hears the events of that type with T arguments any more.
        /// </summary>
        protected void RemoveAllEventListeners<T>(string type)
        {
            if (_typedListeners.TryGetValue(type, out List<Delegate> listeners))
                listeners.RemoveAll(listener => listener is Action<T>);
        }

        /// <summary>
        /// Sends the menu an event of that type: its listeners of those arguments hear it.
        /// </summary>
        public void DispatchEvent<T>(string type, T args)
        {
            if (_typedListeners.TryGetValue(type, out List<Delegate> listeners))
                foreach (Action<T> listener in listeners.OfType<Action<T>>().ToList())
                    listener(args);
        }

        /// <summary>
        /// Keeps a tween of this menu until Remove.
        /// </summary>
        public void Add(Tween.ITween tween)
        {
            _tweens.Add(tween);
        }

        /// <summary>
        /// Ends a tween of this menu and lets it go.
        /// </summary>
        public void Remove(Tween.ITween tween)
        {
            _tweens.Remove(tween);
            TweenFactory.Remove(tween);
        }

        #endregion

        #region Fast Access

        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();

        /// <summary>
        /// Known tokens go straight to the property setters. Any other (token, level) pair is
        /// resolved once through FastAccessBaker, cached in the static map shared by all instances,
        /// and forwarded to FastAccessBridge.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 767571439:
				{ // isDataUpToDate
					IsDataUpToDate = (bool)value;
					break;
				}
                case 1420629009:
				{ // backgroundType
					BackgroundType = (Controls.Background.BackgroundType)value;
					break;
				}
                case -1397284099:
				{ // freemiumDisplayType
					FreemiumDisplayType = (Controls.FreemiumBar.FreemiumDisplayType)value;
					break;
				}
                case -1996332199:
				{ // viewId
					ViewId = (string)value;
					break;
				}
                case 1098335869:
				{ // titleStrId
					TitleStrId = (string)value;
					break;
				}
                case 1844028510:
				{ // isFirstFocus
					IsFirstFocus = (bool?)value;
					break;
				}
                case 1042342492:
				{ // isReadyForWelcomeScreen
					IsReadyForWelcomeScreen = (bool?)value;
					break;
				}
                case -946213374:
				{ // isFullScreen
					IsFullScreen = (bool)value;
					break;
				}
                case -2021534989:
				{ // showFreemiumBar
					ShowFreemiumBar = (bool)value;
					break;
				}
                case -87675211:
				{ // showMinimizedChat
					ShowMinimizedChat = (bool)value;
					break;
				}
                case -753670934:
				{ // currencies
					Currencies = (List<string>)value;
					break;
				}
                case -942526672:
				{ // energies
					Energies = (List<string>)value;
					break;
				}
                case 814695982:
				{ // mockup
					Mockup = (string)value;
					break;
				}
                case 1744898511:
				{ // showMockup
					ShowMockup = (bool)value;
					break;
				}
                default:
				{
					if (!__FastAccessMap.ContainsKey(new FastTokenKey(token, level)))
						__FastAccessMap.Add(new FastTokenKey(token, level), FastAccessBaker.Instance.GetToken(GetType().FullName, level, token));

					FastAccessBridge.SetFastValue(this, __FastAccessMap[new FastTokenKey(token, level)], value);
					break;
				}
            }
        }

        #endregion
    }
}
