/*
 * Tracks the highest level among a player's gear. At registration and after each gear power-up, it
 * rescans the whole gear collection and overwrites the leaderboard with the result.
 */
using System;

namespace Game
{
	public class GearLevelLeaderboard : LeaderboardMatcher
	{
		public override void Register(PlayerProfileComponent profile, string leaderboardId)
		{
			profile.OnPowerUpGear += this.PowerUp;
			base.Register(profile, leaderboardId);
			this.ComputeLevelValue(profile);
		}

		public override void Unregister(PlayerProfileComponent profile)
		{
			profile.OnPowerUpGear -= this.PowerUp;
			base.Unregister(profile);
		}

		private void PowerUp(object sender, GearInstance gear)
		{
			this.ComputeLevelValue(sender);
		}

		private void ComputeLevelValue(object sender)
		{
			PlayerProfileComponent playerProfileComponent = (PlayerProfileComponent)sender;
			// Because the scan starts at 0, a player with no gear reports 0.
			int maxLevel = 0;
			foreach (GearInstance gear in playerProfileComponent.Gear)
			{
				maxLevel = Math.Max(maxLevel, gear.Level);
			}
			base.SetValue(playerProfileComponent, maxLevel, string.Empty);
		}
	}
}
