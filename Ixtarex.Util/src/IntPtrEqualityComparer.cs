using System;
using System.Collections.Generic;

namespace Ixtarex.Util
{
	/// <summary>
	/// Used to compare int ptr in dictionary etc.
	/// </summary>
	public class IntPtrEqualityComparer : IEqualityComparer<IntPtr>
	{
		/// <summary>
		/// Determines whether the specified objects are equal.
		/// </summary>
		/// <returns>True if the specified objects are equal, false otherwise.</returns>
		/// <param name="a">A.</param>
		/// <param name="b">B.</param>
		public bool Equals(IntPtr a, IntPtr b)
		{
			// Two pointers are equal only when they hold the same address; the memory behind them
			// is never read.
			return a == b;
		}

		/// <summary>
		/// Gets the hash code.
		/// </summary>
		/// <returns>The hash code.</returns>
		/// <param name="ptr">Pointer.</param>
		public int GetHashCode(IntPtr ptr)
		{
			// Equal addresses give equal hash codes, which dictionary lookups rely on.
			return ptr.GetHashCode();
		}
	}

	/// <summary>
	/// Some runtime helper used internally.
	/// </summary>
	public static class MoreRuntime
	{
		/// <summary>
		/// Int ptr equality comparer.
		/// </summary>
		public static IntPtrEqualityComparer IntPtrEqualityComparer = new IntPtrEqualityComparer();
	}
}
