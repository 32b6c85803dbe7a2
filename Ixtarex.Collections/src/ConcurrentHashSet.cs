using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	/// <summary>
	/// Represents a collection of objects which can be accessed by multiple threads concurrently.
	/// </summary>
	public partial class ConcurrentHashSet<T> : IEnumerable<T>
	{
		/// <summary>
		/// The keys are the set's members; the bool value is only a placeholder and the range
		/// constructor stores false for every item.
		/// </summary>
		private ConcurrentDictionary<T, bool> dictionary;
		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConcurrentHashSet()
		{
			this.dictionary = new ConcurrentDictionary<T, bool>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConcurrentHashSet(IEnumerable<T> range)
		{
			// Each distinct item becomes a key; an item that appears more than once in the
			// range is stored only once.
			this.dictionary = new ConcurrentDictionary<T, bool>(range.Distinct().Select(item => new KeyValuePair<T, bool>(item, false)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConcurrentHashSet(IEqualityComparer<T> comparer)
		{
			this.dictionary = new ConcurrentDictionary<T, bool>(comparer);
		}

		#endregion

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.dictionary.Count;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			this.dictionary.Clear();
		}

		/// <summary>
		/// Enumerates a snapshot of the members, so other threads may change the set meanwhile.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerator<T> GetEnumerator()
		{
			return this.dictionary.Keys.GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
