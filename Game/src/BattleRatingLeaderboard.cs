/*
 * Keeps a leaderboard equal to the player's battle rating. Register chains a handler onto the
 * profile's post-loadout callback, and each time that callback fires, the current rating
 * overwrites the stored value rather than adding to it.
 */
using System;

namespace Game
{
	public class BattleRatingLeaderboard : LeaderboardMatcher
	{
		public override void Register(PlayerProfileComponent profile, string leaderboardId)
		{
			profile.PostPlayerLoadout = (Action<PlayerProfileComponent>)Delegate.Combine(profile.PostPlayerLoadout, new Action<PlayerProfileComponent>(this.PostBattleRatingHandler));
			base.Register(profile, leaderboardId);
		}

		public override void Unregister(PlayerProfileComponent profile)
		{
			// Delegate.Remove matches by target and method, so a new delegate for the same handler
			// unhooks the one chained in Register.
			profile.PostPlayerLoadout = (Action<PlayerProfileComponent>)Delegate.Remove(profile.PostPlayerLoadout, new Action<PlayerProfileComponent>(this.PostBattleRatingHandler));
			base.Unregister(profile);
		}

		private void PostBattleRatingHandler(PlayerProfileComponent profile)
		{
			base.SetValue(profile, profile.BattleRating, string.Empty);
		}
	}
}
