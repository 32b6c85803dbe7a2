using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's own tables kept while it runs (the calendars' current days, the clan gifts sent
	/// and received), by name: rows of text cells that the game adds and clears. The names of the
	/// tables the game reads, from these or from the loaded data tables, are its constants.
	/// </summary>
	[Component("Meta/GameTable", false)]
	public class GameTable : Component
	{
		public const string CALENDAR_CURRENT_DAY = "CALENDAR_CURRENT_DAY";
		public const string CLAN_GIFT = "CLAN_GIFT";
		public const string CLAN_GIFT_RECEIBED = "CLAN_GIFT_RECEIBED";
		public const string CLAN_CONTRIBUTION_REWARD = "CLAN_CONTRIBUTION_REWARD";
		public const string CLAN_REWARD = "CLAN_REWARD";
		public const string MAP_REWARD_TYPE = "MAP_REWARD_TYPE";
		public const string HERO = "HERO";

		/// <summary>
		/// One table: its rows in the order they were added.
		/// </summary>
		public class Table
		{
			public string Name { get; private set; }

			/// <summary>
			/// The column the user interface orders the rows by (null: as added).
			/// </summary>
			public string SortColumn { get; set; }

			public List<string[]> Rows { get; private set; }

			public Table(string name)
			{
				Name = name;
				Rows = new List<string[]>();
			}

			public void AddRow(params string[] cells)
			{
				Rows.Add(cells);
			}

			public void Clear()
			{
				Rows.Clear();
			}
		}

		private readonly Dictionary<string, Table> tables = new Dictionary<string, Table>();

		/// <summary>
		/// The table of that name (a new empty one the first time).
		/// </summary>
		public Table GetTable(string name)
		{
			Table table;
			if (!tables.TryGetValue(name, out table))
			{
				table = new Table(name);
				tables[name] = table;
			}
			return table;
		}
	}
}
