using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's level data read from the loaded game data.
	/// </summary>
	public static class LevelManager
	{
		/// <summary>
		/// The rewards of the reward table of that name in the loaded game data, each row a reward of
		/// the class its Type column names (as the achievements' reward tables are read); empty when
		/// no loaded data holds the table.
		/// </summary>
		public static List<LevelRewardData> GetRewardDataTable(string tableName)
		{
			Database.Table table = string.IsNullOrEmpty(tableName) ? null : Database.FindLoadedTable(tableName);
			return DatabaseArrays.LoadArrayFromTable<List<LevelRewardData>, LevelRewardData>(table, tableName);
		}
	}
}
