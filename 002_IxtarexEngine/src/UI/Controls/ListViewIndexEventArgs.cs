using System;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine.UI.Controls
{
	public class ListViewIndexEventArgs : EventArgs
	{
		private int _currentIndex;
		public int CurrentIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		private int _previousIndex;
		public int PreviousIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Both arguments are int, so swapping current and previous still compiles. Keep this
		/// order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ListViewIndexEventArgs(int currentIndex, int previousIndex)
		{
		}
	}
}
