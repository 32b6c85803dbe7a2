/*
 * Keeps a set of items in the order they were last added. A dictionary maps each item to its node
 * in a linked list, so lookup and removal find the node directly, while enumeration and CopyTo
 * walk the list. Add, Remove and Clear change both structures together, so each item has exactly
 * one node and Count can read the dictionary.
 */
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
				// The same node is unlinked and appended again, so the dictionary entry still
				// points to it; for A, B, C, adding A again gives B, C, A.
				this.list.Remove(this.dictionary[item]);
				this.list.AddLast(this.dictionary[item]);
			}
			else
			{
				LinkedListNode<T> newNode = this.list.AddLast(item);
				this.dictionary.Add(item, newNode);
			}
		}

		/// <summary>
		/// Adds the item at the end, or moves it there when it is already in the set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddLast(T item)
		{
			((ICollection<T>)this).Add(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(T item)
		{
			return this.dictionary.ContainsKey(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Remove(T item)
		{
			LinkedListNode<T> node;
			// One TryGetValue both tests membership and yields the node, so the list removal needs
			// no search.
			if (!this.dictionary.TryGetValue(item, out node))
				return false;

			this.dictionary.Remove(item);
			this.list.Remove(node);
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			this.dictionary.Clear();
			this.list.Clear();
		}

		/// <summary>
		/// Yields the items in insertion order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerator<T> GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(T[] array, int arrayIndex)
		{
			this.list.CopyTo(array, arrayIndex);
		}

		public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.dictionary.Count; } }

		/// <summary>
		/// Virtual, so a subclass may report itself read-only; the methods here do not check it.
		/// </summary>
		public virtual bool IsReadOnly { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }
	}
}
