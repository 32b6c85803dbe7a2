namespace UserInterface.Components
{
	using System;
	using System.Runtime;

	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Controls.List;

	public class ListBase : ListView, IFastAccess
	{
		/// <summary>
		/// The list is placed by the movie, with no item type of its own.
		/// </summary>
		public ListBase() : base(null)
		{
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		/// <summary>
		/// How the selected items show: pressed, or as the others (idle).
		/// </summary>
		public enum ItemStateMode
		{
			ALWAYS_PRESS,
			ALWAYS_IDLE,
		}

		public ItemStateMode SelectedItemMode { get; set; }

		/// <summary>
		/// How many of the rows, from the first, are open.
		/// </summary>
		public int UnlockedContent { get; set; }

		/// <summary>
		/// Whether more than one item can be selected at once.
		/// </summary>
		public bool MultipleSelect
		{
			get { return MaxSelectableItems > 1; }
		}

		/// <summary>
		/// The index of the item tapped last, and of the one selected last; -1 before any.
		/// </summary>
		public int LastTappedItemIndex { get; private set; } = INVALID_INDEX;

		public int LastSelectedItemIndex { get; private set; } = INVALID_INDEX;

		/// <summary>
		/// The list selects no item any more.
		/// </summary>
		public void ClearSelectedItem()
		{
			SelectedIndex = INVALID_INDEX;
		}

		/// <summary>
		/// Scrolls the list so that the item at that index shows first.
		/// </summary>
		public void ScrollToItemAt(int index)
		{
			if (index >= 0 && index < ItemsCount)
				ScrollToPosition(null, GetItemAt(index).Y);
		}
		/// <summary>
		/// Sound names are write-only strings, one for item selection and one for touch end.
		/// </summary>
		public string SfxItemSelect
		{
			set { }
		}
		public string SfxItemTouchEnd
		{
			set { }
		}
		protected override void Init()
		{
			// The list's own setup: its item holder.
			base.Init();
		}
		/// <summary>
		/// The stage added and removed handlers come as a pair, and each carries plain EventArgs.
		/// </summary>
		private void AddedToStageHandler(object sender, EventArgs e)
		{
			ItemTap += ItemTapHandler;
			ItemSelect += ItemSelectHandler;
			ItemTouchEnd += ItemTouchEndHandler;
		}
		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			ItemTap -= ItemTapHandler;
			ItemSelect -= ItemSelectHandler;
			ItemTouchEnd -= ItemTouchEndHandler;
		}
		private void ItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			LastTappedItemIndex = e.ItemIndex;
		}
		private void ItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			LastSelectedItemIndex = e.ItemIndex;
		}
		/// <summary>
		/// A touch ending on an item of a list that selects selects it.
		/// </summary>
		private void ItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem is FdkItemRenderer)
				AddSelectedIndex(e.ItemIndex);
		}
		/// <summary>
		/// Public and non-virtual, so subclasses cannot change what it does.
		/// </summary>
		public void ClearAllItems()
		{
			ItemCount = 0;
		}
		/// <summary>
		/// The number of items the list shows.
		/// </summary>
		public int ItemsCount
		{
			get { return itemCount; }
		}
		/// <summary>
		/// The item shown at that index.
		/// </summary>
		public DisplayObject GetItem(int index)
		{
			return GetItemAt(index);
		}
		/// <summary>
		/// The items shown, in order.
		/// </summary>
		public DisplayObject[] GetItems()
		{
			return holder.Children;
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
