/*
 * Declares a button, visible only inside its assembly, that holds a ChallengeItemVO together with
 * reward display parts (icon, champion-shard portrait, amount text, currency background), title
 * and description texts, a pulse highlight and four tweens. Most settings come in through
 * write-only properties, so callers cannot read them back. The claim button is the one part
 * callers can read, and only this class can replace it.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Collections.Generic;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.Tutorial;
using UserInterface.Managers;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.HUD.Controls
{
	internal class SocialHubChallengeButton : Control, IHasRedDot, IFastAccess
	{
		/// <summary>
		/// Four tweens are kept, one each for press, release, over and out. Each has an int
		/// duration field, while scale fields exist for press and release only, so over and out
		/// carry no scale of their own.
		/// </summary>
		protected ITween tween_press;

		protected ITween tween_release;

		protected ITween tween_over;

		protected ITween tween_out;

		private bool AnimateOnMouseEvents;

		private int _pressAnimationDuration;

		private int _releaseAnimationDuration;

		private int _overAnimationDuration;

		private int _outAnimationDuration;

		private float _pressAnimationScale;

		private float _releaseAnimationScale;

		private ChallengeItemVO _challengeItemVo;

		private Sprite mc_holder;

		private Sprite mc_hitzone;

		private NewsIcon mc_news;

		private BitmapBase mc_background;

		private Sprite mc_content;

		private Sprite mc_rewardHolder;

		private BitmapBase mc_rewardIcon;

		private ChampionShardsPortraitItem mc_championShardPortrait;

		private TextBase tf_rewardAmount;

		private BitmapBase mc_currencyBackground;

		private TextBase tf_description;

		private TextBase tf_title;

		private TutorialHighlight mc_pulse;

		private TextBase tf_missionComplete;

		/// <summary>
		/// Being static, this map is shared by every instance of this class rather than kept per
		/// button.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public string DescriptionID
		{
			set
			{
			}
		}

		public string Description
		{
			set
			{
			}
		}

		/// <summary>
		/// Readable by any caller; the private setter means only this class can swap the claim
		/// button for another.
		/// </summary>
		public VFXButton ClaimButton
		{
			get
			{
				return _claimButton;
			}
			private set
			{
				_claimButton = value;
			}
		}
		private VFXButton _claimButton;

		public Sprite ChallengeButton
		{
			set
			{
			}
		}

		public bool HasUnclaimedChallange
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

		public ChallengeItemVO ChallengeItemVo
		{
			set
			{
			}
		}

		public SocialHubChallengeButton()
		{
		}

		public override void Dispose()
		{
		}

		/// <summary>
		/// The only virtual animation method here, so a subclass can override the reset but not the
		/// press, release, over or out animations, which are non-virtual.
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

		private void MainChallengeButton_TouchOut(object sender, TouchEventArgs touchEvent)
		{
		}

		private void MainChallengeButton_TouchOver(object sender, TouchEventArgs touchEvent)
		{
		}

		private void MainChallengeButton_TouchEnd(object sender, TouchEventArgs touchEvent)
		{
		}

		private void MainChallengeButton_TouchBegin(object sender, TouchEventArgs touchEvent)
		{
		}

		public void DisplayPulse()
		{
		}

		public void RemovePulse()
		{
		}

		private void GearItemTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		public void RefreshReward()
		{
		}

		/// <summary>
		/// Takes the finished tween and a parameter object, the same shape as
		/// ReleaseTweenCompleteHandler.
		/// </summary>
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
