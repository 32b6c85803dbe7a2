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
		get
		{
			return subLootTable;
		}
		set
		{
			subLootTable = value;
		}
	}

	public bool GenerateOne
	{
		set
		{
			generateOne = value;
		}
	}

	public SubLootTableData()
	{
	}

	/// <summary>
	/// With GenerateOne, the reward of one row of the sub-table, drawn with the rows' rates as
	/// weights; otherwise a bundle of every row's reward. Null for an empty sub-table.
	/// </summary>
	public override LevelRewardData GenerateRewards(PlayerProfileComponent player, GameDatabase gameDatabase, GearDataComponent gearComponent, int price = 0)
	{
		if (subLootTable == null || subLootTable.Count == 0)
			return null;
		if (!generateOne)
		{
			List<LevelRewardData> rewards = new List<LevelRewardData>();
			foreach (LootTableData row in subLootTable)
			{
				LevelRewardData reward = row.GenerateRewards(player, gameDatabase, gearComponent, price);
				if (reward != null)
					rewards.Add(reward);
			}
			return new BundleReward { Rewards = rewards };
		}
		float total = 0f;
		foreach (LootTableData row in subLootTable)
			total += row.Rate;
		float roll = GameRandom.NonDeterministic.NextFloat * total;
		foreach (LootTableData row in subLootTable)
		{
			roll -= row.Rate;
			if (roll < 0f)
				return row.GenerateRewards(player, gameDatabase, gearComponent, price);
		}
		return subLootTable[subLootTable.Count - 1].GenerateRewards(player, gameDatabase, gearComponent, price);
	}
}
