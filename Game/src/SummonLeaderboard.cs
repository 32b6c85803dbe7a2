/*
 * Counts summons. Registration chains a handler onto the profile's hero-reward callback, and each
 * call adds one to the leaderboard whatever reward was given.
 */
using System;

namespace Game
{
	public class SummonLeaderboard : LeaderboardMatcher
	{
		public override void Register(PlayerProfileComponent profile, string leaderboardId)
		{
			profile.MyHeroReward = (Action<PlayerProfileComponent, HeroReward>)Delegate.Combine(profile.MyHeroReward, new Action<PlayerProfileComponent, HeroReward>(this.Summon));
			base.Register(profile, leaderboardId);
		}

		public override void Unregister(PlayerProfileComponent profile)
		{
			// Delegate.Remove drops only the last matching entry, so a matcher registered twice
			// must be unregistered twice.
			profile.MyHeroReward = (Action<PlayerProfileComponent, HeroReward>)Delegate.Remove(profile.MyHeroReward, new Action<PlayerProfileComponent, HeroReward>(this.Summon));
			base.Unregister(profile);
		}

		private void Summon(PlayerProfileComponent profile, HeroReward result)
		{
			base.AddValue(profile, 1, string.Empty);
		}
	}
}
