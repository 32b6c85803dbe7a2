/*
 * Extends a league row with the end of its rank range and a reward share taken from a spending
 * event. When the league index is in range, the event's rewards replace the base ones.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using static Game.PlayerProfileComponent;

namespace UserInterface.Bridges.AsyncPVP.VO
{
	public class CurrencyEventLeagueVO : ArenaLeagueVO
	{
		private int rankTo;
		private float percent;

		public int RankTo
		{
			set { rankTo = value; }
		}

		public float Percent
		{
			set { percent = value; }
		}

		public CurrencyEventLeagueVO(ArenaTableComponent.LeagueInfo data, SpendingEventInfo currencyEvent, int leagueIndex, InventoryBridge inventoryBridge)
			: base(data)
		{
			// int.MaxValue marks an open-ended league, which shows MinimumRank instead. data must
			// not be null: the base constructor returns early on null, but this line reads it.
			RankTo = (data.rankTo == int.MaxValue) ? data.MinimumRank : data.rankTo;
			if (leagueIndex < currencyEvent.leagueData.Count)
			{
				// The index selects the key at that position in the dictionary's enumeration
				// order; a negative index throws.
				string id = currencyEvent.leagueData.Keys.ElementAt(leagueIndex);
				LeagueData leagueData = currencyEvent.leagueData[id];
				// The ratio is in ten-thousandths, so 2500 gives 0.25.
				Percent = (float)leagueData.rewardRatio / 10000f;
				List<RewardVO> rewardList = new List<RewardVO>();
				foreach (LevelRewardData reward in leagueData.rewards)
				{
					rewardList.Add(inventoryBridge.BuildRewardVO(reward));
				}
				Rewards = rewardList;
			}
		}
	}
}
