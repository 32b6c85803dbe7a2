/*
 * Wraps a List<T> so that inserts, removals, replacements and clears raise collection-changed
 * notifications through the base class. When T implements INotifyPropertyChanged, the list also
 * stays subscribed to PropertyChanged on each element. Each changing method first updates the
 * inner list, then informs the base class through InstanceAdded or InstanceRemoved, then raises
 * the event. The instance's own CollectionChanged handler hooks or unhooks the items that event
 * lists. Reverse, TrimExcess and the Capacity setter change the list without raising anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;

namespace Ixtarex.Engine
{
    public partial class SynchronizationFriendlyList<T> : SynchronizableCollectionBase, IList<T>, IReadOnlyList<T>, IList, ISerializableCollection
    {
        /// <summary>
        /// The backing list. It accepts duplicates and nulls, and the indexes used here are its
        /// indexes.
        /// </summary>
        List<T> list;

        #region SynchronizableCollectionBase
        protected override void OnCollectionElementPropertyChanged(object element, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnCollectionElementPropertyChanged(element, e);
        }
        #endregion

        #region Subscribe / Unsubscribe

        void SynchronizationFriendlyList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            if(e.Action == NotifyCollectionChangedAction.Add)
            {
                this.Subscribe(e.NewItems);
            }
            else if(e.Action == NotifyCollectionChangedAction.Remove)
            {
                this.Unsubscribe(e.OldItems);
                this.InstanceRemoved();
            }
            else if(e.Action == NotifyCollectionChangedAction.Replace)
            {
                this.Unsubscribe(e.OldItems);
                this.Subscribe(e.NewItems);
                this.InstanceRemoved();
            }
            else if(e.Action == NotifyCollectionChangedAction.Reset)
            {
                // No method in this class raises a Reset. When one carrying item lists arrives,
                // both lists are unhooked.
                if(e.NewItems != null)
                {
                    this.Unsubscribe(e.NewItems);
                }
                if(e.OldItems != null)
                {
                    this.Unsubscribe(e.OldItems);
                }
            }
        }

        void Subscribe(IList items)
        {
            if(this.ElementsImplementINotifyPropertyChanged)
            {
                foreach(INotifyPropertyChanged item in items)
                {
                    item.PropertyChanged += this.CollectionElement_PropertyChanged;
                }
            }
        }
        void Unsubscribe(IList items)
        {
            if(this.ElementsImplementINotifyPropertyChanged)
            {
                foreach(INotifyPropertyChanged item in items)
                {
                    item.PropertyChanged -= this.CollectionElement_PropertyChanged;
                }
            }
        }

        void CollectionElement_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.InstancePropertyChanged(sender);
        }
        #endregion
        /// <summary>
        /// Same flags as the set types. The property-changed flag needs T to implement
        /// INotifyPropertyChanged. The other needs T's direct base type to be a constructed
        /// List&lt;&gt;, for example a class deriving from List&lt;int&gt;.
        /// </summary>
        private void CheckType()
        {
            #region  Check type
            var elementType = typeof(T);
            var isPrimitive = elementType.IsPrimitive;

            this.ElementsImplementINotifyCollectionChanged =
                isPrimitive == false &&
                elementType.BaseType != null &&
                elementType.BaseType.IsGenericType &&
                elementType.BaseType.GetGenericTypeDefinition() == typeof(List<>);

            this.ElementsImplementINotifyPropertyChanged =
                isPrimitive == false &&
                elementType.GetInterfaces().Any(x => x == typeof(INotifyPropertyChanged));
            #endregion
        }
 
        #region SynchronizationFriendlySet
        public SynchronizationFriendlyList()
            : base()
        {
            this.list = new List<T>();
            this.CheckType();
            // Attached after the list is filled, so items passed to a constructor raise no event.
            this.CollectionChanged += this.SynchronizationFriendlyList_CollectionChanged;
        }

        public SynchronizationFriendlyList(int capacity)
            : base()
        {
            this.list = new List<T>(capacity);
            this.CheckType();
            this.CollectionChanged += this.SynchronizationFriendlyList_CollectionChanged;
        }
        
        public SynchronizationFriendlyList(IEnumerable<T> collection)
            : base()
        {
            this.list = new List<T>(collection);
            this.CheckType();
            this.CollectionChanged += this.SynchronizationFriendlyList_CollectionChanged;
            // Items copied in by the constructor raise no Add event, so the non-null ones are
            // hooked here directly.
            this.Subscribe(this.list.Where(x => x != null).ToArray());
        }
        #endregion
        #region IList<T>

        public T this[int index]
        {
            get
            {
                return this.list[index];
            }
            set
            {
                // Reading the old value first saves it for the event and makes a bad index throw
                // before anything changes.
                var oldValue = this.list[index];
                this.list[index] = value;
                // The base class is told of the old value's removal before the Replace event. That
                // event carries the new and old values, so the handler unhooks the old element and
                // hooks the new one.
                this.InstanceRemoved(oldValue);
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, this.list[index], oldValue));
            }
        }

        public int Count
        {
            get
            {
                return this.list.Count;
            }
        }

        public int Capacity
        {
            get
            {
                return this.list.Capacity;
            }
            set
            {
                this.list.Capacity = value;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return ((IList)this.list).IsReadOnly;
            }
        }

        public bool IsFixedSize
        {
            get
            {
                return ((IList)this.list).IsFixedSize;
            }
        }
 
        public object SyncRoot
        {
            get
            {
                return ((IList)this.list).SyncRoot;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return ((IList)this.list).IsSynchronized;
            }
        }

        object IList.this[int index]
        {
            get
            {
                return this.list[index];
            }
            set
            {
                // A value that is not a T throws InvalidCastException before the list is touched.
                // Otherwise the typed setter does the tracking and raises the Replace event.
                this[index] = (T)value;
            }
        }
        public void Add(T item)
        {
            this.list.Add(item);
            // Duplicates and nulls are accepted. The Add event names the item but gives no index.
            this.InstanceAdded(item);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }
        /// <summary>
        /// The collection is enumerated three times, by AddRange, InstanceAddedRange and ToArray,
        /// so a lazily computed sequence must yield the same items each time. The single Add event
        /// lists all of them.
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            this.list.AddRange(collection);
            this.InstanceAddedRange(collection);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, collection.ToArray()));
        }
        public void Clear()
        {
            this.ClearItems();
        }
        public void CopyTo(T[] array, int arrayIndex)
        {
            this.list.CopyTo(array, arrayIndex);
        }

        public void CopyTo(int index, T[] array, int arrayIndex, int count)
        {
            this.list.CopyTo(index, array, arrayIndex, count);
        }

        public void CopyTo(T[] array)
        {
            this.list.CopyTo(array);
        }

        public void RemoveAt(int index)
        {
            // Captured before removal so the Remove event can carry it, and so an out-of-range
            // index throws before any change.
            var oldItem = this.list[index];
            this.list.RemoveAt(index);
            this.InstanceRemoved(oldItem);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldItem));
        }

        public void RemoveRange(int index, int count)
        {
            // GetRange copies the items to be removed and throws for an invalid range before the
            // list changes. Example: for [a, b, c, d], RemoveRange(1, 2) removes b and c and
            // reports both in one Remove event.
            var oldItems = this.list.GetRange(index, count);
            this.list.RemoveRange(index, count);
            this.InstanceRemovedRange(oldItems);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, oldItems));
        }

        public void Reverse(int index, int count)
        {
            // Reorders in place with no notification or bookkeeping.
            this.list.Reverse(index, count);
        }

        public void TrimExcess()
        {
            this.list.TrimExcess();
        }
        /// <summary>
        /// Snapshots the contents before clearing so the Remove event lists every item and the
        /// handler unhooks each one. The event is a Remove with all items, not a Reset.
        /// </summary>
        protected virtual void ClearItems()
        {
            {
                var items = this.list.ToArray();
                this.list.Clear();
                this.InstanceRemovedRange(items);
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items));
            }
        }

        /// <summary>
        /// Casts the value to T and goes through Insert(int, T), so it is tracked and reported.
        /// </summary>
        public void Insert(int index, object value)
        {
            this.Insert(index, (T)value);
        }

        /// <summary>
        /// Like Insert(int, object), this removal goes through the generic path and is reported.
        /// </summary>
        public void Remove(object value)
        {
            // The non-generic IndexOf gives the index of the first equal element. It returns -1
            // for a value that is absent or not a T, and then nothing is removed and no event is
            // raised.
            int index = ((IList)this.list).IndexOf(value);
            if(index >= 0)
            {
                this.RemoveAt(index);
            }
        }
       
        public void CopyTo(Array array, int index)
        {
            ((IList)this.list).CopyTo(array, index);
        }
        #endregion
        #region ISerializableCollection

        /// <summary>
        /// Appends each object through Add, so each one raises its own Add event and duplicates are
        /// kept. An object that is not a T throws at its cast after the earlier items were added.
        /// </summary>
        public void SerializeFromList(List<object> _list)
        {
            for (int i=0; i<_list.Count; i++)
            {
                this.Add((T)_list[i]);
            }
        }

        #endregion

        /// <summary>
        /// Runs the action over the backing list directly and raises no event.
        /// </summary>
        public void ForEach(Action<T> action)
        {
            this.list.ForEach(action);
        }
        public void Insert(int index, T item)
        {
            // The insert happens before the event, so the Add event fires with the item already in
            // place but no index in its arguments.
            this.list.Insert(index, item);
            this.InstanceAdded(item);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }
        /// <summary>
        /// The same triple enumeration as in AddRange applies to this collection.
        /// </summary>
        public void InsertRange(int index, IEnumerable<T> collection)
        {
            this.list.InsertRange(index, collection);
            this.InstanceAddedRange(collection);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, collection.ToArray()));
        }

        private void IgnoreItem(object x)
        {
           
        }
    }

}
