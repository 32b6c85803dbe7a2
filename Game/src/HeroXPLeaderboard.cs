/*
 * Hooks a profile's hero-XP event at registration and passes each nonzero XP amount to the base
 * AddValue for that profile; Unregister detaches it.
 */
namespace Game
{
	/// <summary>
	/// Accumulates XP added to heroes.
	/// </summary>
	public class HeroXPLeaderboard : LeaderboardMatcher
	{
		public override void Register(PlayerProfileComponent profile, string leaderboardId)
		{
			profile.OnHeroAddedXP += this.AddedXP;
			base.Register(profile, leaderboardId);
		}

		public override void Unregister(PlayerProfileComponent profile)
		{
			profile.OnHeroAddedXP -= this.AddedXP;
			base.Unregister(profile);
		}

		private void AddedXP(object sender, HeroAddXPEventArgs args)
		{
			// The sender is cast directly, so it must be the profile that raised the event.
			PlayerProfileComponent playerProfileComponent = (PlayerProfileComponent)sender;
			// Events with no change add nothing.
			if (args.AddedXP != 0)
			{
				base.AddValue(playerProfileComponent, args.AddedXP, string.Empty);
			}
		}
	}
}
