/*
 * Counts the missions a player completes that match a configured filter. Register subscribes to
 * the profile's end-mission event, and each qualifying mission adds one to the leaderboard. The
 * filter fields are read at every event, so changing them affects only later missions.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	public class CompletedMissionLeaderboard : LeaderboardMatcher
	{
		public LevelType LevelType
		{
			set
			{
				this.filterType = value;
			}
		}

		public int? Mission
		{
			set
			{
				this.filterMission = value;
			}
		}

		public string Scenario
		{
			set
			{
				this.filterScenario = value;
			}
		}

		public override void Register(PlayerProfileComponent profile, string leaderboardId)
		{
			profile.OnEndMission += this.EndMission;
			base.Register(profile, leaderboardId);
		}

		public override void Unregister(PlayerProfileComponent profile)
		{
			profile.OnEndMission -= this.EndMission;
			base.Unregister(profile);
		}

		public void EndMission(PlayerProfileComponent profile, MissionState state, List<LevelRewardData> rewards, MissionResult.Status status, bool useSpeedStone = false)
		{
			MissionState data = state;
			// A mission counts only if it succeeded, no tutorial step is active and its level type
			// matches. A null mission number or scenario matches any value. Mission 3 is compared
			// as the string "3".
			if (status == MissionResult.Status.Success && TutorialController.Instance.CurrentStep == null && data.LevelType == this.filterType && (this.filterMission == null || data.Mission == this.filterMission.ToString()) && (this.filterScenario == null || data.Scenario == this.filterScenario))
			{
				base.AddValue(profile, 1, string.Empty);
			}
		}

		private LevelType filterType;

		private int? filterMission = null;

		private string filterScenario = null;
	}
}
