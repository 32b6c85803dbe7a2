using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The shop's date limits: the items that may be bought only until a date, with that date, set by the
	/// template of the object that carries it (the game definition). The running one is Instance.
	/// </summary>
	[Component("Meta/ShopManager", false)]
	public class ShopManager : Component
	{
		/// <summary>
		/// The running shop, set from its creation to its destruction.
		/// </summary>
		public static ShopManager Instance { get; private set; }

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

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			Instance = this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}
	}
}
