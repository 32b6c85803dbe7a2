using System;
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
	}
}
