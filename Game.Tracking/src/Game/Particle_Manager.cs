/*
 * Holds tracking records in two containers: TrackingData keeps lists of earned level rewards,
 * spent currency and earned shop items, while CurrencyConversion holds one spent and one received
 * currency event.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;
using Tracking;
using Ixtarex;

namespace Game
{
	public class TrackingData
	{
		private List<LevelRewardData> earned;
		private List<CurrencySpentArgs> spent;
		private List<ShopItem> earnedShop;

		public List<LevelRewardData> Earned
		{
			get { return earned; }
			set { earned = value; }
		}

		public List<CurrencySpentArgs> Spent
		{
			get { return spent; }
			set { spent = value; }
		}

		public List<ShopItem> EarnedShop
		{
			get { return earnedShop; }
			set { earnedShop = value; }
		}

		/// <summary>
		/// Starts all three lists empty so callers can add without null checks, though the setters
		/// still accept null.
		/// </summary>
		public TrackingData()
		{
			Earned = new List<LevelRewardData>();
			Spent = new List<CurrencySpentArgs>();
			EarnedShop = new List<ShopItem>();
		}
	}

	class CurrencyConversion
	{
		private CurrencySpentArgs spent;
		private CurrencyReceivedArgs received;

		public CurrencySpentArgs Spent
		{
			get { return spent; }
			set { spent = value; }
		}

		public CurrencyReceivedArgs Received
		{
			get { return received; }
			set { received = value; }
		}

		/// <summary>
		/// True when either side is set; Reset clears both, so it returns false again.
		/// </summary>
		public bool HasValues
		{
			get { return spent != null || received != null; }
		}

		public void Reset()
		{
			spent = null;
			received = null;
		}
	}
}
