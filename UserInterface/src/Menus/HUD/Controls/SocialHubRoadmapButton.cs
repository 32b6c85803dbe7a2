/*
 * Declares a button, visible only inside its assembly, that holds roadmap progress in public
 * fields (phase and milestone indices, a milestone tab, a goal and an achievement) beside private
 * display parts and four tweens. Its flags and animation settings come in through write-only
 * properties, and RefreshData takes a RootManager.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.Tutorial;
using UserInterface.Managers;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.HUD.Controls
{
	internal class SocialHubRoadmapButton : Control, IHasRedDot, IFastAccess
	{
		private bool AnimateOnMouseEvents;

		protected ITween tween_press;

		protected ITween tween_release;

		protected ITween tween_over;

		protected ITween tween_out;

		private bool _allGoalsComplete;

		/// <summary>
		/// These are plain public fields with no property around them. Any caller can overwrite
		/// them, and no code in this class runs when that happens.
		/// </summary>
		public int PhaseIndex;

		public MilestoneTab MilestoneData;

		public int MilestoneIndex;

		/// <summary>
		/// The two entries are typed differently: the uncompleted one is a GoalData, while the
		/// unclaimed one is an AchievementData.
		/// </summary>
		public GoalData UncompletedGoal;

		public AchievementData UnclaimedGoal;

		/// <summary>
		/// Each of the four tweens has an int duration field, while scale fields exist for press
		/// and release only.
		/// </summary>
		private int _pressAnimationDuration;

		private int _releaseAnimationDuration;

		private int _overAnimationDuration;

		private int _outAnimationDuration;

		private float _pressAnimationScale;

		private float _releaseAnimationScale;

		private Sprite mc_holder;

		private Sprite mc_hitzone;

		private NewsIcon mc_news;

		private BitmapBase mc_background;

		private Sprite mc_content;

		private Sprite mc_rewardHolder;

		private TextBase tf_rewardAmount;

		private TextBase tf_description;

		private TextBase tf_title;

		private TutorialHighlight mc_pulse;

		private TextBase tf_missionComplete;

		/// <summary>
		/// Being static, this map is shared by every instance of this class rather than kept per
		/// button.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public bool AllGoalsComplete
		{
			set
			{
			}
		}

		/// <summary>
		/// Declared nullable, so a caller can pass null as well as a rectangle.
		/// </summary>
		public Rectangle? AnimationBounds
		{
			set
			{
			}
		}

		public int PressAnimationDuration
		{
			set
			{
			}
		}

		public int ReleaseAnimationDuration
		{
			set
			{
			}
		}

		public int OverAnimationDuration
		{
			set
			{
			}
		}

		public int OutAnimationDuration
		{
			set
			{
			}
		}

		public float PressAnimationScale
		{
			set
			{
			}
		}

		public float ReleaseAnimationScale
		{
			set
			{
			}
		}

		public NewsIcon AssetRedDot
		{
			set
			{
			}
		}

		public bool ShowRedDot
		{
			set
			{
			}
		}

		public bool HasUnclaimedReward
		{
			set
			{
			}
		}

		public Sprite RoadmapButton
		{
			set
			{
			}
		}

		public SocialHubRoadmapButton()
		{
		}

		public override void Dispose()
		{
		}

		/// <summary>
		/// The only virtual animation method here, so a subclass can override the reset but not the
		/// four non-virtual animations.
		/// </summary>
		protected virtual void ResetAnimation()
		{
		}

		protected void PressAnimation()
		{
		}

		protected void ReleaseAnimation()
		{
		}

		protected void OverAnimation()
		{
		}

		protected void OutAnimation()
		{
		}

		private void ContentTouchOutHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		private void ContentTouchOverHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		private void ContentTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		private void ContentTouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		public void DisplayPulse()
		{
		}

		public void RemovePulse()
		{
		}

		public void RefreshData(RootManager root)
		{
		}

		private void PressTweenCompleteHandler(ITween tween, object param)
		{
		}

		private void ReleaseTweenCompleteHandler(ITween tween, object param)
		{
		}

		/// <summary>
		/// Implemented explicitly, so it is reachable only through an IFastAccess reference.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
