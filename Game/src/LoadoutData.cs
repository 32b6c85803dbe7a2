/*
 * Holds a champion loadout: champion id and definition, level, tier, boss flag and an optional
 * battle-rating override; level and tier can also be set from zero-based values.
 */
using System.Runtime.CompilerServices;

namespace Game
{
	public class LoadoutData
	{
		private string championId;

		private int level;

		private int tier;

		private bool isBoss;

		/// <summary>
		/// Null until an override is set.
		/// </summary>
		private int? battleRatingOverride;

		public HeroData ChampionDef;

		public string ChampionID
		{
			get { return championId; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.championId = value;
			}
		}

		public int Level
		{
			get { return level; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.level = value;
			}
		}

		public int ZeroBasedLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Stores the one-based level: a zero-based 0 becomes level 1 and 4 becomes 5, and
				// reading Level gives the shifted value.
				this.level = value + 1;
			}
		}

		public int Tier
		{
			get { return tier; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.tier = value;
			}
		}

		public int ZeroBasedTier
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Same shift as ZeroBasedLevel: zero-based tier 2 is stored as tier 3.
				this.tier = value + 1;
			}
		}

		public bool IsBoss
		{
			get { return isBoss; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.isBoss = value;
			}
		}

		public int? BattleRatingOverride
		{
			get { return battleRatingOverride; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.battleRatingOverride = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LoadoutData()
		{
		}
	}
}
