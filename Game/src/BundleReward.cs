/*
 * Hands out a list of rewards as one, passing every Give argument on to each reward in the order
 * that RewardNewHeroesFirst returns.
 */
using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using TrackingStatsType = Ixtarex.DeltaDNA.GameState.Items.Item.StatsType;
using Game.Tracking;

namespace Game
{
	public class BundleReward : LevelRewardData
	{
		List<LevelRewardData> rewards;
		public List<LevelRewardData> Rewards { set { rewards = value; } }

		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			rewards.RewardNewHeroesFirst().ForEach(r => { r.Give(player, heroes, isBonusAllowed, isAutoClaim: isAutoClaim, msg: msg); });
		}
	}
}
