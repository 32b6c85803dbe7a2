/*
 * Connects the menus with TutorialManager.Instance in both directions. Init subscribes to the
 * manager's begin and end events, and Destroy unsubscribes. On a begin, the bridge records the
 * tutorial id, resets the view stack and raises TutorialBegin. On an end, it clears its running
 * flags and raises TutorialEnded. Menus call the start, end and skip methods, which forward to the
 * manager with local authority, and the Dispatch methods, which raise view and action events. The
 * bridge also keeps a registry of display-object targets by id, optionally grouped per menu so a
 * menu can drop all of its targets in one call.
 */
#define ENABLE_ASSERTION

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Linq;
using UserInterface.Controls;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;

namespace UserInterface.Bridges.Tutorial
{
    public partial class TutorialBridge : Bridge
    {
        /* Constants */

        public const float DURATION_NONE = -1;

        public const int HUB_ID_MAIN = 1;
        public const int HUB_ID_SOCIAL_HUB = 2;

        public const string EXIT_TYPE_CLICKANYWHERE = "ClickAnywhere";
        public const string EXIT_TYPE_CLICKTARGET = "ClickTarget";
        public const string EXIT_TYPE_LISTSELECT = "ListSelect";
        public const string EXIT_TYPE_ENTERVIEW = "EnterView";
        public const string EXIT_TYPE_EXITVIEW = "ExitView";
        public const string EXIT_TYPE_TIMEOUT = "Timeout";
        public const string EXIT_TYPE_ACTION = "Action";

        public const string TEXT_POSITION_TOP = "Top";
        public const string TEXT_POSITION_MIDDLE = "Middle";
        public const string TEXT_POSITION_BOTTOM = "Bottom";

        public const string REDIRECTION_TYPE_GO = "Go";
        public const string REDIRECTION_TYPE_YESNO = "YesNo";

        /// <summary>
        /// The registry is keyed by target id and created lazily on the first registration, so it
        /// stays null until something is registered.
        /// </summary>
        private Dictionary<string, TutorialTarget> _targets;

        /// <summary>
        /// DispatchTutorialBegin sets this to true. It goes back to false when the manager's end
        /// event arrives or when EndTutorial runs. CancelContextualTutorial leaves it unchanged.
        /// </summary>
        public bool IsContextualTutorialRunning;

        /**
         * Keeps a record of all the views in the stack, starting from the first one added.
         * 
         * Reset when a tutorial begins.
         **/
        private List<string> _viewStack;

        /// <summary>
        /// Set by DispatchTutorialBegin or the CurrentTutorialId setter. _StartTutorial and
        /// EndTutorial pass it to the manager, and the TutorialStarted and TutorialEnded events
        /// report it.
        /// </summary>
        private string _currentTutorialId;

        /**
         * Whether a tutorial is already running or not.
         **/
        private static bool _isTutoRunning = false;

        /* Properties */

        public bool IsTutorialRunning
        {
            get
            {
                // The flag is static, so every bridge instance reports the same value.
                return _isTutoRunning;
            }
        }

        /// <summary>
        /// Replaces the whole list that CurrentViewId reads from; nothing is merged.
        /// </summary>
        public List<string> ViewStack
        {
            set
            {
                _viewStack = value;
            }
        }

        public string CurrentTutorialId
        {
            set
            {
                _currentTutorialId = value;
            }
        }

        /// <summary>
        /// Only valid while _viewStack holds at least one id. With an empty list, index Count - 1
        /// is -1 and the indexer throws; the list is also null until a tutorial begins or this
        /// setter runs.
        /// </summary>
        public string CurrentViewId
        {
            get
            {
                // last element in the stack
                return _viewStack[_viewStack.Count - 1];
            }
        }
        
        /// <summary>
        /// Returns the live dictionary, not a copy, and it is null before the first registration.
        /// </summary>
        public Dictionary<string, TutorialTarget> Targets
        {
            get
            {
                return _targets;
            }
        }

        /// <summary>
        /// When this is true, _StartTutorial raises TutorialStarted but returns without starting
        /// the manager's tutorial, and RegisterTarget adds a text label showing the id to each
        /// target.
        /// </summary>
        [Debug("Tutorial")]
        public static bool IsTutoDebugMode { set; private get; }

        /* Events */
        public delegate void TutorialEventHandler(object sender, UITutorialEventArgs args);

        public event TutorialEventHandler TutorialIngameBegin;
        public event TutorialEventHandler TutorialFailed;
        public event TutorialEventHandler TutorialBegin;
        public event TutorialEventHandler TutorialEnd;
        public event TutorialEventHandler TutorialEnded;
        public event TutorialEventHandler EnterView;
        public event TutorialEventHandler ExitView;
        public event TutorialEventHandler Action;
        public event TutorialEventHandler TutorialStarted;
        public event EventHandler ContextualTutorialBegin;

        /* Methods */

        public override void Destroy()
        {
            // Removes the handlers Init added. Without this step, the manager would keep calling
            // this bridge after it is destroyed.
            TutorialManager tutoManager = TutorialManager.Instance;
            tutoManager.TutorialBeginEvent -= TutorialBeginHandler;
            tutoManager.TutorialEndEvent -= TutorialEndedHandler;

            base.Destroy();
        }

        /// <summary>
        /// Ends the manager's current tutorial if there is one; otherwise nothing happens.
        /// </summary>
        private void ExceptionTargetRemovedHandler(object sender, EventArgs e)
        {
            if (TutorialManager.Instance.CurrentTutorial != null)
            {
                TutorialManager.Instance.EndTutorial();
            }
        }

        /// <summary>
        /// Listens to the root's tutorial manager, as Destroy stops.
        /// </summary>
        public void Init()
        {
            // C# events do not de-duplicate handlers, so calling Init twice would run each begin
            // and end handler twice.
            TutorialManager tutoManager = TutorialManager.Instance;
            tutoManager.TutorialBeginEvent += TutorialBeginHandler;
            tutoManager.TutorialEndEvent += TutorialEndedHandler;
        }

        private void TutorialBeginHandler(object sender, TutorialEventArgs e)
        {
            // The game's tutorial began: the menus hear it begin.
            DispatchTutorialBegin(e.Tdata);
        }

        /// <summary>
        /// The state is set before the event is raised, so listeners already see the new id and an
        /// empty view stack. _isTutoRunning is not touched here.
        /// </summary>
        private void DispatchTutorialBegin(TutorialData tdata)
        {
            IsContextualTutorialRunning = true;

            _currentTutorialId = tdata.Id;
            _viewStack = new List<string>();

            if (TutorialBegin != null)
                TutorialBegin(this, new UITutorialEventArgs(tdata.Id, tdata.NextId, tdata.ignoreCompletion, tdata.sender));
        }

        private void DispatchContextualTutorialBegin()
        {
            // Listeners receive null event args.
            if(ContextualTutorialBegin != null)
                ContextualTutorialBegin(this, null);
        }

        private void TutorialEndedHandler(object sender, TutorialEventArgs e)
        {
            // The tutorial on show ended: none runs any more, and the menus hear it ended.
            _isTutoRunning = false;
            IsContextualTutorialRunning = false;

            // Reports _currentTutorialId, the id from the last begin, rather than reading anything
            // from the end event's args.
            if (TutorialEnded != null)
                TutorialEnded(this, new UITutorialEventArgs(_currentTutorialId, null, false, null));
        }

        private void TutorialIngameStepHandler(object sender, TutorialEventArgs e)
        {

        }

        private void TutorialFailureHandler(object sender, TutorialEventArgs e)
        {
        }

        private void TutorialReconnectionHandler(object sender, TutorialEventArgs e)
        {
        }

        private void TutorialReconnectionCallback(object sender, PopUpAnswer args)
        {
        }

        /// <summary>
        /// Only writes a warning log line such as "SetMenuCondition: key - True"; no condition is
        /// stored.
        /// </summary>
        public void SetMenuCondition(string key, bool value)
        {
            Ixtarex.Log.Warning("SetMenuCondition: " + key + " - " + value, "UI", "");
        }

        public void StartTutorial()
        {
            // The contextual-begin event is raised before the manager is asked to start, so
            // listeners hear about it first.
            DispatchContextualTutorialBegin();

            TutorialManager tutoManager = TutorialManager.Instance;
            tutoManager.StartContextualTutorials(Game.Authority.LOCAL);
        }

        /// <summary>
        /// Order of checks: in debug mode, each call raises TutorialStarted and returns before the
        /// manager call. Otherwise, a call made while _isTutoRunning is true returns with no event
        /// and no start, and the first call sets the flag, raises the event, then starts
        /// _currentTutorialId on the manager.
        /// </summary>
        public void _StartTutorial()
        {
            // Start tutorial event only if we are actually starting a new tutorial
            if (IsTutoDebugMode)
            {
                if (TutorialStarted != null)
                    TutorialStarted(this, new UITutorialEventArgs(_currentTutorialId, null, false, null));

                return;
            }
            else
            {
                // This guard is what stops a tutorial from being started twice.
                if (_isTutoRunning)
                    return;
                else
                    _isTutoRunning = true;

                if (TutorialStarted != null)
                    TutorialStarted(this, new UITutorialEventArgs(_currentTutorialId, null, false, null));
            }

            // Reached only outside debug mode, after the running flag has been set.
            TutorialManager tutoManager = TutorialManager.Instance;
            tutoManager.StartTutorial(_currentTutorialId, Game.Authority.LOCAL);
        }

        /// <summary>
        /// On success, reports _currentTutorialId (not the id argument) to the manager; on failure,
        /// calls TutorialFailed. Both running flags are cleared afterwards in either case.
        /// </summary>
        public void EndTutorial(string id, bool success)
        {
            if (success)
                TutorialManager.Instance.TutorialSuccessful(_currentTutorialId, Game.Authority.LOCAL);
            else
                TutorialManager.Instance.TutorialFailed();

            _isTutoRunning = false;

            IsContextualTutorialRunning = false;
        }

        /// <summary>
        /// Unlike EndTutorial, this passes the given id to the manager and leaves the running flags
        /// alone.
        /// </summary>
        public void EndTutorialSideStep(string id)
        {
            TutorialManager.Instance.TutorialSuccessfulSideStep(id, Game.Authority.LOCAL);
        }

        /// <summary>
        /// Clears only _isTutoRunning; IsContextualTutorialRunning keeps its value.
        /// </summary>
        public void CancelContextualTutorial()
        {
            TutorialManager.Instance.ContextualTutorialEnded();
            _isTutoRunning = false;
        }

        /// <summary>
        /// Leaves the flags as they are; they are reset by TutorialEndedHandler if the manager
        /// raises its end event.
        /// </summary>
        public void SkipTutorial()
        {
            TutorialManager tutoUi = TutorialManager.Instance;
            tutoUi.EndTutorial();
        }

        public void NotifyEnterView(string viewId)
        {
            DispatchEnterView(viewId);
        }

        /// <summary>
        /// Raises EnterView with the view id; it does not push the id onto _viewStack.
        /// </summary>
        public void DispatchEnterView(string viewId, bool notifyComponent = true)
        {
            if (EnterView != null)
                EnterView(this, new UITutorialEventArgs(viewId, null));
        }

        public void DispatchExitView(string viewId)
        {
            if (ExitView != null)
                ExitView(this, new UITutorialEventArgs(viewId, null));
        }

        public void DispatchAction(string actionId)
        {
            if (Action != null)
                Action(this, new UITutorialEventArgs(actionId, null));
        }

        /// <summary>
        /// A null target is logged and not stored. MaskBounds is a snapshot of WorldBounds taken at
        /// registration, so later moves of the target do not update it. Registering an existing id
        /// replaces the previous entry.
        /// </summary>
        public void RegisterTarget(string targetId, DisplayObject target, float offsetX = 0, float offsetY = 0, object setupParam = null)
        {
            if (target == null)
            {
                Ixtarex.Log.Error(string.Format("DisplayObject is null for target {0}", targetId), "TUTORIAL", "asmith");
                return;
            }
                
            // In debug mode, the target is labelled with its id.
            if(IsTutoDebugMode)
                CreateTargetDebugText(targetId, target as DisplayObjectContainer);

            TutorialTarget tt = new TutorialTarget();
            tt.DisplayObject = target;
            tt.Id = targetId;
            tt.OffsetX = offsetX;
            tt.OffsetY = offsetY;
            tt.SetupParam = setupParam;
            tt.MaskBounds = target.WorldBounds;

            if (_targets == null)
                _targets = new Dictionary<string, TutorialTarget>();

            _targets[targetId] = tt;
        }

        /// <summary>
        /// Reuses the first overload, then replaces the snapshot bounds with the given rectangle.
        /// The null check is needed because nothing is stored for a null target, so the lookup
        /// would throw.
        /// </summary>
        public void RegisterTarget(string targetId, DisplayObject target, float offsetX, float offsetY, Rectangle maskBounds, object setupParam = null)
        {
            RegisterTarget(targetId, target, offsetX, offsetY, setupParam);
            if (target != null)
                _targets[targetId].MaskBounds = maskBounds;
        }

        /// <summary>
        /// Stores the given object itself under its own Id, replacing any entry with the same id.
        /// </summary>
        public void RegisterTarget(TutorialTarget target)
        {
            if (target == null)
            {
                Ixtarex.Log.Error(string.Format("RegisterTarget target is null", ""), "TUTORIAL", "jdoe");
                return;
            }

            if (_targets == null)
                _targets = new Dictionary<string, TutorialTarget>();

            _targets[target.Id] = target;
        }

        /// <summary>
        /// Requires a prior registration, because _targets is null until then. An unknown id is
        /// ignored by Dictionary.Remove.
        /// </summary>
        public void UnregisterTarget(string targetId)
        {
            _targets.Remove(targetId);
        }

        /// <summary>
        /// The menus' targets: a menu's view id -> the ids it registered (MenuBase's tutorial targets).
        /// </summary>
        private Dictionary<string, List<string>> _menuTargets = new Dictionary<string, List<string>>();

        /// <summary>
        /// Gets or creates the menu's id list. Dictionary keys cannot be null, so a null menu id
        /// maps to the empty-string key and shares that list with "".
        /// </summary>
        private List<string> MenuTargets(string menuId)
        {
            if (!_menuTargets.TryGetValue(menuId ?? string.Empty, out List<string> ids))
                _menuTargets[menuId ?? string.Empty] = ids = new List<string>();

            return ids;
        }

        /// <summary>
        /// The ids a menu registered before it reached the stage, in one batch; each target itself
        /// was registered when the menu named it.
        /// </summary>
        public void SetTutorialTargets(string menuId, List<string> targetIds)
        {
            // Except drops ids the menu already lists and also duplicates inside targetIds, so an
            // existing [a] plus [a, b, b] becomes [a, b]. ToList materializes the result before
            // AddRange modifies the same list.
            MenuTargets(menuId).AddRange(targetIds.Except(MenuTargets(menuId)).ToList());
        }

        /// <summary>
        /// The id is recorded under the menu only when the target was actually stored (non-null)
        /// and is not already listed.
        /// </summary>
        public void RegisterTutorialTarget(string menuId, string targetId, DisplayObject target, float offsetX = 0, float offsetY = 0, object setupParam = null)
        {
            RegisterTarget(targetId, target, offsetX, offsetY, setupParam);

            if (target != null && !MenuTargets(menuId).Contains(targetId))
                MenuTargets(menuId).Add(targetId);
        }

        /// <summary>
        /// Calling MenuTargets creates an empty list for an unknown menu. The ?. handles a registry
        /// that was never created.
        /// </summary>
        public void RemoveTutorialTarget(string menuId, string targetId)
        {
            MenuTargets(menuId).Remove(targetId);
            _targets?.Remove(targetId);
        }

        /// <summary>
        /// Unregisters every target the menu registered.
        /// </summary>
        public void ClearTutorialTargets(string menuId)
        {
            // Each listed id is removed from the shared registry, so an id that another menu also
            // listed disappears for that menu too.
            foreach (string targetId in MenuTargets(menuId))
                _targets?.Remove(targetId);

            // Drops the menu's entry, including one that MenuTargets just created for an unknown
            // menu.
            _menuTargets.Remove(menuId ?? string.Empty);
        }

        public void RegisterExceptionTarget(DisplayObject target)
        {
        }

        public void UnregisterExceptionTarget(DisplayObject target)
        {
        }

        public void TutorialChangePlayerName(string playerName, Action<PlayerProfileComponent.ChangePlayerNameResponse> callback = null)
        {
            // Registers two image targets built from bitmap files, with fixed offsets, so a
            // tutorial can point at the profile button and the rename button.
            RegisterTarget("now_btn_userinfo", new Bitmap(BitmapData.FromFile("Button_Player_BG")), 0f, -25f);
            RegisterTarget("now_btn_change_name", new Bitmap(BitmapData.FromFile("but_pencil")), 10f, -7f);

            PlayerProfileComponent profileComponent = PlayerProfile;
            // Each call subscribes another handler to ChangePlayerNameFinished.
            profileComponent.ChangePlayerNameFinished += delegate (object sender, PlayerProfileComponent.ChangePlayerNameResponse response)
            {
                // Both targets are removed and the callback runs before the success branch,
                // whatever the response is.
                UnregisterTarget("now_btn_userinfo");
                UnregisterTarget("now_btn_change_name");

                if (callback != null)
                    callback(response);

                if (response.success)
                {
                    SetMenuCondition("TutorialHack", false);
                }
                else
                {
                    // A failed rename reopens the username edit layer.
                    profileComponent.OpenEditUsernameLayer();
                }
            };
        }

        /// <summary>
        /// Builds TutorialData from the id alone and takes the same path as a begin event from the
        /// manager.
        /// </summary>
        public void DebugDispatchTutorialBegin(string tutorialId)
        {
            DispatchTutorialBegin(new TutorialData(tutorialId));
        }

        public void DebugDispatchTutorialEnd(string tutorialId)
        {
            // Raises EnterView with the tutorial id as the view id; it does not change the running
            // flags.
            DispatchEnterView(tutorialId, false);
        }

        private void CreateTargetDebugText(string targetId, DisplayObjectContainer target)
        {
            // White 16-point Arial text.
            var format = new TextFormat("Arial", 16, 0xffffff);

            Textfield text = new Textfield();
            text.Text = targetId;
            text.AutoSize = TextFieldAutoSize.Left;
            text.TextFormat = format;

            // Added as a child of the target, so the label moves with it.
            target.AddChild(text);
        }

        private async void HandleAssetsLoaded(object x)
        {
            // Waits 0.1 seconds asynchronously and does nothing afterwards.
            await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(0.1f));
        }

        private void HandleReconnectionResponse(object x)
        {
        }
    }
}
