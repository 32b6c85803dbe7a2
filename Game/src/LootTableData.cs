using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtarex.Engine;
using Ixtarex.Collections;

namespace Game
{
	public abstract class LootTableData
	{
		string type;
		public string Type { get { return type; } set { type = value; } }

		string id;
		public string Id { get { return id; } set { id = value; } }

		float rate;
		public float Rate { get { return rate; } set { rate = value; } }

		int minAmount;
		public int MinAmount { set { minAmount = value; } }

		int maxAmount;
		public int MaxAmount { set { maxAmount = value; } }

		int price;
		public int Price { set { price = value; } }

		string descriptionLoc;
		public string DescriptionLoc { set { descriptionLoc = value; } }

		/// <summary>
		/// A row with a fixed amount (the black market's and the gacha's rows): its min and max
		/// amounts both.
		/// </summary>
		public int Count { get { return maxAmount; } set { minAmount = value; maxAmount = value; } }

		/// <summary>
		/// The row's weight in a weighted pick: its rate.
		/// </summary>
		public int Weight { get { return (int)rate; } set { rate = value; } }

		int probability;
		/// <summary>
		/// Chance in percent that the row drops.
		/// </summary>
		public int Probability { get { return probability; } set { probability = value; } }

		LootTableDataCategory category;
		public LootTableDataCategory Category { get { return category; } set { category = value; } }

		/// <summary>
		/// Kinds of item a gacha row drops.
		/// </summary>
		public enum ItemType
		{
			Any,
			Currency,
			Champion,
			Equipment,
			ResourceExp,
		}

		/// <summary>
		/// How a gacha table drops its rows.
		/// </summary>
		public enum LootTableType
		{
			GUARANTEED,
		}

		/// <summary>
		/// How a gacha row drops: ITEM rows are rolled at once in their own table, the others are
		/// weighted entries of the gacha's table.
		/// </summary>
		public enum LootDropType
		{
			None,
			ITEM,
		}

		/// <summary>
		/// The rewards the row gave when it was last rolled.
		/// </summary>
		public List<LevelRewardData> Drops { get; } = new List<LevelRewardData>();

		/// <summary>
		/// The id of the item the row drops (its Id).
		/// </summary>
		public string Value { get { return id; } set { id = value; } }

		public bool IsClientOnly { get; set; }

		public string SpriteSheet { get; set; }

		public string IconSprite { get; set; }

		public LootDropType DropType { get; set; }

		public int Amount { get; set; }

		public string CustomReward { get; set; }

		/// <summary>
		/// The row drops only the first times a player rolls its table, at most FirstOnlyDropLimits
		/// times.
		/// </summary>
		public bool IsFirstOnlyType { get; set; }

		public int FirstOnlyDropLimits { get; set; }

		/// <summary>
		/// Only the first row is read, at fixed column positions: 1 is id, 9 is min amount, 10 is
		/// max amount and 11 is price. Moving columns breaks this. Type, rate and description are
		/// not set here.
		/// </summary>
		public virtual void Load(Database db, Database.Table table)
		{
			object[] tableRow = table.Rows.First();
			id = Convert.ToString(tableRow[1]);

			minAmount = Convert.ToInt32(tableRow[9]);
			maxAmount = Convert.ToInt32(tableRow[10]);
			price = Convert.ToInt32(tableRow[11]);
		}

		/// <summary>
		/// An amount drawn evenly between the row's min and max amounts, both included.
		/// </summary>
		protected int RollAmount()
		{
			return GameRandom.NonDeterministic.Next(minAmount, maxAmount + 1);
		}

		/// <summary>
		/// What a reward drawn from a loot table tracks as its source.
		/// </summary>
		protected static TrackingSource RollSource
		{
			get { return new TrackingSource { From = Tracking.IncomeSource.Roll }; }
		}

		public abstract LevelRewardData GenerateRewards(PlayerProfileComponent player, GameDatabase gameDatabase, GearDataComponent gearComponent, int price = 0);
	}

	/// <summary>
	/// Category of a loot row, as the data numbers it.
	/// </summary>
	public enum LootTableDataCategory
	{
	}
}
