using Game;
using System;
using System.Collections.Generic;
using System.Linq;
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

		private List<List<ChallengeItemVO>> challengeItems { set { _challengeItems = value; } }
		/// <summary>
		/// The challenges by chapter, then by position in the chapter.
		/// </summary>
		public List<List<ChallengeItemVO>> ChallengeVOList { get { return _challengeItems; } }
		/// <summary>
		/// The challenges' data as the achievements give it: parsed into the chapters, then the
		/// callback of InitRawData runs.
		/// </summary>
		private List<AchievementData> rawDataList { set { _rawDataList = value; ParseRawData(); rawDataInitCallback?.Invoke(); } }
		public bool IsInit { get; }

		public override void Destroy()
		{
		}

		private void ProfileInitializedHandler(object sender, AchievementComponent.AchievementEventArgs e)
		{
		}

		public void ParseRawData()
		{
			Parse();
		}

		/// <summary>
		/// Reads the challenges from the achievements; the callback runs once they are parsed.
		/// </summary>
		public void InitRawData(Action callback)
		{
			rawDataInitCallback = callback;
			_achievementCmp = AchievementComponent.Instance;
			_achievementCmp.GetAchievementData(data => rawDataList = data, AchievementType.Challenge);
		}

		public void ClaimReward(int chapterIndex, int itemIndex)
		{
			// The challenge at that place of its chapter; a place past the chapters claims nothing.
			ClaimReward(_challengeItems.ElementAtOrDefault(chapterIndex)?.ElementAtOrDefault(itemIndex));
		}

		/// <summary>
		/// The callback may be omitted, since it defaults to null.
		/// </summary>
		public void ClaimReward(ChallengeItemVO itemVo, Action<UserInterfaceRequestResponse> callback = null)
		{
			if (itemVo != null && _achievementCmp != null)
			{
				_achievementCmp.ClaimAchievement(AchievementType.Challenge, itemVo.Id, callback);
			}
		}

		/// <summary>
		/// popsCurrentMenu defaults to true. Pass false to keep the current menu open.
		/// </summary>
		public void MissionRedirection(ChallengeItemVO itemVO, bool popsCurrentMenu = true)
		{
		}

		/// <summary>
		/// The challenges in their order, NUM_PER_CHAPTER a chapter, each knowing its chapter and
		/// its place in it.
		/// </summary>
		private void Parse()
		{
			List<List<ChallengeItemVO>> chapters = new List<List<ChallengeItemVO>>();
			for (int i = 0; i < _rawDataList.Count; ++i)
			{
				if (i % NUM_PER_CHAPTER == 0)
					chapters.Add(new List<ChallengeItemVO>());
				chapters[chapters.Count - 1].Add(new ChallengeItemVO(_rawDataList[i], InventoryBridge.Instance) { ChapterId = i / NUM_PER_CHAPTER, Index = i % NUM_PER_CHAPTER });
			}
			challengeItems = chapters;
		}

		private void RedirectToShop(int shopTab)
		{
		}

		public void DebugCompleteActiveChallenge(Action<UserInterfaceRequestResponse> callback = null)
		{
			AchievementComponent.CompleteActiveChallengeDebug(callback);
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
