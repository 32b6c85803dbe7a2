/*
 * Add and Remove wrap the inner sorted set and raise a collection-changed event only when it
 * actually changes. Add also calls InstanceAdded first. Every read member hands straight to the
 * sorted set, so these members never raise events.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The members of ISet&lt;T&gt; that read the set, and its reported Add and Remove.
    /// </summary>
    public partial class SynchronizationFriendlySortedSet<T>
    {
        /// <summary>
        /// An item already in the set changes nothing and raises no event.
        /// </summary>
        public bool Add(T item)
        {
            if (!this.sortedSet.Add(item))
                return false;
            // InstanceAdded runs before the Add event is raised, and Remove has no matching call.
            this.InstanceAdded(item);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
            return true;
        }

        public bool Remove(T item)
        {
            // Removing an item that is not in the set returns false and raises no event.
            if (!this.sortedSet.Remove(item))
                return false;
            // The event carries only the removed item, with no index.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
            return true;
        }

        public bool Contains(T item)
        {
            return this.sortedSet.Contains(item);
        }

        /// <summary>
        /// The set comparisons use the sorted set's own comparer for equality.
        /// </summary>
        public bool IsProperSubsetOf(IEnumerable<T> other)
        {
            return this.sortedSet.IsProperSubsetOf(other);
        }

        public bool IsProperSupersetOf(IEnumerable<T> other)
        {
            return this.sortedSet.IsProperSupersetOf(other);
        }

        public bool IsSubsetOf(IEnumerable<T> other)
        {
            return this.sortedSet.IsSubsetOf(other);
        }

        public bool IsSupersetOf(IEnumerable<T> other)
        {
            return this.sortedSet.IsSupersetOf(other);
        }

        public bool Overlaps(IEnumerable<T> other)
        {
            return this.sortedSet.Overlaps(other);
        }

        public bool SetEquals(IEnumerable<T> other)
        {
            return this.sortedSet.SetEquals(other);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.sortedSet.GetEnumerator();
        }

        /// <summary>
        /// The non-generic enumerator reuses the generic one, so both walk the set in sorted order.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
