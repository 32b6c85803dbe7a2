using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	/// <summary>
	/// Represents a set of values ordered by specific position.
	/// </summary>
	public partial class LinkedHashSet<T> : ICollection<T>
	{
		/// <summary>
		/// Maps each item to its node in list so lookups and moves need no list search; both fields
		/// must always hold the same items.
		/// </summary>
		private readonly Dictionary<T, LinkedListNode<T>> dictionary;
		private readonly LinkedList<T> list;

		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LinkedHashSet()
		{
			this.dictionary = new Dictionary<T, LinkedListNode<T>>();
			this.list = new LinkedList<T>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LinkedHashSet(IEqualityComparer<T> comparer)
		{
			this.dictionary = new Dictionary<T, LinkedListNode<T>>(comparer);
			this.list = new LinkedList<T>();
		}

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ICollection<T>.Add(T item)
		{
			if (this.dictionary.ContainsKey(item))
			{
				// A re-added item is moved to the end by relinking its existing node, so its
				// dictionary entry stays valid. Example: adding A, B, then A again leaves the
				// order B, A.
				this.list.Remove(this.dictionary[item]);
				this.list.AddLast(this.dictionary[item]);
			}
			else
			{
				LinkedListNode<T> newNode = this.list.AddLast(item);
				this.dictionary.Add(item, newNode);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			this.dictionary.Clear();
			this.list.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(T[] array, int arrayIndex)
		{
			this.list.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Equals the list length only while dictionary and list are kept in step.
		/// </summary>
		public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.dictionary.Count; } }

		public virtual bool IsReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }
	}
}
