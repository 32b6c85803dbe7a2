using System;

namespace Game.Tracking
{
	/// <summary>
	/// Maps a reward or item id to its analytics name: the id is the enum member's name.
	/// </summary>
	public static class TrackingNames
	{
		/// <summary>
		/// The tracking currency named by the id; an id that names no currency gives the default.
		/// </summary>
		public static Currency GetAssociatedCurrencyType(string id)
		{
			Currency result;
			Enum.TryParse<Currency>(id, true, out result);
			return result;
		}

		/// <summary>
		/// The tracking item named by the id; an id that names no item gives the default.
		/// </summary>
		public static ItemName GetItemName(string id)
		{
			ItemName result;
			Enum.TryParse<ItemName>(id, true, out result);
			return result;
		}
	}
}
