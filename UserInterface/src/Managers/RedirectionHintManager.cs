/*
 * Points the player at one tutorial target at a time by using a highlight, driven by a queue of
 * RedirectionHint steps. BeginRedirection drops any earlier queue, copies the new steps and
 * resolves the head: a head that is not the current hint is displayed, while an already-current
 * head is popped in two scene and target cases, moving on to the next hint. Stage touch handlers
 * fade the highlight when a touch lands away from the target. ClearCurrentRedirection unhooks
 * listeners and detaches the highlight, and when HasExitCondition is set it schedules another
 * resolve half a second later.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Tutorial;
using UserInterface.Bridges.Tutorial.VO;
using UserInterface.Config;
using UserInterface.Components;
using UserInterface.Controls.Tutorial;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Managers
{
	/// <summary>
	/// The RedirectionHint class will be used to create an instance of a RedirectionHint, a highlight that redirects the
	/// player to a particular target.
	/// It will be stored in the RedirectionHintManager, in an array, from where it will be loaded and shown when needed,
	/// meaning that only one will be be shown at a time.
	/// </summary>
	public class RedirectionHint
	{
		private string _targetId;
		private string _exitType;
		private object _exitParam;
		private int _listIndex;
		private int _delay;

		public string TargetID
		{
			get { return _targetId; }
			set { _targetId = value; }
		}

		public string ExitType
		{
			get { return _exitType; }
			set { _exitType = value; }
		}

		public object ExitParam
		{
			get { return _exitParam; }
			set { _exitParam = value; }
		}

		public int ListIndex
		{
			get { return _listIndex; }
			set { _listIndex = value; }
		}

		public int Delay
		{
			get { return _delay; }
			set { _delay = value; }
		}

		/// <summary>
		/// A null exit type becomes EXIT_TYPE_WAIT. A listIndex of -1 means the target is not a
		/// list item, and a delay of 0 shows the hint at once.
		/// </summary>
		public RedirectionHint(string targetID, string exitType = null, string exitParam = null, int listIndex = -1, int delay = 0)
		{
			_targetId = targetID;
			_exitType = exitType != null ? exitType : StepVO.EXIT_TYPE_WAIT;
			_exitParam = exitParam;
			_listIndex = listIndex;
			_delay = delay;
		}
	}
}

namespace UserInterface.Managers
{
	public class RedirectionHintManager : ContainerBase
	{
		/// <summary>
		/// Index 0 is the active hint. The list is null after ClearAllRedirections.
		/// </summary>
		public List<RedirectionHint> RedirectionStack { get; private set; }
		public RedirectionHint CurrentRedirection { get; private set; }
		public TutorialHighlightTarget CurrentTarget { get; private set; }
		/// <summary>
		/// A one-shot flag: ClearCurrentRedirection resets it and then schedules the next resolve.
		/// </summary>
		public bool HasExitCondition { private get; set; }
		/// <summary>
		/// Must be assigned before any redirection begins or is cleared, because
		/// ClearCurrentRedirection uses it without a null check.
		/// </summary>
		public TutorialHighlight mc_highlight;

		public RedirectionHintManager() : base()
		{

		}

		protected override void Destroy()
		{
			ClearCurrentRedirection();	

			base.Destroy();
		}

		public void BeginRedirection(params RedirectionHint[] steps)
		{
			// Clearing first removes the stage and target listeners of any hint still on show.
			ClearAllRedirections();

			RedirectionStack = new List<RedirectionHint>(steps);

			ResolveRedirectionStack();
		}

		private void ResolveRedirectionStack()
		{
			// An empty or null queue only clears what is on show.
			if (RedirectionStack == null || RedirectionStack.Count == 0)
			{
				ClearCurrentRedirection();
				return;
			}
			var cs = CachedStates;

			var hint = RedirectionStack[0];

			// The head is compared by reference. A different object, even one with the same
			// target, is displayed again.
			if (hint == CurrentRedirection)
			{
				if (CurrentTarget != null)
				{
					if (cs.CachedScene == cs.Cache.CHAMPION_ENHANCE_SCENE)
					{
						if (CurrentRedirection.TargetID == TutorialTargetRegistry.FREEMIUM_BTN_HOME)
						{
							Ixtarex.Log.Info("---------------->Entered champ enhancement scene!");
							// Popping the head and clearing makes CurrentRedirection null, so the
							// recursive call displays the next hint, or clears if none is left.
							RedirectionStack.RemoveAt(0);
							ClearCurrentRedirection();
							ResolveRedirectionStack();
						}
					}
					else if (cs.CachedScene == cs.Cache.MAIN_HOME_SCENE)
					{
						if (CurrentRedirection.TargetID == TutorialTargetRegistry.CHAMPION_STATS_BTN_POWERUP)
						{	
							Ixtarex.Log.Info("---------------->Entered character list scene!");
							RedirectionStack.RemoveAt(0);
							ClearCurrentRedirection();
							ResolveRedirectionStack();
						}
					}
					else if (cs.CachedScene == cs.Cache.STORE_SHOP_SCENE)
					{
						Ixtarex.Log.Info("----------------->Entered shop scene!");
					}
				}
			}
			else
				DisplayHint(hint);
		}

		private void DisplayHint(object param)
		{
			var redirection = param as RedirectionHint;

			// The hint becomes current before the target check, so a hint without a TargetID is
			// current but shows nothing.
			CurrentRedirection = redirection;

			if (redirection.TargetID == null)
				return;

			// Only click hints look up a target and hook stage touches. The root's lookup runs
			// first, and a HUD match replaces it when found.
			if (redirection.ExitType == StepVO.EXIT_TYPE_CLICK)
			{
				CurrentTarget = RootManager.Instance.GetTutorialTargetById(new TutorialTarget(redirection.TargetID));

				var dp = RootManager.Instance.MainHudManager.GetTutorialTargetById(new TutorialTarget(redirection.TargetID));

				if (dp != null)
					CurrentTarget = dp;

				// Only this target gets list-select and click forwarding, placed on the HUD target
				// when one was found.
				switch (redirection.TargetID)
				{
					case TutorialTargetRegistry.CHAMPION_EQUIPPED_GEAR_BTN_POWERUP:
						RegisterListCondition();

						if (dp != null)
						{
							dp.AddForwardEventListener(CurrentTarget.TargetEvent, ConditionClickTarget);
						}
						else
						{
							CurrentTarget.AddForwardEventListener(CurrentTarget.TargetEvent, ConditionClickTarget);
						}
						break;
				}

				RootManager.Instance.Stage.TouchEnd += StageTouchHandler;
				RootManager.Instance.Stage.TouchMove += StageTouchMoveHandler;
			}

			// A hint with a list index takes its target out of its current parent before attaching
			// the highlight.
			if (redirection.ListIndex != -1)
				CurrentTarget.RemoveSelf();

			mc_highlight.AttachTarget(CurrentTarget);
			mc_highlight.AlphaTo(1f, 0.5f);

			// With a delay, the manager joins the stage only after Delay through the Waiter.
			// Otherwise it joins the stage at once.
			if (redirection.Delay > 0)
			{
				var w = new Waiter(redirection.Delay, this, RootManager.Instance.Stage.AddChild);
			}
			else
				RootManager.Instance.Stage.AddChild(this);
		}

		private void StageTouchHandler(object sender, TouchEventArgs touchEvent)
		{
			// A touch counts as inside when its target is the target's display object or a direct
			// child of it. Deeper descendants count as outside.
			if (touchEvent.Target != CurrentTarget.DisplayObject && ((DisplayObject)touchEvent.Target).Parent != CurrentTarget.DisplayObject)
			{
				switch (CurrentRedirection.ExitType)
				{
					case StepVO.EXIT_TYPE_CLICK:
						CurrentTarget.RemoveForwardEventListener(CurrentTarget.TargetEvent, ConditionClickTarget);

						break;

					case StepVO.EXIT_TYPE_SELECT:

						break;

					case StepVO.EXIT_TYPE_INTERRUPT:

						break;
				}

				// Fades the highlight over half a second and moves it back under this manager.
				mc_highlight.AlphaTo(0f, 0.5f);
				AddChild(mc_highlight);
			}
		}

		private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
			if (touchEvent.Target != CurrentTarget.DisplayObject && ((DisplayObject)touchEvent.Target).Parent != CurrentTarget.DisplayObject)
			{
				if (CurrentRedirection.ExitType == StepVO.EXIT_TYPE_CLICK)
					CurrentTarget.RemoveForwardEventListener(CurrentTarget.TargetEvent, ConditionClickTarget);

				mc_highlight.AlphaTo(0f, 0.5f);
				AddChild(mc_highlight);
			}
		}

		private void ConditionClickTarget(object sender, TouchEventArgs touchEvent)
		{
			// A click on the target only moves the highlight back under the manager, without
			// fading it.
			AddChild(mc_highlight);
		}

		private void ConditionListSelect(object sender, ListViewItemEventArgs e)
		{
			var path = e.DisplayItem.Path;
			// Tries the parse with both flags set first, then falls back to the default parse of
			// the same path.
			var tt = TutorialTarget.Parse(path, true, true);

			if (tt == null)
				tt = TutorialTarget.Parse(path);

			if (tt.TargetId == CurrentRedirection.TargetID)
			{
				mc_highlight.AlphaTo(0f, 0.5f);
				AddChild(mc_highlight);
			}
		}

		private void ConditionEnterView(object sender, UITutorialEventArgs args)
		{
			if (args.TargetId == CurrentRedirection.TargetID)
			{
				mc_highlight.AlphaTo(0f, 0.5f);
				AddChild(mc_highlight);
			}
		}

		private void RegisterListCondition()
		{
			// The list-select listener is added only for hints with a list index or for the gacha
			// list target.
			if (CurrentRedirection.ListIndex != -1 || CurrentRedirection.TargetID == TutorialTargetRegistry.GACHA_LIST_GACHA)
				CurrentTarget.AddForwardListSelectListener(ConditionListSelect);
		}

		private void UnregisterListCondition()
		{
			CurrentTarget.RemoveForwardListSelectListener(ConditionListSelect);
		}

		public void ClearAllRedirections()
		{
			if (RedirectionStack != null)
			{
				RedirectionStack.Clear();
				// With the queue null, a delayed resolve that is still pending only clears.
				RedirectionStack = null;
			}

			ClearCurrentRedirection();
		}

		private void ClearCurrentRedirection()
		{
			if (CurrentTarget != null)
			{
				CurrentTarget.RemoveForwardEventListener(CurrentTarget.TargetEvent, ConditionClickTarget);
			}

			// Removing a handler that was never added leaves a C# event unchanged, so this is safe
			// for hints that are not click hints.
			RootManager.Instance.Stage.TouchEnd -= StageTouchHandler;
			RootManager.Instance.Stage.TouchMove -= StageTouchMoveHandler;

			mc_highlight.AttachTarget(null);
			mc_highlight.SwapOut();

			if (CurrentRedirection != null)
			{
				if (CurrentRedirection.ExitType == StepVO.EXIT_TYPE_SELECT)
					UnregisterListCondition();

				CurrentRedirection = null;
			}

			if (HasExitCondition)
			{
				// The flag is reset before scheduling, so each setting of it causes exactly one
				// delayed resolve.
				HasExitCondition = false;

				Waiter.CallFunctionWithDelay(0.5f, ResolveRedirectionStack);
			}
		}
	}
}
