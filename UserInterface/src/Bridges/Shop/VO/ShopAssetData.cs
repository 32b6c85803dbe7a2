using System.Collections.Generic;

namespace UserInterface.Bridges.Shop.VO
{
	/// <summary>
	/// What the shop's art tells of its items: the premium currency packs' symbols and data by
	/// amount (keys "?" plus the amount, e.g. "?120"), the package icon and the price shown where no
	/// store price is read. The shop's movie fills them; none ships, so they start empty.
	/// </summary>
	public static class ShopAssetData
	{
		/// <summary>
		/// A currency pack's name (a localization id) and icon (row and column).
		/// </summary>
		public class CurrencyData
		{
			public string NameLocID { get; set; }

			public int[] IconIndex { get; set; }
		}

		public static readonly Dictionary<string, string> CurrencySymbolDic = new Dictionary<string, string>();

		public static readonly Dictionary<string, CurrencyData> CurrencyDataDic = new Dictionary<string, CurrencyData>();

		public static string PackageIcon { get; set; }

		public static string Price { get; set; }

		/// <summary>
		/// The symbol of the biggest pack not above the amount; null when there is none.
		/// </summary>
		public static string GetDefaultBalls(int amount)
		{
			string key = DefaultKey(CurrencySymbolDic.Keys, amount);
			return key == null ? null : CurrencySymbolDic[key];
		}

		/// <summary>
		/// The name of the biggest pack not above the amount; null when there is none.
		/// </summary>
		public static string GetDefaultBallsLocID(int amount)
		{
			string key = DefaultKey(CurrencyDataDic.Keys, amount);
			return key == null ? null : CurrencyDataDic[key].NameLocID;
		}

		/// <summary>
		/// The icon (row, column) of the biggest pack not above the amount; {0, 0} when there is none.
		/// </summary>
		public static int[] GetBallsIconIndex(int amount)
		{
			string key = DefaultKey(CurrencyDataDic.Keys, amount);
			return key == null || CurrencyDataDic[key].IconIndex == null ? new int[2] : CurrencyDataDic[key].IconIndex;
		}

		static string DefaultKey(IEnumerable<string> keys, int amount)
		{
			string found = null;
			int best = int.MinValue;
			foreach (string key in keys)
			{
				int packAmount;
				if (int.TryParse(key.Substring(1), out packAmount) && packAmount <= amount && packAmount > best)
				{
					best = packAmount;
					found = key;
				}
			}
			return found;
		}
	}
}
