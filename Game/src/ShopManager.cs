using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The shop's date limits: the items that may be bought only until a date, with that date, set by the
	/// template of the object that carries it (the game definition). The running one is Instance.
	/// </summary>
	[Component("Meta/ShopManager", false)]
	public class ShopManager : RunningInstanceComponent<ShopManager>
	{
		/// <summary>
		/// The end date of each item limited by date, by item id.
		/// </summary>
		public Dictionary<string, DateTime> DateLimitations { get; set; } = new Dictionary<string, DateTime>();

		/// <summary>
		/// Whether the item of that id is limited by date.
		/// </summary>
		public bool CheckForAppliedDateLimitation(string itemId)
		{
			return itemId != null && DateLimitations != null && DateLimitations.ContainsKey(itemId);
		}

		/// <summary>
		/// The end date of the item of that id (DateTime.MinValue when it is not limited by date).
		/// </summary>
		public DateTime GetEndDate(string itemId)
		{
			DateTime endDate;
			return itemId != null && DateLimitations != null && DateLimitations.TryGetValue(itemId, out endDate) ? endDate : DateTime.MinValue;
		}
	}
}
