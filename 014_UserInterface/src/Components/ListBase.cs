namespace UserInterface.Components
{
	using System;
	using System.Runtime;

	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Controls;

	public class ListBase : ListView, IFastAccess
	{
		/// <summary>
		/// The list is placed by the movie, with no item type of its own.
		/// </summary>
		public ListBase() : base(null)
		{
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
		}
		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}
		private void ItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}
		private void ItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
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
