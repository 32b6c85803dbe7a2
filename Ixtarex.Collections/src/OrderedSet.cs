/*
 * Keeps a set of distinct items twice: once in a sorted tree and once as a linked list of the same
 * items in sorted order, so it can be enumerated in order while it changes. Add lets the tree find
 * the new item's place, and a tracking comparer shared with the tree reports the nearest lower
 * item. A dictionary from item to list node then lets the new node be linked right after that
 * item's node. Remove takes the item out of the tree, the dictionary and the list, and passes its
 * node to the position list shared with enumerators first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
    public partial class OrderedSet<T> : IEnumerable<T>
    {
        /// <summary>
        /// Decides membership through comparer, so two items that compare as zero count as one
        /// item; Count reads it.
        /// </summary>
        private SortedSet<T> components;
        /// <summary>
        /// Holds the same items as components, in the same order; enumeration walks its nodes.
        /// </summary>
        private LinkedList<T> list;

        private LinkedList<LinkedListNode<T>> nextNodes;
        /// <summary>
        /// Given to every enumerator from GetEnumerator and to Remove, so a removal reaches the
        /// running enumerations.
        /// </summary>
        private LinkedList<LinkedListNode<T>> previousNodes;

        /// <summary>
        /// Maps each item to its node in list, so Add can link after the lower neighbour's node and
        /// Remove can unlink without a search. Add, Remove, Clear and the constructors keep it in
        /// step with components.
        /// </summary>
        private Dictionary<T, LinkedListNode<T>> componentNodes;

        /// <summary>
        /// The same instance sorts components and list, which is what lets Add see the tree's
        /// comparisons.
        /// </summary>
        private ITrackingComparer<T> comparer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public  OrderedSet()
        {
            comparer = new TrackingComparer<T>();
            components = new SortedSet<T>(comparer);
            list = new LinkedList<T>();
            nextNodes = new LinkedList<LinkedListNode<T>>();
            previousNodes = new LinkedList<LinkedListNode<T>>();
            componentNodes = new Dictionary<T, LinkedListNode<T>>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OrderedSet(IComparer<T> comparer)
        {
            list = new LinkedList<T>();
            // Wrapping the caller's comparer adds tracking; a null comparer falls back to
            // Comparer<T>.Default inside TrackingComparer.
            this.comparer = new TrackingComparer<T>(comparer);
            components = new SortedSet<T>(this.comparer);
            nextNodes = new LinkedList<LinkedListNode<T>>();
            previousNodes = new LinkedList<LinkedListNode<T>>();
            componentNodes = new Dictionary<T, LinkedListNode<T>>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OrderedSet(ITrackingComparer<T> comparer)
        {
            list = new LinkedList<T>();
            this.comparer = comparer;
            components = new SortedSet<T>(comparer);
            nextNodes = new LinkedList<LinkedListNode<T>>();
            previousNodes = new LinkedList<LinkedListNode<T>>();
            componentNodes = new Dictionary<T, LinkedListNode<T>>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OrderedSet(IEnumerable<T> items, IComparer<T> comparer = null)
        {
            
            this.comparer = new TrackingComparer<T>(comparer);
            // Items that compare equal collapse to one here, so list and componentNodes start
            // without duplicates.
            components = new SortedSet<T>(items, this.comparer);
            list = new LinkedList<T>(components);
            this.list.Sort(this.comparer);
            
            nextNodes = new LinkedList<LinkedListNode<T>>();
            previousNodes = new LinkedList<LinkedListNode<T>>();
            componentNodes = new Dictionary<T, LinkedListNode<T>>();
            foreach (var item in list)
            {
                componentNodes[item] = list.Find(item);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OrderedSet(IEnumerable<T> items, ITrackingComparer<T> comparer = null)
        {
            
            // A null comparer gets a default TrackingComparer, which compares with
            // Comparer<T>.Default.
            this.comparer = comparer ?? new TrackingComparer<T>();
            components = new SortedSet<T>(items, this.comparer);
            list = new LinkedList<T>(components);
            this.list.Sort(this.comparer);

            nextNodes = new LinkedList<LinkedListNode<T>>();
            previousNodes = new LinkedList<LinkedListNode<T>>();
            componentNodes = new Dictionary<T, LinkedListNode<T>>();
            foreach (var item in list)
            {
                componentNodes[item] = list.Find(item);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveNextNodes(LinkedListNode<T> removeNode)
        {
            var next = nextNodes.Find(removeNode)?.Next; 
            while (next != null)
            {
                next.Value = next.Value.Next;
                next = next.Next;
            }

            next = nextNodes.Find(removeNode);
            if (next != null)
            {
                nextNodes.Remove(next);
            }
        }

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return components.Count;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            // All five structures are emptied together, so none keeps an item or node that the
            // others no longer have.
            components.Clear();
            list.Clear();
            nextNodes.Clear();
            previousNodes.Clear();
            componentNodes.Clear();
        }

        /// <summary>
        /// Adds the item at its sorted place; false when the set holds an item that compares
        /// equal. The tracking comparer finds the item just below it while the sorted set
        /// searches, and the new node goes after that one's node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Add(T item)
        {
            // Tracking must be on before components.Add, because the lower neighbour is recorded
            // during that call's comparisons.
            comparer.SetTrackedItem(item);
            bool added = components.Add(item);
            comparer.ClearTrackedItem();

            if (!added)
                return false;

            // Example: with 1, 5 and 9 held, adding 7 compares it with 5 (lower) and with 9
            // (higher), so LastLower is 5 and 7's node is linked after 5's node. Adding 0, or
            // adding to an empty set, finds nothing lower, so the node goes first.
            componentNodes[item] = comparer.HasLower ? list.AddAfter(componentNodes[comparer.LastLower], item) : list.AddFirst(item);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Remove(T item)
        {
            LinkedListNode<T> node;
            // Looked up with the dictionary's default equality, so an absent item returns false
            // before anything changes.
            if (!componentNodes.TryGetValue(item, out node))
                return false;

            components.Remove(item);
            componentNodes.Remove(item);
            // previousNodes gets the node while it is still linked into list, before list.Remove
            // unlinks it.
            LinkedList<T>.StepBack(previousNodes, node);
            list.Remove(node);
            return true;
        }

        /// <summary>
        /// Yields the items in order while the set may change. It goes on after the last item it
        /// met that is still in the set: items added after that one are met, items removed before
        /// they are met are not, and Clear ends the enumeration.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<T> GetEnumerator()
        {
            return list.GetSafeEnumerator(previousNodes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

    }
}
