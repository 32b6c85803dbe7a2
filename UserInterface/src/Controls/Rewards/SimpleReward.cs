/*
 * Declares a Sprite that shows one reward, built from a RewardVO with an icon scale defaulting to
 * 1 and a font size defaulting to 50. Amount and RewardVO are write-only properties. PlayAnimation
 * sits beside OnRewardAnimationStep, which takes an ITween and a param object.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Media;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Controls.Rewards
{
    	public class SimpleReward : Sprite, IFastAccess
	{
		private int _amount;
		private QuestRewardItem mc_reward;
		/// <summary>
		/// Setter only, so callers can assign the amount but cannot read it back through this
		/// property.
		/// </summary>
		public int Amount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public RewardVO RewardVO
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Get-only auto-property, so it can be assigned only inside the constructor.
		/// </summary>
		public QuestRewardItem AssetReward
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		/// <summary>
		/// Static, so every SimpleReward shares this single map.
		/// </summary>
		private static global::System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SimpleReward(RewardVO rewardVO, float iconScale = 1f, int fontSize = 50)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PlayAnimation()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRewardAnimationStep(ITween tween, object param)
		{
		}
	}
}
