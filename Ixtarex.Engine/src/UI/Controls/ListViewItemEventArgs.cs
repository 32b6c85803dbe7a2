using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls.List;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine.UI.Controls
{
	public class ListViewItemEventArgs : EventArgs
	{
		private int _itemIndex;
		public int ItemIndex
		{
			get { return _itemIndex; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_itemIndex = value;
			}
		}
		/// <summary>
		/// DisplayItem is not a constructor argument, so it can only be supplied through this
		/// setter.
		/// </summary>
		private DisplayObject _displayItem;
		public DisplayObject DisplayItem
		{
			get { return _displayItem; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_displayItem = value;
			}
		}

		/// <summary>
		/// The renderer the item is shown in: the renderer of a list view item, else the display item.
		/// </summary>
		public DisplayObject ItemRenderer
		{
			get { return (_displayItem as ListViewItem)?.ItemRenderer ?? _displayItem; }
		}

		/// <summary>
		/// The data of the item, where the one raising the event has it.
		/// </summary>
		public object Data { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ListViewItemEventArgs(int itemIndex)
		{
			_itemIndex = itemIndex;
		}

		public ListViewItemEventArgs(int itemIndex, object data)
			: this(itemIndex)
		{
			Data = data;
		}

		public ListViewItemEventArgs(DisplayObject displayItem, int itemIndex, object data)
			: this(itemIndex, data)
		{
			_displayItem = displayItem;
		}

		/// <summary>
		/// A list item that gains the focus (tapped or held): its index, and the item.
		/// </summary>
		public static implicit operator ListViewItemEventArgs(FocusEventArgs e)
		{
			return new ListViewItemEventArgs(e.RelatedObject, (e.RelatedObject as ListItem)?.Index ?? -1, null);
		}

		/// <summary>
		/// The item at an index of the list (a list view raises its items' taps, holds and touch
		/// ends with the index alone).
		/// </summary>
		public static implicit operator ListViewItemEventArgs(int itemIndex)
		{
			return new ListViewItemEventArgs(itemIndex);
		}

		/// <summary>
		/// A list item a touch event tells of (a scrollable list raises its select with one for each
		/// item it takes off): its index, and the item.
		/// </summary>
		public static implicit operator ListViewItemEventArgs(TouchEventArgs e)
		{
			return new ListViewItemEventArgs(e.RelatedObject, (e.RelatedObject as ListItem)?.Index ?? -1, null);
		}
	}
}
