using System;
using Ixtarex.Engine.UI.Flash.Display;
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
	}
}
