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
	}
}
