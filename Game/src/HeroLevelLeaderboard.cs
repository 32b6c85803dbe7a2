/*
 * Tracks the highest level among a player's heroes. Registration and each evolve, level-up or
 * unlock-fragment change rescan all owned heroes and unlocked fragments, then overwrite the
 * leaderboard.
 */
using System;

namespace Game
{
	public class HeroLevelLeaderboard : LeaderboardMatcher
	{
		public override void Register(PlayerProfileComponent profile, string leaderboardId)
		{
			profile.OnEvolveHero += this.EvolveHero;
			profile.OnHeroLevelUp += this.HeroLevelUp;
			profile.HeroUnlockFragmentsChanged += this.ComputeLevelValue;
			base.Register(profile, leaderboardId);
			this.ComputeLevelValue(profile);
		}

		public override void Unregister(PlayerProfileComponent profile)
		{
			profile.OnEvolveHero -= this.EvolveHero;
			profile.OnHeroLevelUp -= this.HeroLevelUp;
			profile.HeroUnlockFragmentsChanged -= this.ComputeLevelValue;
			base.Unregister(profile);
		}

		private void EvolveHero(object sender, HeroDef hero, int numSkillUps)
		{
			this.ComputeLevelValue(sender);
		}

		private void HeroLevelUp(object sender, HeroLevelUpEventArgs args)
		{
			this.ComputeLevelValue(sender);
		}

		private void ComputeLevelValue(object sender)
		{
			PlayerProfileComponent playerProfileComponent = (PlayerProfileComponent)sender;
			// Because the scan starts at -1, a player with no heroes and no unlocked fragments
			// reports -1.
			int maxLevel = -1;
			playerProfileComponent.ForAllHeroesOwned(delegate(HeroDef hero)
			{
				maxLevel = Math.Max(maxLevel, hero.Level);
			});
			playerProfileComponent.ForAllUnlockedFragments(delegate(HeroDef hero)
			{
				// A hero unlocked only by fragments counts as level 0, so a player with nothing
				// but fragments reports 0.
				maxLevel = Math.Max(maxLevel, 0);
			});
			base.SetValue(playerProfileComponent, maxLevel, string.Empty);
		}
	}
}
