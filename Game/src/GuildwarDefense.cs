/*
 * Holds a guild-war defense setup: two hero loadout lists, each with its leader trait index, plus
 * a developer flag. The lists and the flag can only be written here, while the index fields are
 * public.
 */
using System.Collections.Generic;
using Ixtarex.Util;
using Newtonsoft.Json;
using Ixtarex.Engine;

namespace Game
{
	public class GuildwarDefense
	{
		private List<LoadoutDataSimplified> heroesDefense;

		public int LeaderTraitIdxDefense;

		private List<LoadoutDataSimplified> heroesDefense2;

		public int LeaderTraitIdxDefense2;

		private bool isDev;

		public List<LoadoutDataSimplified> HeroesDefenseList
		{
			set
			{
				this.heroesDefense = value;
			}
		}

		public List<LoadoutDataSimplified> HeroesDefenseList2
		{
			set
			{
				this.heroesDefense2 = value;
			}
		}

		public bool IsDeveloper
		{
			set
			{
				this.isDev = value;
			}
		}
	}
}
