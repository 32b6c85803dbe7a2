/*
 * Base for leaderboard trackers. Register stores the leaderboard id, and subclasses report through
 * SetValue or AddValue, which send that id plus an optional suffix to the profile. Subclasses that
 * compute a value at registration do so after base.Register, once the id is set.
 */
namespace Game
{
	public class LeaderboardMatcher
	{
		public virtual void Register(PlayerProfileComponent profile, string leaderboardId)
		{
			this.LeaderboardId = leaderboardId;
		}

		/// <summary>
		/// Nothing is undone here, and the stored id is kept.
		/// </summary>
		public virtual void Unregister(PlayerProfileComponent profile)
		{
		}

		protected string LeaderboardId
		{
			set
			{
				this.leaderboardId = value;
			}
		}

		protected void SetValue(PlayerProfileComponent profile, int value, string suffix = "")
		{
			profile.SetLeaderboardValue(this.leaderboardId + suffix, value, false);
		}

		protected void AddValue(PlayerProfileComponent profile, int value, string suffix = "")
		{
			profile.AddLeaderboardValue(this.leaderboardId + suffix, value);
		}

		private string leaderboardId;
	}
}
