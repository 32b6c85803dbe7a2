using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	/// <summary>
	/// Represents a set of values.
	/// </summary>
	public partial class HashSet<T> : System.Collections.Generic.HashSet<T>, ISet
	{

		/// <summary>
		/// Adds ISet to the framework HashSet; every constructor forwards its arguments unchanged
		/// to the matching base constructor.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HashSet()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HashSet(IEqualityComparer<T> comparer)
			: base(comparer)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HashSet(IEnumerable<T> collection)
			: base(collection)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HashSet(IEnumerable<T> collection, IEqualityComparer<T> comparer)
			: base(collection, comparer)
		{

		}

		/// <summary>
		/// The untyped add and remove of ISet; item must be a T.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool AddItem(object item)
		{
			return this.Add((T)item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool RemoveItem(object item)
		{
			return this.Remove((T)item);
		}
	}
}
