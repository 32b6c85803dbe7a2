using System.Collections.Generic;
using Ixtarex.Engine.ResourceManagement;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.Graphics2D;
using Tracking;
using Ixtarex;

namespace Game
{
	/// <summary>
	/// Groups the analytics lists for level rewards earned, currency spent and shop items bought.
	/// </summary>
	public class TrackingData
	{
		private List<LevelRewardData> earned;
		private List<CurrencySpentArgs> spent;
		private List<ShopItem> earnedShop;

		public List<LevelRewardData> Earned
		{
			set{}
		}

		public List<CurrencySpentArgs> Spent
		{
			set{}
		}

		public List<ShopItem> EarnedShop
		{
			set{}
		}

		public TrackingData()
		{
			Earned = new List<LevelRewardData>();
			Spent = new List<CurrencySpentArgs>();
			EarnedShop = new List<ShopItem>();
		}
	}

	/// <summary>
	/// Pairs the currency spent with the currency received in one conversion.
	/// </summary>
	class CurrencyConversion
	{
		private CurrencySpentArgs spent;
		private CurrencyReceivedArgs received;

		public CurrencySpentArgs Spent
		{
			set{}
		}

		public CurrencyReceivedArgs Received
		{
			set{}
		}

		public bool HasValues
		{
			get{return true;}
		}

		public void Reset()
		{
		}
	}
}
