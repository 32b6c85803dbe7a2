/*
 * Holds Mutable and Presentable views of T, a list of T with an index into it, and Swap; the new()
 * constraint lets it create instances with new T().
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class PresentableObject<T> where T : new()
	{
		public T Mutable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public T Presentable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		private int MutableIdx;
		private List<T> Objects;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Swap()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PresentableObject()
		{
		}
	}
}
