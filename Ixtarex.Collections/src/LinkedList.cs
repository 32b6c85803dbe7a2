using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	/// <summary>
	/// Represents a doubly linked list.
	/// </summary>
	public partial class LinkedList<T> : System.Collections.Generic.LinkedList<T>, ILinkedList
	{

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LinkedList()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LinkedList(IEnumerable<T> collection)
			: base(collection)
		{

		}

		/// <summary>
		/// On an empty list First is null, so reading this throws NullReferenceException.
		/// </summary>
		public object FirstItem { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.First.Value; } }

		/// <summary>
		/// Adds the item, which must be a T, first and returns its new node.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object AddItemFirst(object item)
		{
			return this.AddFirst((T)item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object AddItemLast(object item)
		{
			return this.AddLast((T)item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool RemoveItem(object item)
		{
			return this.Remove((T)item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		IEnumerator ILinkedList.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// Puts the items in the comparer's order; items that compare equal keep their order.
		/// The nodes are new ones.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Sort(IComparer<T> comparer)
		{
			List<T> items = this.OrderBy(item => item, comparer).ToList();

			this.Clear();
			foreach (T item in items)
				this.AddLast(item);
		}

		/// <summary>
		/// Yields the items while the list may change. previousNodes holds the node each running
		/// enumeration met last (null before the first); whoever removes or moves a node first
		/// calls StepBack. The enumeration goes on after the last item it met that is still in the
		/// list: items added after that one are met, items removed before they are met are not.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal IEnumerator<T> GetSafeEnumerator(LinkedList<LinkedListNode<T>> previousNodes)
		{
			LinkedListNode<LinkedListNode<T>> previous = previousNodes.AddLast((LinkedListNode<T>)null);
			try
			{
				LinkedListNode<T> node;
				// A node cleared away has no Next any more, which ends the enumeration.
				while ((node = previous.Value == null ? this.First : previous.Value.Next) != null)
				{
					previous.Value = node;
					yield return node.Value;
				}
			}
			finally
			{
				if (previous.List != null)
					previousNodes.Remove(previous);
			}
		}

		/// <summary>
		/// Moves every enumeration that met node last back to the node before it, so that node may
		/// leave its place.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void StepBack(LinkedList<LinkedListNode<T>> previousNodes, LinkedListNode<T> node)
		{
			for (LinkedListNode<LinkedListNode<T>> previous = previousNodes.First; previous != null; previous = previous.Next)
				if (previous.Value == node)
					previous.Value = node.Previous;
		}
	}
}
