/*
 * A list that raises events when items are added, removed or replaced, and passes the sender given
 * at construction to the item events. Every change raises its item event first and then Changed,
 * whose sender is the list itself. Reads and enumeration go straight to the wrapped List<T>.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Util;

namespace Ixtarex.Collections
{
    public partial class EventedList<T> : IList<T>
    {
        public event ItemEventHandler<T> ItemAdded;
        public event ItemEventHandler<T> ItemRemoved;
        public event ItemEventHandler<T> ItemChanged;
        public event EventHandler Changed;

        List<T> list;

        /// <summary>
        /// The object reported as sender of the item events, which may be null.
        /// </summary>
        object sender;

        public EventedList(object sender = null)
        {
            list = new List<T>();

            this.sender = sender;
        }

        public EventedList(int capacity, object sender = null)
        {
            list = new List<T>(capacity);

            this.sender = sender;
        }

        public EventedList(IEnumerable<T> collection, object sender = null)
        {
            list = new List<T>(collection);

            this.sender = sender;
        }

        public void Insert(int index, T item)
        {
            list.Insert(index, item);

            // Handlers run after the item is in the list, so they can read it at its index.
            OnItemAdded(item);
            OnChanged();
        }

        public void RemoveAt(int index)
        {
            // Read before removal so the event can carry the removed item; an index out of range
            // throws before anything changes.
            var item = list[index];

            list.RemoveAt(index);

            OnItemRemoved(item);
            OnChanged();
        }

        public T this[int index]
        {
            get { return list[index]; }
            set
            {
                var item = list[index];

                list[index] = value;

                // ItemChanged carries the old item that was replaced, not the new value.
                OnItemChanged(item);
                OnChanged();
            }
        }

        public void Add(T item)
        {
            list.Add(item);

            OnItemAdded(item);
            OnChanged();
        }

        public void Clear()
        {
            // Each item is reported while the list still holds it, and the check skips the loop
            // when nobody listens.
            if (ItemRemoved != null)
            {
                foreach (var item in list)
                    OnItemRemoved(item);
            }

            list.Clear();
            // Changed fires even when the list was already empty.
            OnChanged();
        }

        /// <summary>
        /// Removes the first occurrence; nothing is raised when the item is not in the list.
        /// </summary>
        public bool Remove(T item)
        {
            int index = list.IndexOf(item);

            if (index < 0)
                return false;

            // Removing through RemoveAt raises the same events as a removal by index.
            RemoveAt(index);
            return true;
        }

        public bool Contains(T item)
        {
            return list.Contains(item);
        }

        public int IndexOf(T item)
        {
            return list.IndexOf(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return list.Count; }
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        protected virtual void OnItemAdded(T item)
        {
            if (ItemAdded != null)
                ItemAdded(sender, new ItemEventArgs<T>(item));
        }

        protected virtual void OnItemRemoved(T item)
        {
            if (ItemRemoved != null)
                ItemRemoved(sender, new ItemEventArgs<T>(item));
        }

        protected virtual void OnItemChanged(T item)
        {
            if (ItemChanged != null)
                ItemChanged(sender, new ItemEventArgs<T>(item));
        }

        protected virtual void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }
}
