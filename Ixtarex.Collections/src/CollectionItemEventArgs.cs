using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	/// <summary>
	/// Provides data for the <see cref="ObservableHashSet{T}.ItemAdded"/> and <see cref="ObservableHashSet{T}.ItemRemoved"/> events.
	/// </summary>
	public class CollectionItemEventArgs<T> : EventArgs
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CollectionItemEventArgs(T item)
		{
			this.Item = item;
		}

		/// <summary>
		/// Item is fixed when the arguments are built; only the constructor uses the private
		/// setter.
		/// </summary>
		public T Item { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

	}
}
