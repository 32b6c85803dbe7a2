using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine.UI.Controls
{
	public class ListViewIndexEventArgs : EventArgs
	{
		private int _currentIndex;
		public int CurrentIndex
		{
			get { return _currentIndex; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_currentIndex = value;
			}
		}
		private int _previousIndex;
		public int PreviousIndex
		{
			get { return _previousIndex; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_previousIndex = value;
			}
		}

		/// <summary>
		/// Both arguments are int, so swapping current and previous still compiles. Keep this
		/// order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ListViewIndexEventArgs(int currentIndex, int previousIndex)
		{
			_currentIndex = currentIndex;
			_previousIndex = previousIndex;
		}

		/// <summary>
		/// A list came to rest on an item: its child index in the list's holder, its index (the
		/// current one), the list's selection then, and whether a touch still held the list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ListViewIndexEventArgs(int childIndex, int currentIndex, List<int> selectedIndexes, bool isInteracting)
		{
			ChildIndex = childIndex;
			_currentIndex = currentIndex;
			SelectedIndexes = selectedIndexes;
			IsInteracting = isInteracting;
		}

		public int ChildIndex { get; }

		public List<int> SelectedIndexes { get; }

		public bool IsInteracting { get; }
	}
}
