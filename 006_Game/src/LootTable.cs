using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Experience = PlayerProfile.Experience;
using Ixtarex.Engine;
using Ixtarex.Collections;

namespace Game
{
	public class LootTable
	{
		string lootTableName;
		public string LootTableName { set { lootTableName = value; } }

		public List<LootTableData> LootTableDataList;

		public LootTable()
		{
		}

		public LootTable(string loottableName)
		{
			Database db = GameEngine.Instance.gameDatabase;
			Database.Table table = db.GetTable("LootTable");

			// This maps each ItemSubSourceName value to its name so the source column can be set
			// from an int. ToDictionary throws if two names share a value.
			var sourceNames = Enum.GetValues(typeof(Game.Tracking.ItemSubSourceName)).Cast<Game.Tracking.ItemSubSourceName>()
					.ToDictionary(k => (int)k, v => v.ToString());
			var sourceSetter = db.GetSetter<string, int>(g => g.Get<string>("source"), (g, v) => g.Set<string>("source", sourceNames[v]));

			var lootTableIndexer = table.CreateIndexer(g => g.Get<string>("lootTableName"));

			// extract and instantiate only what's needed
			var tableRows = from row in lootTableIndexer[db.GetString(loottableName)]
						   group row by row.Get<string>("type") into rowsByType
						   select new
						   {
							   Type = rowsByType.Key,
							   Builder = LootTableTypeManager.MakeBuilder(rowsByType.Key)(table, sourceSetter),
							   Records = rowsByType
						   };

			// build the test table
			var testTable = new Dictionary<LootTableData, double>();
			foreach (var entry in tableRows)
			{
				foreach (var record in entry.Records)
				{
					LootTableData data = entry.Builder(db, record);
					testTable.Add(data, data.Rate);
				}
			}

			// pick up random value
			LootTableDataList = new List<LootTableData>();
			// This is a weighted pick. A value is drawn between 0 and the sum of rates, then each
			// rate is subtracted in turn, and the entry that takes it to 0 or below wins. Example:
			// rates 1, 3, 6 and a draw of 3.5 leave 2.5, then -0.5, so the second entry wins. An
			// empty table leaves the list empty.
			double[] r = new double[] { Tools.RandomDouble(0, testTable.Sum(kpv => kpv.Value)) };
			foreach (var kpv in testTable)
				if ((r[0] -= kpv.Value) <= 0)
				{
					LootTableDataList.Add(kpv.Key);
					break;
				}
		}
	}
}
