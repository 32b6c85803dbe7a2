using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using UserInterface.Components;

namespace UserInterface.Controls.DataList
{
	/// <summary>
	/// A list shown from its data: one ItemRenderer an entry, whose content the data handler
	/// feeds as each is shown.
	/// </summary>
	public class DataList : ListBase
	{
		private ItemDataDelegate _itemDataHandler;

		public DataList() : base()
		{
			ItemType = typeof(ItemRenderer);
		}

		/// <summary>
		/// The entries shown; setting it shows the list again.
		/// </summary>
		public System.Collections.IList Data
		{
			get { return DataProvider as System.Collections.IList; }
			set
			{
				DataProvider = value;
				RefreshList();
			}
		}

		/// <summary>
		/// Called for each renderer shown, with its index; null stops it.
		/// </summary>
		public ItemDataDelegate ListViewItemDataHandler
		{
			set
			{
				if (_itemDataHandler != null)
					ItemData -= _itemDataHandler;
				_itemDataHandler = value;
				if (value != null)
					ItemData += value;
			}
		}

		/// <summary>
		/// Lets go of the renderers and the data.
		/// </summary>
		public void Dispose()
		{
			ListViewItemDataHandler = null;
			DataProvider = null;
			ClearAllItems();
		}
	}
}
