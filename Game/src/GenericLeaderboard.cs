/*
 * Adds up generic achievements whose name equals the configured string. Each matching event adds
 * its count.
 */
using System;

namespace Game
{
	public class GenericLeaderboard : LeaderboardMatcher
	{
		public override void Register(PlayerProfileComponent profile, string leaderboardId)
		{
			profile.OnGenericAchievement += new PlayerProfileComponent.GenericAchievementDelegate(this.Generic);
			base.Register(profile, leaderboardId);
		}

		public override void Unregister(PlayerProfileComponent profile)
		{
			profile.OnGenericAchievement -= new PlayerProfileComponent.GenericAchievementDelegate(this.Generic);
			base.Unregister(profile);
		}

		public string String
		{
			set
			{
				this.s = value;
			}
		}

		private void Generic(PlayerProfileComponent profile, string s, uint count = 1u)
		{
			// If neither the filter nor the event name is set, both are null, they compare equal,
			// and the event counts.
			if (this.s == s)
			{
				base.AddValue(profile, (int)count, string.Empty);
			}
		}

		private string s;
	}
}
