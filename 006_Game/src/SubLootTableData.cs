using System.Collections.Generic;

namespace Game;

public class SubLootTableData : LootTableData
{
	/// <summary>
	/// Holds LootTableData, so a sub-table can itself contain further sub-tables.
	/// </summary>
	private List<LootTableData> subLootTable;

	private bool generateOne;

	public List<LootTableData> SubLootTable
	{
		set
		{
		}
	}

	public bool GenerateOne
	{
		set
		{
		}
	}

	public SubLootTableData()
	{
	}
}
