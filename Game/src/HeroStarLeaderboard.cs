/*
 * Counts how many owned heroes have at least the configured number of stars. Registration and each
 * hero-added or hero-evolved event recount every owned hero and overwrite the leaderboard.
 */
namespace Game
{
	public class HeroStarLeaderboard : LeaderboardMatcher
	{
		public int NeededStar
		{
			set
			{
				this.starsFilter = value;
			}
		}

		public override void Register(PlayerProfileComponent profile, string leaderboardId)
		{
			profile.OnAddHero += this.AddHero;
			profile.OnEvolveHero += this.EvolveHero;
			base.Register(profile, leaderboardId);
			this.ComputeLevelValue(profile);
		}

		public override void Unregister(PlayerProfileComponent profile)
		{
			profile.OnAddHero -= this.AddHero;
			profile.OnEvolveHero -= this.EvolveHero;
			base.Unregister(profile);
		}

		private void EvolveHero(object sender, HeroDef hero, int numSkillUps)
		{
			this.ComputeLevelValue(sender);
		}

		private void AddHero(object sender, HeroDef hero)
		{
			this.ComputeLevelValue(sender);
		}

		private void ComputeLevelValue(object sender)
		{
			PlayerProfileComponent playerProfileComponent = (PlayerProfileComponent)sender;
			int count = 0;
			playerProfileComponent.ForAllHeroesOwned(delegate(HeroDef hero)
			{
				// With NeededStar set to 3, heroes with 2, 3 and 5 stars give a count of 2. If
				// NeededStar is never set, the filter stays 0.
				if (hero.Star >= this.starsFilter)
				{
					count++;
				}
			});
			base.SetValue(playerProfileComponent, count, string.Empty);
		}

		private int starsFilter;
	}
}
