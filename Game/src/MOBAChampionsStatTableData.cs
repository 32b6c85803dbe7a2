using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A champion's arena stats from the MOBA "Champions" table: one column per champion, one row per
	/// stat (the stat's name in column 0). A row named "&lt;Stat&gt;_PerLevel" holds the stat's increment
	/// per level; the other rows hold the starting value.
	/// </summary>
	public class MOBAChampionsStatTableData
	{
		private Stats baseStats = new Stats();

		public Stats BaseStats
		{
			get { return baseStats; }
		}

		/// <summary>
		/// Reads the champion of this column into its starting stats and its per-level increments;
		/// rows naming no stat are skipped.
		/// </summary>
		public static void Parse(Database.Table table, int column, out MOBAChampionsStatTableData startingStats, out MOBAChampionsStatTableData perLevelStats)
		{
			const string perLevelSuffix = "_PerLevel";

			startingStats = new MOBAChampionsStatTableData();
			perLevelStats = new MOBAChampionsStatTableData();

			for (int row = 1; row < table.RowCount; ++row)
			{
				string name = table[row, 0].ToValue<string>();
				if (String.IsNullOrEmpty(name))
					continue;

				MOBAChampionsStatTableData target = startingStats;
				if (name.EndsWith(perLevelSuffix, StringComparison.Ordinal))
				{
					name = name.Substring(0, name.Length - perLevelSuffix.Length);
					target = perLevelStats;
				}

				Stats.Type type;
				if (Enum.TryParse(name, true, out type))
					target.BaseStats[type] = table[row, column].ToValue<float>();
			}
		}
	}
}
