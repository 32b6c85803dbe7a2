using Ixtarex.Engine;

namespace Game
{
	public class SocialChestData
	{
		private string currencyType;

		private int currencyAmountPerCycle;

		/// <summary>
		/// Duration is in seconds; for example 3600 with 5 per cycle yields 5 per hour.
		/// </summary>
		private int cycleDurationInSeconds;

		private int minimumCurrencyAmountBeforeCollectAvailable;

		public string CurrencyType
		{
			get { return currencyType; }
			set { currencyType = value; }
		}

		public int CurrencyAmountPerCycle
		{
			get { return currencyAmountPerCycle; }
			set { currencyAmountPerCycle = value; }
		}

		public int CycleDurationInSeconds
		{
			get { return cycleDurationInSeconds; }
			set { cycleDurationInSeconds = value; }
		}

		public int MinimumCurrencyAmountBeforeCollectAvailable
		{
			get { return minimumCurrencyAmountBeforeCollectAvailable; }
			set { minimumCurrencyAmountBeforeCollectAvailable = value; }
		}

		private int level;

		/// <summary>
		/// The chest level (0-based) the values are for.
		/// </summary>
		public int Level
		{
			get { return level; }
			set { level = value; }
		}

		/// <summary>
		/// The chest of this SocialHub row at this level: the level's four cells start at column
		/// 1 + 4 * level (currency type, amount per cycle, cycle duration in seconds, minimum amount
		/// before collecting).
		/// </summary>
		public static SocialChestData Parse(Database.Table table, int row, int level)
		{
			int column = 1 + 4 * level;
			SocialChestData data = new SocialChestData();
			data.Level = level;
			data.CurrencyType = table[row, column].ToValue<string>();
			data.CurrencyAmountPerCycle = table[row, column + 1].ToValue<int>();
			data.CycleDurationInSeconds = table[row, column + 2].ToValue<int>();
			data.MinimumCurrencyAmountBeforeCollectAvailable = table[row, column + 3].ToValue<int>();
			return data;
		}
	}
}
