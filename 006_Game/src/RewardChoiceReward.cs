using System.Collections.Generic;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// This holds a choice setup: a category, the candidate rewards, how many choices to offer and
	/// how many to pick. Give changes nothing on the profile and records no event.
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

		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
		}
	}
}
