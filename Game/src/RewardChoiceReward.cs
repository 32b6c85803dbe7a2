using System.Collections.Generic;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// This holds a choice setup: a category, the candidate rewards, how many choices to offer and
	/// how many to pick. Give leaves the player a pending choice among the offered rewards.
	/// </summary>
	public class RewardChoiceReward : LevelRewardData
	{
		private string choiceCategory;
		public string ChoiceCategory { set { choiceCategory = value; } }
		private List<LevelRewardData> rewardsToChooseFrom;
		public List<LevelRewardData> RewardsToChooseFrom { set { rewardsToChooseFrom = value; } }
		private int numberOfRewardsToChoose;
		public int NumberOfRewardsToChoose { set { numberOfRewardsToChoose = value; } }
		private int numberOfChoicesToOffer;
		public int NumberOfChoicesToOffer { set { numberOfChoicesToOffer = value; } }

		/// <summary>
		/// NumberOfChoicesToOffer of the candidates, picked at random, become a pending choice of the
		/// player, who keeps NumberOfRewardsToChoose of them.
		/// </summary>
		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			List<LevelRewardData> offered = new List<LevelRewardData>(rewardsToChooseFrom ?? new List<LevelRewardData>());
			while (offered.Count > numberOfChoicesToOffer)
				offered.RemoveAt(GameRandom.NonDeterministic.Next(0, offered.Count));
			player.AddPendingRewardChoice(new PendingRewardChoice { Category = choiceCategory, NumberOfRewardsToChoose = numberOfRewardsToChoose, RewardsToChoose = offered });
		}
	}
}
