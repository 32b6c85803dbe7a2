/*
 * Hooks a profile's achievement-completed event at registration and passes each event's count to
 * the base AddValue for that profile; Unregister removes the same handler.
 */
namespace Game
{
	/// <summary>
	/// Adds the event's Count, so one event can add more than one.
	/// </summary>
	public class AchievementCompletedLeaderboard : LeaderboardMatcher
	{
		public override void Register(PlayerProfileComponent profile, string leaderboardId)
		{
			profile.OnCompletedAchievement += this.CompletedAchievement;
			base.Register(profile, leaderboardId);
		}

		public override void Unregister(PlayerProfileComponent profile)
		{
			profile.OnCompletedAchievement -= this.CompletedAchievement;
			base.Unregister(profile);
		}

		private void CompletedAchievement(object sender, AchievementArgs args)
		{
			// The sender must be the profile itself, since it is cast directly.
			PlayerProfileComponent playerProfileComponent = (PlayerProfileComponent)sender;
			int value = args.Count;
			base.AddValue(playerProfileComponent, value, string.Empty);
		}
	}
}
