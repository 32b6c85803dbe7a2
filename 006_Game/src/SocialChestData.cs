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
			set { }
		}

		public int CurrencyAmountPerCycle
		{
			set { }
		}

		public int CycleDurationInSeconds
		{
			set { }
		}

		public int MinimumCurrencyAmountBeforeCollectAvailable
		{
			set { }
		}
	}
}
