/*
 * A small loadout record of champion id, level, tier and a BR value, which the JObject constructor
 * reads from JSON one key at a time.
 */
using System.Runtime.CompilerServices;

namespace Game
{
	public class LoadoutDataSimplified
	{
		private string championId;

		private int level;

		private int tier;

		private int br;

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

		public int Tier
		{
			get { return tier; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.tier = value;
			}
		}

		public int BR
		{
			get { return br; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.br = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LoadoutDataSimplified()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LoadoutDataSimplified(string _championID, int _level = 1, int _tier = 1, int _br = 0)
		{
		}

		/// <summary>
		/// Reads a loadout from its JSON form in a player's record (the matcher's snapshots), one
		/// key a property; a missing key keeps the property's default.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LoadoutDataSimplified(Newtonsoft.Json.Linq.JObject value)
		{
			// Each key is checked first, so an absent key leaves its field at the default, a null
			// id and zero level, tier and BR; for {"Level": 3} only level becomes 3.
			if (value.ContainsKey("ChampionID"))
				this.championId = (string)value["ChampionID"];
			if (value.ContainsKey("Level"))
				this.level = (int)value["Level"];
			if (value.ContainsKey("Tier"))
				this.tier = (int)value["Tier"];
			if (value.ContainsKey("BR"))
				this.br = (int)value["BR"];
		}
	}
}
