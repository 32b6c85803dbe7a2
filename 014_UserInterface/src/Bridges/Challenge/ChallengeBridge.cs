using Game;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Bridges.Challenge
{
	/// <summary>
	/// Challenges are grouped by chapter. The outer list of _challengeItems matches chapterIndex
	/// and the inner list matches itemIndex, as ClaimReward(chapterIndex, itemIndex) expects.
	/// </summary>
	public class ChallengeBridge : Bridge
	{
		/// <summary>
		/// The bridge the UI root registered for this type.
		/// </summary>
		public static ChallengeBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(ChallengeBridge)) as ChallengeBridge; } }

		private const int NUM_PER_CHAPTER = 8;
		private List<List<ChallengeItemVO>> _challengeItems;
		private List<AchievementData> _rawDataList;
		private AchievementComponent _achievementCmp;
		private Action rawDataInitCallback;

		private List<List<ChallengeItemVO>> challengeItems { set { } }
		/// <summary>
		/// The challenges by chapter, then by position in the chapter.
		/// </summary>
		public List<List<ChallengeItemVO>> ChallengeVOList { get { return _challengeItems; } }
		private List<AchievementData> rawDataList { set { } }
		public bool IsInit { get; }

		public override void Destroy()
		{
		}

		private void ProfileInitializedHandler(object sender, AchievementComponent.AchivementEventArgs e)
		{
		}

		public void ParseRawData()
		{
		}

		public void InitRawData(Action callback)
		{
		}

		public void ClaimReward(int chapterIndex, int itemIndex)
		{
		}

		/// <summary>
		/// The callback may be omitted, since it defaults to null.
		/// </summary>
		public void ClaimReward(ChallengeItemVO itemVo, Action<UserInterfaceRequestResponse> callback = null)
		{
		}

		/// <summary>
		/// popsCurrentMenu defaults to true. Pass false to keep the current menu open.
		/// </summary>
		public void MissionRedirection(ChallengeItemVO itemVO, bool popsCurrentMenu = true)
		{
		}

		private void Parse()
		{
		}

		private void RedirectToShop(int shopTab)
		{
		}

		public void DebugCompleteActiveChallenge(Action<UserInterfaceRequestResponse> callback = null)
		{
		}

		public void DebugClaimAllRequest()
		{
		}

		public void DebugResetAchievements()
		{
		}

		public void DebugCompleteAchievement(AchievementType achievementType, string id, Action<UserInterfaceRequestResponse> callback)
		{
		}
	}
}
