using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using Ixtarex.Engine;
using Ixtarex.Collections;

namespace Game
{
	public class LootTable : IEnumerable<LootTableData>
	{
		string lootTableName;
		public string LootTableName { set { lootTableName = value; } }

		/// <summary>
		/// The table's name.
		/// </summary>
		public string Name { get { return lootTableName; } set { lootTableName = value; } }

		/// <summary>
		/// A gacha of this table is shown even to a player without its currency.
		/// </summary>
		public bool DisplayIfNoCurrency { get; set; }

		/// <summary>
		/// The sum of its entries' weights.
		/// </summary>
		public float Weight { get; set; }

		public List<LootTableData> LootTableDataList;

		/// <summary>
		/// The table's entries, in the order added; LootTableDataList holds the one rolled.
		/// </summary>
		private readonly List<LootTableData> entries = new List<LootTableData>();

		public void Add(LootTableData data)
		{
			entries.Add(data);
		}

		public int Count
		{
			get { return entries.Count; }
		}

		public LootTableData this[int index]
		{
			get { return entries[index]; }
		}

		public IEnumerator<LootTableData> GetEnumerator()
		{
			return entries.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// A weighted pick among the entries, each weighing its Rate, as the named table's
		/// constructor picks: the picked entry is the only one in LootTableDataList (none for an
		/// empty table).
		/// </summary>
		public void Roll()
		{
			LootTableDataList = new List<LootTableData>();
			double r = GameRandom.NonDeterministic.NextDouble * entries.Sum(data => data.Rate);
			foreach (LootTableData data in entries)
			{
				if ((r -= data.Rate) <= 0)
				{
					LootTableDataList.Add(data);
					break;
				}
			}
		}

		public LootTable()
		{
		}

		public LootTable(string loottableName)
		{
			Database db = GameApplication.Instance.GameDefinition.GetComponent<GachaComponent>(true).GachaDatabase;
			Database.Table table = db.FindTable("LootTable");

			// This maps each ItemSubSourceName value to its name so the source column can be set
			// from an int. ToDictionary throws if two names share a value.
			var sourceNames = Enum.GetValues(typeof(Game.Tracking.ItemSubSourceName)).Cast<Game.Tracking.ItemSubSourceName>()
					.ToDictionary(k => (int)k, v => v.ToString());
			var sourceSetter = db.GetSetter<string, int>(g => g.GetValue<string>("source"), (g, v) => g.Set<string>("source", sourceNames[v]));

			var lootTableIndexer = table.CreateIndexer(g => g.GetValue<string>("lootTableName"));

			// extract and instantiate only what's needed
			var tableRows = from row in lootTableIndexer[loottableName]
						   group row by row.GetValue<string>("type") into rowsByType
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
					entries.Add(data);
					testTable.Add(data, data.Rate);
				}
			}

			// pick up random value
			LootTableDataList = new List<LootTableData>();
			// This is a weighted pick. A value is drawn between 0 and the sum of rates, then each
			// rate is subtracted in turn, and the entry that takes it to 0 or below wins. Example:
			// rates 1, 3, 6 and a draw of 3.5 leave 2.5, then -0.5, so the second entry wins. An
			// empty table leaves the list empty.
			double[] r = new double[] { GameRandom.NonDeterministic.NextDouble * testTable.Sum(kpv => kpv.Value) };
			foreach (var kpv in testTable)
				if ((r[0] -= kpv.Value) <= 0)
				{
					LootTableDataList.Add(kpv.Key);
					break;
				}
		}
	}

	/// <summary>
	/// Makes the loot table rows of one kind (the "type" column) into loot table data.
	/// </summary>
	public static class LootTableTypeManager
	{
		private static readonly MethodInfo entryAs = typeof(Database.Entry).GetMethod("As");

		/// <summary>
		/// The builder of the rows of that kind: for a table and the setter of its "source" column, a
		/// function making a row into a new data object of the class the kind names (Currency ->
		/// CurrencyLootTableData), its properties set from the row's columns; a source given as the
		/// number of an ItemSubSourceName is set to its name first. Null for a kind naming no class.
		/// </summary>
		public static Func<Database.Table, Database.Setter<string, int>, Func<Database, Database.Entry, LootTableData>> MakeBuilder(string type)
		{
			Type kind = DatabaseArrays.KindOf(typeof(LootTableData), type);
			return (table, sourceSetter) => (db, record) =>
			{
				if (kind == null)
					return null;
				int source;
				if (int.TryParse(sourceSetter.Get(record), out source) && Enum.IsDefined(typeof(Game.Tracking.ItemSubSourceName), source))
					sourceSetter.Set(record, source);
				return (LootTableData)entryAs.MakeGenericMethod(kind).Invoke(record, null);
			};
		}
	}
}
