using System.Globalization;

namespace Game
{
	/// <summary>
	/// Names an equipable: the hero it belongs to, its name, its rarity and its level, written as
	/// "hero.name.rarity.level" in the reward codes (the '.' the codes' kinds are separated with).
	/// </summary>
	public class EquipableId
	{
		public string HeroId { get; private set; }
		public string EquipableName { get; private set; }
		public string Rarity { get; private set; }
		public int Level { get; private set; }

		/// <summary>
		/// The equipable a reward code names ("hero.name.rarity.level"; missing parts are empty,
		/// a missing or unreadable level is 0).
		/// </summary>
		public EquipableId(string code)
		{
			string[] parts = (code ?? string.Empty).Split('.');
			HeroId = parts.Length > 0 ? parts[0] : string.Empty;
			EquipableName = parts.Length > 1 ? parts[1] : string.Empty;
			Rarity = parts.Length > 2 ? parts[2] : string.Empty;
			int level;
			Level = parts.Length > 3 && int.TryParse(parts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out level) ? level : 0;
		}

		/// <summary>
		/// The equipable of that name, rarity and level (no hero).
		/// </summary>
		public EquipableId(string equipableName, string rarity, int level)
		{
			HeroId = string.Empty;
			EquipableName = equipableName;
			Rarity = rarity;
			Level = level;
		}

		public override string ToString()
		{
			return string.Join(".", HeroId, EquipableName, Rarity, Level.ToString(CultureInfo.InvariantCulture));
		}
	}
}
