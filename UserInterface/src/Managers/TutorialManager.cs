/*
 * Runs step-based tutorials over the UI. Bridge events load a TutorialVO, set the bridge's mode
 * and sub-state, reset the step index and call NextStep. NextStep finds the step's target, moves
 * it into mc_targetHolder with a highlight, and after a delay or a scroll tween calls
 * PlayCurrentStep, which shows the tip text, enables input, installs stage touch capture and arms
 * timers. The condition and timeout handlers end a step through _tutorialBridge.ExitCurrentStep.
 * ClearTutorial undoes the listeners, tweens, target move and highlight. CurrentTutorial,
 * CurrentStep, CurrentTarget and the reused _timeoutTween are the state these methods share.
 */
using Game;
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Tutorial;
using UserInterface.Bridges.Tutorial.VO;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Tutorial;
using UserInterface.Menus.Debug.DebugDisplayContainer.Controls;
using UserInterface.Utilities;
using UserInterface.Bridges.PlayerProfile.VO;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Managers
{
	public partial class TutorialManager : ContainerBase
	{
		/// <summary>
		/// In milliseconds; divided by 1000f it gives 0.35 s for the tweens and waiters.
		/// </summary>
		public const int STEP_DELAY = 350;
		public const float BLOCKER_ALPHA = 0.75f;

		public TutorialVO CurrentTutorial {get; private set;}
		public StepVO CurrentStep {get; private set;}
		/// <summary>
		/// Null when the step has no target or the mode check in SetCurrentTarget fails. While it
		/// is null, the capture handler swallows every touch.
		/// </summary>
		public TutorialHighlightTarget CurrentTarget { private get; set; }
		public List<TutorialHighlightTarget> HUDDisplayTargets { private get; set; }
		public List<TutorialHighlightTarget> HUDLockedTargets { private get; set; }

		public int CurrentStepIndex { get; set; }
		/// <summary>
		/// False while a list target still has to be reached, that is when ListTargetIndex is 0 or
		/// more and the list is not locked. The touchLockCut rules read it.
		/// </summary>
		public bool IsStepReady { private get; set; }
		public bool IsContextualTutorialPending { private get; set;}
		public bool HasLockedList { private get; set; }
		/// <summary>
		/// Guards the stage capture subscriptions against being added twice.
		/// </summary>
		public bool AreCaptureListenersActive { get; private set; }

		public bool DebugAllowInteraction
		{
			set { _debugAllowInteraction = value; }
		}

		public DebugDisplayText mc_debugDisplay;
		public TutorialSkillAnimation mc_skillAnimation;
		public TutorialHighlight mc_highlight;
		public TutorialTip mc_tip;
		public BitmapBase mc_hintImage;
		public TutorialRewards mc_rewards;
		public Sprite mc_targetHolder;
		public Sprite mc_blocker;
		public Sprite mc_hudDisplayHolder;

		private TutorialBridge _tutorialBridge;
		private Tween _timeoutTween;
		private Tween _currentStepTween;
		private ITween tween_removeListenersDelayCall;
		private string SkillAnimationTargetId;
		private List<string> _conditionalTargets;
		private bool _debugAllowInteraction;
		private string _debugTutorialId;

		public TutorialManager() : base()
		{

		}

		/// <summary>
		/// The root's tutorial manager (null until the root holds one).
		/// </summary>
		public static TutorialManager Instance
		{
			// Looks the manager up by type in the root's controls, and yields null while there is
			// no root.
			get { return RootManager.Instance?.ControlsByType.GetValueOrDefault(typeof(TutorialManager)) as TutorialManager; }
		}

		/// <summary>
		/// Raised when StartTutorial begins a tutorial, with the game's data of it.
		/// </summary>
		public event EventHandler<TutorialEventArgs> TutorialBeginEvent;

		/// <summary>
		/// Raised when the contextual tutorial is ended through ContextualTutorialEnded.
		/// </summary>
		public event EventHandler<TutorialEventArgs> TutorialEndEvent;

		/// <summary>
		/// Starts the contextual tutorial when no tutorial runs yet.
		/// </summary>
		public void StartContextualTutorials(Authority authority)
		{
			if (CurrentTutorial == null)
				ContextualTutorialBeginHandler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Ends the contextual tutorial on show, if any, undoing what its step set up.
		/// </summary>
		public void ContextualTutorialEnded()
		{
			if (CurrentTutorial == null)
				return;

			ClearTutorial();
			TutorialEndEvent?.Invoke(this, new TutorialEventArgs(null));
		}

		/// <summary>
		/// The tutorial (or side step) of that id is done: the game's running step completes.
		/// </summary>
		public void TutorialSuccessful(string tutorialId, Authority authority)
		{
			// Completes whatever step the tutorial controller is running, and does nothing when
			// none runs.
			TutorialController.Instance.CurrentStep?.Complete();
		}

		public void TutorialSuccessfulSideStep(string stepId, Authority authority)
		{
			TutorialController.Instance.CurrentStep?.Complete();
		}

		/// <summary>
		/// The tutorial failed: what it shows is taken away.
		/// </summary>
		public void TutorialFailed()
		{
			if (CurrentTutorial != null)
				ClearTutorial();
		}

		/// <summary>
		/// Begins the tutorial of that id as TutorialBegin would; an unknown id starts nothing.
		/// </summary>
		public void StartTutorial(string tutorialId, Authority authority)
		{
			// An unknown id returns before the begin event is raised.
			var data = TutorialData.GetById(tutorialId);

			if (data == null)
				return;

			TutorialBeginEvent?.Invoke(this, new TutorialEventArgs(data));
			TutorialBeginHandler(this, new UITutorialEventArgs { TutorialVO = new TutorialVO(data) });
		}

		protected override void Init()
		{
			base.Init();

			RootManager.Instance.Stage.AddChild(this);

			_tutorialBridge = TutorialBridge.Instance;
			// A zero-length tween that NextStep, PlayCurrentStep and
			// AddListSelectConditionListener reuse for delays and step timeouts.
			_timeoutTween = new Tween(this, 0f, new TweenProperties(null));

			// Keeps the manager itself from taking pointer input.
			MouseEnabled = false;

			HideHighlight();
		}

		protected override void Destroy()
		{
			base.Destroy();
			// The stage Init added the manager to (its root may be gone already).
			Parent.RemoveChild(this);
		}

		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();

			// Unregistering must remove these same five handlers.
			_tutorialBridge.TutorialBegin += TutorialBeginHandler;
			_tutorialBridge.TutorialEnd += TutorialEndHandler;
			_tutorialBridge.TutorialIngameBegin += TutorialIngameBeginHandler;
			_tutorialBridge.ContextualTutorialBegin += ContextualTutorialBeginHandler;
			_tutorialBridge.TutorialFailed += TutorialFailedHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();

			_tutorialBridge.TutorialBegin -= TutorialBeginHandler;
			_tutorialBridge.TutorialEnd -= TutorialEndHandler;
			_tutorialBridge.TutorialIngameBegin -= TutorialIngameBeginHandler;
			_tutorialBridge.ContextualTutorialBegin -= ContextualTutorialBeginHandler;
			_tutorialBridge.TutorialFailed -= TutorialFailedHandler;
		}

		public override void Show()
		{
			mc_tip.Visible = false;
			mc_hintImage.Visible = false;
			mc_skillAnimation.Alpha = 0f;
		}

		private void TutorialEndHandler(object sender, UITutorialEventArgs args)
		{
			ClearTutorial();
		}

		private void ContextualTutorialBeginHandler(object sender, EventArgs e)
		{
			// The contextual handler always loads this one scenario, replacing any tutorial
			// already running.
			var tutorialScenarioId = 1940;

			if (CurrentTutorial != null)
				ClearTutorial();

			CurrentTutorial = _tutorialBridge.LoadTutorialScenario(tutorialScenarioId);
			// Unskillable tutorials set the bridge to TutorialMode.All; others set it to HintOnly.
			_tutorialBridge.TutorialMode = CurrentTutorial.unskillable ? TutorialMode.All : TutorialMode.HintOnly;
			_tutorialBridge.CurrentSubState = CurrentTutorial.tutorialState;
			CurrentStepIndex = 0;

			NextStep();
		}

		private void TutorialFailedHandler(object sender, UITutorialEventArgs args)
		{
			EndTutorial();
		}

		private void TutorialIngameBeginHandler(object sender, UITutorialEventArgs args)
		{
			if (args.TutorialVO == null)
				return;

			if (CurrentTutorial != null)
				ClearTutorial();

			CurrentTutorial = args.TutorialVO;
			_tutorialBridge.TutorialMode = CurrentTutorial.unskillable ? TutorialMode.All : TutorialMode.HintOnly;
			_tutorialBridge.CurrentSubState = CurrentTutorial.tutorialState;
			CurrentStepIndex = 0;

			// Scenarios 1530 and 1520 go to their own routines and return without NextStep.
			// Scenario 2180 runs its setup and then continues to NextStep.
			if (CurrentTutorial.scenarioId == 1530)
			{
				SetPlayerNameCallback(new UserInterfaceRequestResponse());
				return;
			}

			if (CurrentTutorial.scenarioId == 1520)
			{
				SetupChampionGearEmptySlot();

				return;
			}

			if (CurrentTutorial.scenarioId == 2180)
			{
				SetupChampionLowestGearUpgrade();
			}

			NextStep();
		}

		private void TutorialBeginHandler(object sender, UITutorialEventArgs args)
		{
			if (args.TutorialVO == null)
				return;

			// The highlight's hint image is hidden before any running tutorial is cleared.
			mc_highlight.mc_hintImage.Visible = false;

			if (CurrentTutorial != null)
				ClearTutorial();

			CurrentTutorial = args.TutorialVO;
			_tutorialBridge.TutorialMode = CurrentTutorial.unskillable ? TutorialMode.All : TutorialMode.HintOnly;
			_tutorialBridge.CurrentSubState = CurrentTutorial.tutorialState;
			CurrentStepIndex = 0;

			NextStep();
		}

		private void StageCaptureTouchHandler(object sender, TouchEventArgs touchEvent)
		{
			// Values 1 or 3 block touches before the step is ready, and values 2 or 3 block them
			// once it is ready, so 3 always blocks. Any other value blocks only while there is no
			// target. Both stop calls keep the touch from reaching any further listener.
			if ((CurrentStep.touchLockCut == 1 || CurrentStep.touchLockCut == 3) && !IsStepReady)
			{
				touchEvent.StopImmediatePropagation();
				touchEvent.StopPropagation();
			}
			else if ((CurrentStep.touchLockCut == 2 || CurrentStep.touchLockCut == 3) && IsStepReady)
			{
				touchEvent.StopImmediatePropagation();
				touchEvent.StopPropagation();
			}
			else if (CurrentTarget == null)
			{
				touchEvent.StopImmediatePropagation();
				touchEvent.StopPropagation();
			}
		}

		private void DurationTimeoutHandler(object param)
		{
			if (CurrentTutorial == null)
				return;

			// Timeout steps exit with their own exit type and parameter, and interrupt steps first
			// hide the tutorial. Input steps exit as a countdown. Other step types ignore the
			// timeout.
			if (CurrentStep.type == StepVO.TYPE_TIME_OUT)
			{
				if (CurrentStep.ExitType == StepVO.EXIT_TYPE_INTERRUPT)
					CurrentTutorial.TutorialMode = TutorialMode.Hidden;

				_tutorialBridge.ExitCurrentStep(CurrentStep.ExitType, CurrentStep.ExitParam);
			}
			else if (CurrentStep.type == StepVO.TYPE_INPUT)
				_tutorialBridge.ExitCurrentStep(StepVO.EXIT_TYPE_COUNTDOWN);
		}

		private void ConditionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// These click-style handlers all exit the step under the current target's id, so
			// CurrentTarget must be set while they are hooked.
			_tutorialBridge.ExitCurrentStep(StepVO.EXIT_TYPE_CLICK, CurrentTarget.TargetId);
		}

		private void ConditionListItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			_tutorialBridge.ExitCurrentStep(StepVO.EXIT_TYPE_CLICK, CurrentTarget.TargetId);
		}

		private void ConditionEnterViewHandler(object sender, UITutorialEventArgs args)
		{
			// Entering or leaving a view only counts for ids in _conditionalTargets, which
			// SetCurrentTarget refreshes.
			if (_conditionalTargets != null && _conditionalTargets.Contains(args.TargetId))
				_tutorialBridge.ExitCurrentStep(StepVO.EXIT_TYPE_CLICK, CurrentTarget.TargetId);
		}

		private void ConditionExitViewHandler(object sender, UITutorialEventArgs args)
		{
			if (_conditionalTargets != null && _conditionalTargets.Contains(args.TargetId))
				_tutorialBridge.ExitCurrentStep(StepVO.EXIT_TYPE_CLICK, CurrentTarget.TargetId);
		}

		private void ConditionActionHandler(object sender, UITutorialEventArgs args)
		{
			_tutorialBridge.ExitCurrentStep(StepVO.EXIT_TYPE_CLICK, CurrentTarget.TargetId);
		}

		private void NextStep()
		{
			// Running past the last step ends the tutorial.
			if (CurrentStepIndex >= CurrentTutorial.steps.Count)
			{
				EndTutorial();
				return;
			}

			CurrentStep = CurrentTutorial.steps[CurrentStepIndex];

			if (CurrentStep.ListTargetIndex >= 0 && HasLockedList == false)
				IsStepReady = false;
			else
				IsStepReady = true;

			var cs = CachedStates;
			var player = RootManager.Instance.Profile;

			if (player != null)
			{
				if (CurrentStep.skillAnimation > -1)
				{
					// The step's skillAnimation value is matched against each hero's Instance. The
					// cached champion is replaced only when its UniqueID differs.
					var champion = player.Heroes.Find(hero => hero.Instance == CurrentStep.skillAnimation);

					if (cs.CurrentChampion == null || cs.CurrentChampion.UniqueID != champion.UniqueID)
						cs.CurrentChampion = new ChampionVO(champion);

					CurrentTutorial.interruptable = CurrentStep.interruptable;
					// Skill-animation steps get a fixed Duration of 7500, and the timeout tween
					// calls PlayCurrentStep after 0.35 s. PlayCurrentStep then unsubscribes itself
					// from that tween.
					CurrentStep.Duration = 7500;

					_timeoutTween.Delay = STEP_DELAY / 1000f;
					_timeoutTween.Complete += PlayCurrentStep;
					_timeoutTween.Play();
				}
				else
					_tutorialBridge.CurrentTutorialPlayStepAnimation = null;
			}
			else
			{
				_tutorialBridge.CurrentTutorialPlayStepAnimation = null;
			}

			CheckReleaseDPad(CurrentStep.TutorialTarget, false);

			SetCurrentTarget();

			if (CurrentTarget != null)
			{
				// The parent is read before MoveTarget, because MoveTarget reparents the target.
				var targetParent = CurrentTarget.Parent;

				if (CurrentStep.HighlightTarget)
				{
					ShowHighlight();
					MoveTarget(CurrentTarget, mc_targetHolder);

					// After the move, the manager goes to the target's former parent unless that
					// parent was the HUD holder.
					if (targetParent != mc_hudDisplayHolder)
						targetParent.AddChild(this);
				}
				else
					HideHighlight();

				Tween tween = null;

				if (HasLockedList && targetParent != mc_hudDisplayHolder)
				{
					// With a locked list, the target's grandparent is used as the scroll view, and
					// the step plays when the scroll tween completes.
					var scrollView = ((ITutorialScrollableView) targetParent.Parent);

					tween = scrollView.ScrollToTarget(CurrentStep.TutorialTarget, null, null, CurrentStep.ListTargetIndex);

					if (tween != null)
						tween.Complete += new CompleteDelegate(PlayCurrentStep);
				}

				if (tween == null)
				{
					// Without a scroll tween, PlayCurrentStep gets the target as its argument
					// after 0.35 s, which sends it down the list-select path.
					Utilities.Waiter.CallFunctionWithDelay(STEP_DELAY / 1000f, PlayCurrentStep, CurrentTarget);
				}
			}
			else
			{
				HideHighlight();

				// A step with no target and the battle-end condition waits for the HUD's result
				// screen event; any other step plays after 0.35 s.
				if (CurrentStep.conditionType.Equals(StepVO.CONDITION_BATTLE_END) == true)
				{
					RootManager.Instance.Stage.World.Root.GetComponent<HudComponent>(true).ShowResultScreenEvent += (sender, e) => {
						PlayCurrentStep(null);
					};
				}
				else
				{
					_currentStepTween = Tween.DelayedCall(STEP_DELAY / 1000f, PlayCurrentStep);
				}
			}
		}

		private void GameCmdCallback(GameCmdResponse response)
		{
			// Only receive-event steps with no condition type exit on a game command response.
			if (CurrentStep.type == StepVO.TYPE_RECEIVE_EVENT && string.IsNullOrEmpty(CurrentStep.conditionType))
			{
				_tutorialBridge.ExitCurrentStep(StepVO.EXIT_TYPE_CLICK,string.Empty);
			}
		}

		private void PlayCurrentStep(object param)
		{
			if (param is Tween)
			{
				var t = param as Tween;

				// Unsubscribing both handlers keeps the reused tween from calling into this step
				// again.
				t.Complete -= PlayCurrentStep;
				t.Complete -= new CompleteDelegate(DurationTimeoutHandler);
			}

			// "-1" marks absent text. The main text id is preferred as the message id, and the
			// subtext is used only when there is no main text.
			if (CurrentStep.TextStrId != "-1")
				CachedStates.ErrorMessageId = CurrentStep.TextStrId;
			else if (CurrentStep.subtextKey != "-1")
				CachedStates.ErrorMessageId = CurrentStep.subtextKey;

			// When both texts exist, the tip shows the text with the subtext under it. When only
			// one exists, that one becomes the tip's main text.
			if (CurrentStep.subtextKey != "-1" && CurrentStep.TextStrId != "-1")
			{
				mc_tip.SetText(CurrentStep.TextStrId);
				mc_tip.SetSubText(CurrentStep.subtextKey);
			}
			else if (CurrentStep.subtextKey != "-1")
				mc_tip.SetText(CurrentStep.subtextKey);
			else if (CurrentStep.TextStrId != "-1")
				mc_tip.SetText(CurrentStep.TextStrId);

			var pos = CurrentStep.targetPos;
			mc_tip.X = pos.X;
			mc_tip.Y = pos.Y;

			if (CurrentStep.type == StepVO.TYPE_INPUT)
			{
				// A nonzero Duration enables input for that long; zero enables it without a limit.
				if (Ixtarex.Engine.Math.Approximately(CurrentStep.Duration, 0f) == false)
				{
					_tutorialBridge.EnableInput(CurrentStep.Duration);
				}
				else
				{
					_tutorialBridge.EnableInput();
				}
			}

			if (CurrentStep.skillAnimation > -1)
				mc_skillAnimation.TargetId = CurrentTarget.TargetId;

			AddTouchCaptureListeners();

			// A target argument means the step waits for a list selection. Otherwise a positive
			// Duration arms the timeout tween.
			if (param is TutorialHighlightTarget)
			{
				AddListSelectConditionListener();
			}
			else
			{
				if (CurrentStep.Duration > 0)
				{
					_timeoutTween.Complete += DurationTimeoutHandler;
					_timeoutTween.Duration = CurrentStep.Duration;
					_timeoutTween.Play();
				}
			}
		}

		private void SetCurrentTarget()
		{
			CurrentTarget = null;
			// The target is looked up only when IsHardmode equals whether the tutorial's character
			// is the normal player. Otherwise the step runs without a target.
			var normal = CachedStates.NormalPlayerId == CurrentTutorial.characterId;

			if (CachedStates.IsHardmode == normal)
			{
				// Sets the flag on the step's own TutorialTarget object before the lookup.
				CurrentStep.TutorialTarget.CheckSiblingId = true;
				CurrentTarget = mc_targetHolder.GetTutorialTargetById(CurrentStep.TutorialTarget);
				_conditionalTargets = _tutorialBridge.GetActiveTargetId();
			}
		}

		private void LockTargetList(bool doLock)
		{
			if (CurrentTarget == null)
				return;

			var lockableParent = CurrentTarget.Parent;

			// Walks every ancestor up to the root and sets the lock on each lockable one.
			while (lockableParent != null)
			{
				if (lockableParent is ITutorialLockable)
					((ITutorialLockable) lockableParent).SetTutorialLocked(doLock);

				lockableParent = lockableParent.Parent;
			}
		}

		private void RefreshSelectState(object selectedIndexes)
		{
			IntVector selection = null;
			var target = CurrentTarget as TutorialButton;

			// Item-renderer targets unlock themselves and all lockable ancestors, and leave the
			// selection null. Other targets take the first entry of the selected indexes, if any.
			if (target is ITutorialItemRendererTarget)
			{
				if (target is ITutorialLockable)
					((ITutorialLockable) target).SetTutorialLocked(false);

				var lockableParent = target.Parent;

				while (lockableParent != null)
				{
					if (lockableParent is ITutorialLockable)
						((ITutorialLockable) lockableParent).SetTutorialLocked(false);

					lockableParent = lockableParent.Parent;
				}
			}
			else if (selectedIndexes is List<IntVector>)
			{
				var indexes = selectedIndexes as List<IntVector>;

				if (indexes.Count > 0)
					selection = indexes[0];
			}

			// The AND binds first: the step completes when there is no selection, or when the
			// first selection has arr 0 and x equal to ListTargetIndex. With ListTargetIndex 2, a
			// selection of (0, 2) completes the step and (0, 3) changes nothing.
			if (selection == null || selection.arr == 0 && selection.x == CurrentStep.ListTargetIndex)
			{
				var scrollId = CachedStates.CurrentScrollViewId;

				// The scroll view id is looked up in the HUD holder first, then in the target
				// holder. The adventure stages list is never scrolled here.
				if (scrollId != "main_list_adventure_stages" && mc_hudDisplayHolder.GetTutorialTargetById(new TutorialTarget(scrollId)) != null)
				{
					var scroll = mc_hudDisplayHolder.GetTutorialTargetById(new TutorialTarget(scrollId));

					if (scroll is TutorialScroller)
						((TutorialScroller)scroll).ToTutorialTarget();
				}
				else if (scrollId != "main_list_adventure_stages" && mc_targetHolder.GetTutorialTargetById(new TutorialTarget(scrollId)) != null)
				{
					var scroll = mc_targetHolder.GetTutorialTargetById(new TutorialTarget(scrollId));

					if (scroll is TutorialScroller)
						((TutorialScroller)scroll).ToTutorialTarget();
				}
				HideHighlight();
				mc_skillAnimation.Alpha = 1;
				LockTargetList(false);

				target.RemoveListeners();

				_tutorialBridge.ExitCurrentStep(StepVO.EXIT_TYPE_CLICK, CurrentStep.TutorialTarget.TargetId);

				if (CurrentStep.HighlightTarget || HasLockedList)
				{
					// A HUD target with both coordinates nonzero is placed at targetPos. A target
					// at (0, 120) goes back to its parent, because X is 0.
					if (target.Parent == mc_hudDisplayHolder && CurrentStep.targetPos.X != 0 && CurrentStep.targetPos.Y != 0)
					{
						target.X = CurrentStep.targetPos.X;
						target.Y = CurrentStep.targetPos.Y;
					}
					else
					{
						target.ReturnToParent();
					}

					// The listeners are removed now, and again 0.35 s later in case a following
					// step has added them in that time.
					RemoveTouchCaptureListeners();
					DelayRemoveTouchCaptureListeners();
				}
			}
		}

		private void SetupHUDDisplay(bool doSetup)
		{
			if (CurrentTarget == null)
				return;

			// When hard mode equals "the prefix is not local", both lists are set empty. Otherwise
			// they are filled by adventure id for the display and on-lock actions.
			if (CachedStates.IsHardmode == (CurrentTarget.TutorialTarget.PrefixMode != TutorialTarget.LOCAL_PREFIX))
			{
				HUDDisplayTargets = new List<TutorialHighlightTarget>();
				HUDLockedTargets = new List<TutorialHighlightTarget>();
				return;
			}

			var adventureId = CurrentTarget.TutorialTarget.AdventureId;
			HUDDisplayTargets = mc_hudDisplayHolder.GetTutorialTargetListByAdventureId(adventureId, StepVO.ACTION_DISPLAY);
			HUDLockedTargets = mc_hudDisplayHolder.GetTutorialTargetListByAdventureId(adventureId, StepVO.ACTION_ONLOCK);
		}

		private void CheckReleaseDPad(TutorialTarget tutorialTarget, bool isSkillButton = true)
		{
			if (tutorialTarget == null)
				return;

			var targetParent = mc_targetHolder;

			if (targetParent == null)
				return;

			var dpad = targetParent.GetTutorialTargetById(new TutorialTarget("mc_skill_buttons"));

			if (dpad != null)
			{
				if (dpad.Alpha < 0.9f)
				{
					var mc_preview = targetParent.GetTutorialTargetById(new TutorialTarget("mc_preview_button"));
				}
			}
		}

		private void MoveTarget(TutorialHighlightTarget target, DisplayObjectContainer newParent)
		{
			// The order matters: the highlight attaches with the new parent before the target
			// leaves the old one. The manager is added last so it sits above the target.
			target.AddChild(mc_skillAnimation);
			mc_skillAnimation.Alpha = 0f;
			mc_highlight.AttachTarget(target, newParent);
			target.RemoveSelf();
			newParent.AddChild(target.DisplayObject);
			target.SetParent(newParent);
			newParent.AddChild(this);
		}

		private void MoveBackTarget(TutorialHighlightTarget target)
		{
			// Undoes MoveTarget: removes the skill animation, detaches the highlight and sends the
			// target back to its recorded parent.
			target.RemoveChild(mc_skillAnimation);
			mc_highlight.AttachTarget(null);
			target.ReturnToParent();
		}

		private void ShowHighlight(bool showBlocker = true)
		{
			// The blocker is hidden when the caller or the step turns it off, and fully shown
			// otherwise.
			if (!showBlocker || CurrentStep.showBlocker == false)
				mc_blocker.Alpha = 0;
			else
				mc_blocker.Alpha = 1;

			// The highlight shows only when the step asks for it and hard mode equals whether the
			// target id starts with LOCAL_PREFIX.
			var show = CurrentStep.HighlightTarget && CachedStates.IsHardmode == (CurrentTarget.TargetId.IndexOf(TutorialTarget.LOCAL_PREFIX) == 0);
			mc_highlight.AlphaTo(show ? 1f : 0f, 0.5f);
		}

		private void HideHighlight()
		{
			// Fades the blocker over 0.85 s, then sets its alpha to exactly 0.
			mc_blocker.AlphaTo(0, 0.85f, BlockerFadeOutComplete);
		}

		private void BlockerFadeOutComplete(object sender)
		{
			mc_blocker.Alpha = 0;
		}

		private void AddListSelectConditionListener()
		{
			// Steps with no Duration start the timeout tween here. Receive-event steps also hook
			// the timeout handler on it.
			if (CurrentStep.Duration == 0)
			{
				if (CurrentStep.type == StepVO.TYPE_RECEIVE_EVENT)
					_timeoutTween.Complete += new CompleteDelegate(DurationTimeoutHandler);

				_timeoutTween.Play();
			}

			// With no list type there is no selection to wait for, so the step completes at once
			// through RefreshSelectState.
			if (string.IsNullOrEmpty(CurrentStep.TutorialTarget.ListType))
			{
				RefreshSelectState(null);
				return;
			}

			CurrentTarget.AddForwardListSelectListener(ConditionListItemSelectHandler);
		}

		private void RemoveListItemSelectConditionListener()
		{
			if (CurrentTarget != null)
				CurrentTarget.RemoveForwardListSelectListener(ConditionListItemSelectHandler);
		}

		private void AddTouchCaptureListeners()
		{
			if (AreCaptureListenersActive == false)
			{
				AreCaptureListenersActive = true;
				RootManager.Instance.Stage.CaptureTouchBegin += StageCaptureTouchHandler;
				RootManager.Instance.Stage.CaptureTouchEnd += StageCaptureTouchHandler;
			}
		}

		private void RemoveTouchCaptureListeners()
		{
			if (AreCaptureListenersActive)
			{
				RootManager.Instance.Stage.CaptureTouchBegin -= StageCaptureTouchHandler;
				RootManager.Instance.Stage.CaptureTouchEnd -= StageCaptureTouchHandler;
				AreCaptureListenersActive = false;
			}
		}

		private void DelayRemoveTouchCaptureListeners()
		{
			tween_removeListenersDelayCall = Waiter.CallFunctionWithDelay(0.35f, RemoveTouchCaptureListeners);
		}

		public void EndTutorial()
		{
			// The capture listeners go at once. The bridge's end and the list listener removal
			// follow 0.35 s later, and the handle kept for that replaces any earlier one.
			RootManager.Instance.Stage.CaptureTouchBegin -= StageCaptureTouchHandler;
			RootManager.Instance.Stage.CaptureTouchEnd -= StageCaptureTouchHandler;
			AreCaptureListenersActive = false;

			tween_removeListenersDelayCall = Waiter.CallFunctionWithDelay(0.35f, () => {
				_tutorialBridge.EndCurrentTutorial();
				RemoveListItemSelectConditionListener();
			});
		}

		private void ClearTutorial()
		{
			// Callers check CurrentTutorial first, because the clear reads its unskillable flag.
			_tutorialBridge.EnableInput();

			if (AreCaptureListenersActive)
			{
				RootManager.Instance.Stage.CaptureTouchBegin -= StageCaptureTouchHandler;
				RootManager.Instance.Stage.CaptureTouchEnd -= StageCaptureTouchHandler;
				AreCaptureListenersActive = false;
			}

			// Killing both tweens and unhooking their handlers stops stale callbacks into a
			// cleared tutorial.
			if (_timeoutTween != null)
			{
				_timeoutTween.Complete -= DurationTimeoutHandler;
				_timeoutTween.Complete -= PlayCurrentStep;
				_timeoutTween.Kill();
			}
			if (_currentStepTween != null)
				_currentStepTween.Kill();

			HUDDisplayTargets = null;
			HUDLockedTargets = null;

			// The list is unlocked before the target is moved back and before CurrentTarget is set
			// to null.
			LockTargetList(false);
			CheckReleaseDPad(CurrentTarget != null ? CurrentTarget.TutorialTarget : null, CurrentTutorial.unskillable);

			if (CurrentTarget != null)
			{
				MoveBackTarget(CurrentTarget);
				CurrentTarget = null;
			}

			CurrentTutorial = null;
			CurrentStep = null;
			RemoveTouchCaptureListeners();
			HideHighlight();
		}

		private void PromptSkipTutorialCallback(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
				_tutorialBridge.EndCurrentTutorial();
		}

		private void SetPlayerNameCallback(UserInterfaceRequestResponse obj)
		{
			// Polls every 0.25 s while the profile is missing or the name is one character or
			// shorter. "A" keeps polling, while "Al" ends the tutorial.
			if (CurrentTutorial.scenarioId != 1530)
				return;

			if (RootManager.Instance.Profile == null)
			{
				Waiter.CallFunctionWithDelay(0.25f, SetPlayerNameCallback, obj);
				return;
			}

			var userName = RootManager.Instance.Profile.PlayerName;

			if (!string.IsNullOrEmpty(userName) && userName.Length > 1)
			{
				CurrentTutorial = null;
				_tutorialBridge.EndCurrentTutorial();

				return;
			}

			Waiter.CallFunctionWithDelay(0.25f, SetPlayerNameCallback, obj);
		}

		private void SetupChampionGearEmptySlot(bool? withGear = null)
		{
		}

		private void SetupChampionLowestGearUpgrade()
		{
		}

		private void SetupFirstPlayableChampion()
		{
		}

		private void IngameRedirectionPopUpCallback(object sender, PopUpAnswer args)
		{
		}

		public string DebugTutorialId
		{
			set { _debugTutorialId = value; }
		}

		public string DebugTarget { private get; set; }

		private void DebugEndTutorial()
		{
			mc_debugDisplay.StopListeningTouch();
			mc_debugDisplay.Visible = false;
		}

		private void DebugTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		private void CheatTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		public void ShowDebugButton(bool visible)
		{
			// Puts the debug display in the target holder. A touch on it only hides the display
			// through DebugEndTutorial.
			mc_targetHolder.AddChild(mc_debugDisplay);
			mc_debugDisplay.Visible = visible;
			_debugTutorialId = null;
			mc_debugDisplay.DisplayText = "Click to skip\nTutorial";

			if (visible)
				mc_debugDisplay.ListenForTouch(DebugEndTutorial);
			else
				mc_debugDisplay.StopListeningTouch();
		}

		public void Log(string text)
		{
			mc_debugDisplay.Visible = true;
			mc_debugDisplay.DisplayText = text;
		}

		private void ScrollToTargetCompleteHandler(ITween tween, object param)
		{
			// With a target, it is moved into the holder and the step plays on the list-select
			// path. Without one, the highlight is hidden and the step plays on the timeout path.
			if (param is TutorialHighlightTarget)
			{
				var target = param as TutorialHighlightTarget;
				MoveTarget(target, mc_targetHolder);
				PlayCurrentStep(target);

				return;
			}

			HideHighlight();
			PlayCurrentStep(null);
		}

		private void DebugTargetResetHandler(ITween t, object param)
		{
			DebugTarget = null;
		}

		private void DebugScrollToTargetCompleteHandler(ITween tween, object param)
		{
			if (param is TutorialHighlightTarget)
			{
				var target = param as TutorialHighlightTarget;
				MoveTarget(target, mc_targetHolder);
				PlayCurrentStep(target);

				return;
			}

			HideHighlight();
			PlayCurrentStep(null);

			// Same as ScrollToTargetCompleteHandler, but it also resets DebugTarget when no target
			// was passed.
			DebugTarget = null;
		}
	}
}
