using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Tracking;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest.VO;

namespace UserInterface.Bridges.Quest
{
	/// <summary>
	/// The MOBA progression's side of the quests: the achievement component they read, the MOBA
	/// kinds' achievements, and the claims of their rewards.
	/// </summary>
	public partial class QuestBridge
	{
		public AchievementComponent GetAchievementComponent()
		{
			return _questComponent;
		}

		/// <summary>
		/// Every achievement of the component's lists.
		/// </summary>
		public List<AchievementData> AllAchievements
		{
			get { return _questComponent.achievements; }
		}

		/// <summary>
		/// The quests of the achievements the player completed and has not claimed, each with its
		/// rewards.
		/// </summary>
		public List<QuestVO> CompletableActiveAchievements()
		{
			return AllAchievements.Where(a => a.status == AchievementStatus.CLAIMABLE).Select(a =>
			{
				QuestVO quest = new QuestVO(a);
				quest.Rewards = (a.Rewards ?? new List<LevelRewardData>()).Select(InventoryBridge.Instance.BuildRewardVO).ToList();
				return quest;
			}).ToList();
		}

		/// <summary>
		/// The achievements of that MOBA kind, in the order of their demands.
		/// </summary>
		public List<AchievementData> AchievementsForThresholdType(string type)
		{
			return AllAchievements.Where(a => a.GetAchievementType() == type).OrderBy(a => a.RequiredAmount).ToList();
		}

		/// <summary>
		/// The index, among that kind's achievements, of the first one the player has not claimed;
		/// -1 when every one is claimed.
		/// </summary>
		public int GetActiveAchievementDataIndex(string type)
		{
			return AchievementsForThresholdType(type).FindIndex(a => a.status != AchievementStatus.CLAIMED);
		}

		/// <summary>
		/// Claims the achievement for the player: its rewards are given and it is marked claimed
		/// (nothing when it is not completed). The rank and player name who claims it.
		/// </summary>
		public void SendRequestRanked(string id, int rank, string playerId)
		{
			AchievementData data;
			if (_questComponent.achievementsMap.TryGetValue(id, out data))
				_questComponent.ClaimAchievement(_questComponent.GetListType(data), id, null);
		}

		/// <summary>
		/// The player has chosen from the pending reward choices at that progress: each choice gives
		/// the rewards it lets choose, in order, and leaves the pending list; then the achievement is
		/// claimed.
		/// </summary>
		public void SendRequestSelectionReward(IList<PendingRewardChoice> choices, string id, int progress)
		{
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			foreach (PendingRewardChoice choice in choices.ToList())
			{
				foreach (LevelRewardData reward in (choice.RewardsToChoose ?? new List<LevelRewardData>()).Take(System.Math.Max(choice.NumberOfRewardsToChoose, 1)))
					reward.Give(profile);
				choices.Remove(choice);
			}
			SendRequestRanked(id, progress, profile.FedId.Username);
		}

		/// <summary>
		/// Completes the achievement for the player at once (a debug request): its progress reaches
		/// what it requires.
		/// </summary>
		public void SendRequestCompleteAchievement(string id)
		{
			AchievementData data;
			if (!_questComponent.achievementsMap.TryGetValue(id, out data))
				return;
			AchievementState state = PlayerProfileComponent.Instance.GetAchievementByType(data, _questComponent.GetListType(data));
			if (state != null)
				state.progression = state.RequiredAmount;
		}
	}
}
