/*
 * Accumulates how much of one named energy type a player spends. Register subscribes to the
 * profile's energy-changed event, and each decrease of the configured type adds its size to the
 * leaderboard.
 */
using System;

namespace Game
{
	public class EnergySpentLeaderboard : LeaderboardMatcher
	{
		public string EnergyType
		{
			set
			{
				this.energyType = value;
			}
		}

		public override void Register(PlayerProfileComponent profile, string leaderboardId)
		{
			profile.OnEnergyChanged += new EventHandler<EnergyChangedEventArgs>(this.EnergySpent);
			base.Register(profile, leaderboardId);
		}

		public override void Unregister(PlayerProfileComponent profile)
		{
			profile.OnEnergyChanged -= new EventHandler<EnergyChangedEventArgs>(this.EnergySpent);
			base.Unregister(profile);
		}

		private void EnergySpent(object sender, EnergyChangedEventArgs args)
		{
			// The sender must be the profile itself; any other sender makes this cast throw.
			PlayerProfileComponent playerProfileComponent = (PlayerProfileComponent)sender;
			// Only decreases of the configured type count; gains are ignored. Going from 30 to 24
			// (a delta of -6) adds 6.
			if (args.Delta < 0 && this.energyType == args.ChangedEnergy)
			{
				int value = -args.Delta;
				base.AddValue(playerProfileComponent, value, string.Empty);
			}
		}

		private string energyType;
	}
}
