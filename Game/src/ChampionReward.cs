using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// A coupon's champion reward: the champion of that id (from the champions table) joins the
	/// player's heroes, with the given outfit (none: null), locked when asked.
	/// </summary>
	public class ChampionReward : LevelRewardData
	{
		public string Outfit { get; private set; }
		public bool IsLocked { get; private set; }

		public ChampionReward(string championId, string outfit, bool isLocked)
			: base(championId, 1, default(TrackingSource))
		{
			Outfit = outfit;
			IsLocked = isLocked;
		}

		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			HeroData data = player.GameDatabase.Heroes.FirstOrDefault(h => h.HeroID == Id);
			if (data == null)
				return;
			HeroDef hero = player.GameDatabase.GetHeroDefByClass(data.CharacterClass);
			hero.HeroID = Id;
			hero.IsLocked = IsLocked;
			if (heroes != null)
			{
				heroes.Add(hero);
				return;
			}
			player.Heroes.Add(hero);
			player.AcquireHero(hero, DateTime.Now);
		}
	}
}
