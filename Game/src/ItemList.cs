using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// The items the player takes into a level, set by the template of the PlayerLevelComponent.
	/// </summary>
	public class ItemList
	{
		/// <summary>
		/// Raised when the list is handed on after a change (Sync); those showing the items subscribe.
		/// </summary>
		public event Action<ItemList> Synced;

		public List<Item> Items = new List<Item>();

		/// <summary>
		/// The items of that category, in list order.
		/// </summary>
		public Item[] GetItemsOfCategory(string category)
		{
			return Items.Where(item => item != null && item.Category == category).ToArray();
		}

		/// <summary>
		/// Hands the list on after its quantities changed.
		/// </summary>
		public void Sync()
		{
			Action<ItemList> handler = Synced;
			if (handler != null)
				handler(this);
		}
	}
}
