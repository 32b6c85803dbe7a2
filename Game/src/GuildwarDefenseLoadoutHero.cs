using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A hero the guild-war defense loadout may hold: its skills by id, each with the value the loadout
	/// snapshot lists for it.
	/// </summary>
	public class GuildwarDefenseLoadoutHero
	{
		public Dictionary<string, string> skills = new Dictionary<string, string>();

		/// <summary>
		/// Whether the loadout's hero is one the player holds.
		/// </summary>
		public static bool Exists(GuildwarDefenseLoadoutSection.Info info)
		{
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			return info != null && !string.IsNullOrEmpty(info.heroId) && profile != null && profile.Heroes != null && profile.Heroes.Exists(hero => hero.HeroID == info.heroId);
		}
	}
}
