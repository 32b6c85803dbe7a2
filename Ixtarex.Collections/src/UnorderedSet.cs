using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	/// <summary>
	/// A key-value based set.
	/// If the set holds a value, it will be added to the back or the set. If the value is already present inside the set, then it will be moved to the back.
	/// This set provides fast write/find operations, and does not trigger notifications.
	/// </summary>
	public partial class UnorderedSet<T> : IEnumerable<T>
	{
		/// <summary>
		/// Order lives in list; componentNodes maps items to their nodes, and nextNodes and
		/// previousNodes hold nodes of list.
		/// </summary>
		private LinkedList<T> list;
		private LinkedList<LinkedListNode<T>> nextNodes;
		private LinkedList<LinkedListNode<T>> previousNodes;

		private Dictionary<T, LinkedListNode<T>> componentNodes;

		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UnorderedSet()
		{
			this.list = new LinkedList<T>();
			this.nextNodes = new LinkedList<LinkedListNode<T>>();
			this.previousNodes = new LinkedList<LinkedListNode<T>>();
			this.componentNodes = new Dictionary<T, LinkedListNode<T>>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UnorderedSet(IEnumerable<T> items)
			: this()
		{
			// Added one by one, so an item given twice is kept once, at its last place.
			foreach (T i in items)
				this.Add(i);
		}

		#endregion

		/// <summary>
		/// Drains nextNodes from the front, placing each node just before removeNode in queue
		/// order. Example: A, B, C, R with queue [C, A] becomes B, C, A, R. Queued nodes must
		/// belong to list and removeNode must not be queued, or LinkedList throws
		/// InvalidOperationException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MoveNextNodes(LinkedListNode<T> removeNode)
		{
			LinkedListNode<LinkedListNode<T>> nextNode = this.nextNodes.First;

			while (nextNode != null)
			{
				this.nextNodes.Remove(nextNode);
				this.list.Remove(nextNode.Value);
				this.list.AddBefore(removeNode, nextNode.Value);

				nextNode = this.nextNodes.First;
			}
		}

		public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.list.Count; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			// All four are cleared together so no field keeps nodes from the old list.
			this.list.Clear();
			this.nextNodes.Clear();
			this.previousNodes.Clear();
			this.componentNodes.Clear();
		}

		/// <summary>
		/// Adds the item at the back, or moves it there when it is already present; true when it
		/// was new.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Add(T item)
		{
			LinkedListNode<T> node;
			if (this.componentNodes.TryGetValue(item, out node))
			{
				LinkedList<T>.StepBack(this.previousNodes, node);
				this.list.Remove(node);
				this.list.AddLast(node);
				return false;
			}

			this.componentNodes.Add(item, this.list.AddLast(item));
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Remove(T item)
		{
			LinkedListNode<T> node;
			if (!this.componentNodes.TryGetValue(item, out node))
				return false;

			this.componentNodes.Remove(item);
			LinkedList<T>.StepBack(this.previousNodes, node);
			this.list.Remove(node);
			return true;
		}

		/// <summary>
		/// Yields the items front to back while the set may change. It goes on after the last item
		/// it met that is still in the set: an item added or moved to the back is met (again), one
		/// removed before it is met is not, and Clear ends the enumeration.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerator<T> GetEnumerator()
		{
			return this.list.GetSafeEnumerator(this.previousNodes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

	}
}
