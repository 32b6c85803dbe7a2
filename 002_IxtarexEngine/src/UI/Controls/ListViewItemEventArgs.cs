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
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}
		/// <summary>
		/// DisplayItem is not a constructor argument, so it can only be supplied through this
		/// setter.
		/// </summary>
		private DisplayObject _displayItem;
		public DisplayObject DisplayItem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ListViewItemEventArgs(int itemIndex)
		{

		}
	}
}
