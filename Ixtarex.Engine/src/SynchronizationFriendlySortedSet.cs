/*
 * Wraps a SortedSet<T> so that changes raise collection-changed notifications through the base
 * class. When T implements INotifyPropertyChanged, the set also stays subscribed to
 * PropertyChanged on each element. Clear raises a Remove event listing every item, and the
 * instance's own CollectionChanged handler unhooks them. The bulk set operations work out which
 * items entered or left, adjust subscriptions themselves, and then raise a Reset. Each constructor
 * runs CheckType before any subscription, because Subscribe and Unsubscribe depend on its flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;

namespace Ixtarex.Engine
{
    public partial class SynchronizationFriendlySortedSet<T> : SynchronizableCollectionBase, ISet<T>, ICollection, IReadOnlyCollection<T>, INotifyCollectionOrPropertyChanged, ISerializableCollection
    {
        /// <summary>
        /// The backing set. Its comparer orders the items and also decides equality, so two items
        /// that compare as zero are kept once.
        /// </summary>
        SortedSet<T> sortedSet;

        #region SynchronizationFriendlySortedSet
        /// <summary>
        /// Computes the element flags from T. Primitive types get neither flag. The
        /// property-changed flag needs T to implement INotifyPropertyChanged, and the other needs
        /// T's direct base type to be a constructed List&lt;&gt;.
        /// </summary>
        void CheckType()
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

        /// <summary>
        /// Hooks or unhooks the items listed by this instance's own events. The Resets raised here
        /// carry no item lists, so that branch does nothing for them.
        /// </summary>
        void SynchronizationFriendlySortedSet_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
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

        /// <summary>
        /// Every listed item is cast and dereferenced, so the lists passed in must hold no nulls.
        /// </summary>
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
        
        public SynchronizationFriendlySortedSet() :
            base()
        {
            // Uses Comparer<T>.Default, so items of a T with no natural ordering throw once two of
            // them must be compared.
            this.sortedSet = new SortedSet<T>();
            this.CheckType();
            // Attached after the set is filled, so constructor items raise no event.
            this.CollectionChanged += this.SynchronizationFriendlySortedSet_CollectionChanged;
        }
        public SynchronizationFriendlySortedSet(IComparer<T> comparer)
            : base()
        {
            this.sortedSet = new SortedSet<T>(comparer);
            this.CheckType();
            this.CollectionChanged += this.SynchronizationFriendlySortedSet_CollectionChanged;
        }
        public SynchronizationFriendlySortedSet(IEnumerable<T> collection)
            : base()
        {
            // Items that compare equal under the comparer are kept once, in sorted order.
            this.sortedSet = new SortedSet<T>(collection);
            this.CheckType();
            this.CollectionChanged += this.SynchronizationFriendlySortedSet_CollectionChanged;
            // Constructor items raise no Add event, so the non-null ones are hooked here directly.
            this.Subscribe(this.sortedSet.Where(x => x != null).ToArray());
        }
        public SynchronizationFriendlySortedSet(IEnumerable<T> collection, IComparer<T> comparer)
            : base()
        {
            this.sortedSet = new SortedSet<T>(collection, comparer);
            this.CheckType();
            this.CollectionChanged += this.SynchronizationFriendlySortedSet_CollectionChanged;
            this.Subscribe(this.sortedSet.Where(x => x != null).ToArray());
        }
        protected override void OnCollectionElementPropertyChanged(object element, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnCollectionElementPropertyChanged(element, e);
        }
        #endregion
        #region ISet<T>
        public int Count
        {
            get
            {
                return this.sortedSet.Count;
            }
        }
        public T Min
        {
            get
            {
                // The smallest item by the comparer; an empty SortedSet gives default(T).
                return this.sortedSet.Min;
            }
        }
        public T Max
        {
            get
            {
                // The largest item by the comparer; an empty set gives default(T).
                return this.sortedSet.Max;
            }
        }
        public bool IsReadOnly
        {
            get
            {
                return ((ICollection<T>)this.sortedSet).IsReadOnly;
            }
        }
        public object SyncRoot
        {
            get
            {
                return ((ICollection)this.sortedSet).SyncRoot;
            }
        }
        public bool IsSynchronized
        {
            get
            {
                return ((ICollection)this.sortedSet).IsSynchronized;
            }
        }
        public void Clear()
        {
            this.ClearItems();
        }
        public void CopyTo(T[] array)
        {
            this.sortedSet.CopyTo(array);
        }
        public void CopyTo(T[] array, int index)
        {
            this.sortedSet.CopyTo(array, index);
        }

        public void CopyTo(T[] array, int index, int count)
        {
            this.sortedSet.CopyTo(array, index, count);
        }
        public void CopyTo(Array array, int index)
        {
            ((ICollection)this.sortedSet).CopyTo(array, index);
        }

        void ICollection<T>.Add(T item)
        {
            // Forwards to the class's public Add and drops its result.
            this.Add(item);
        }

        public void ExceptWith(IEnumerable<T> other)
        {
            this.ApplySetOperation(this.sortedSet.ExceptWith, other);
            // Raised after subscriptions are already adjusted. A Reset lists no items, so
            // listeners must re-read the set.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void IntersectWith(IEnumerable<T> other)
        {
            this.ApplySetOperation(this.sortedSet.IntersectWith, other);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        /// <summary>
        /// Snapshots the items before clearing so the Remove event can list each one for the
        /// handler to unhook. Unlike the list and hash set versions, this one is private rather
        /// than virtual.
        /// </summary>
        private void ClearItems()
        {
            {
                var items = this.sortedSet.ToArray();
                this.sortedSet.Clear();
                this.InstanceRemovedRange(items);
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items));
            }
        }

        public void SymmetricExceptWith(IEnumerable<T> other)
        {
            this.ApplySetOperation(this.sortedSet.SymmetricExceptWith, other);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void UnionWith(IEnumerable<T> other)
        {
            this.ApplySetOperation(this.sortedSet.UnionWith, other);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Compares the contents before and after the operation. Example: before {a, b, c},
        /// ExceptWith {b, x} leaves {a, c}, so b is unhooked and nothing is hooked. The snapshot
        /// keeps the comparer, so Contains judges equality as the operation did.
        /// </summary>
        private void ApplySetOperation(Action<IEnumerable<T>> operation, IEnumerable<T> other)
        {
            var before = new SortedSet<T>(this.sortedSet, this.sortedSet.Comparer);
            operation(other);
            this.Unsubscribe(before.Where(x => x != null && !this.sortedSet.Contains(x)).ToArray());
            this.Subscribe(this.sortedSet.Where(x => x != null && !before.Contains(x)).ToArray());
        }
        #endregion
        #region ISerializableCollection
        /// <summary>
        /// Adds each object through Add, so each one is reported separately. An object that is not
        /// a T throws at its cast after the earlier ones were added.
        /// </summary>
        public void SerializeFromList(List<object> list)
        {
            for (int i=0; i<list.Count; i++)
            {
                this.Add((T)list[i]);
            }
        }

        #endregion

        private void IgnoreItem(object x)
        {
           
        }
    }
}
