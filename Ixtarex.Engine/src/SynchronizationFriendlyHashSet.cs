/*
 * Wraps a HashSet<T> so that each change raises a collection-changed notification through the base
 * class. When T implements INotifyPropertyChanged, the set also keeps itself subscribed to
 * PropertyChanged on every element. Add, Remove and Clear raise Add or Remove events, and the
 * instance's own CollectionChanged handler hooks or unhooks the items those events list. The bulk
 * set operations work out the subscription difference themselves and then raise a Reset. Each
 * constructor calls CheckType before any subscription, because Subscribe and Unsubscribe do
 * nothing until its flag is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;

namespace Ixtarex.Engine
{
    public partial class SynchronizationFriendlyHashSet<T> : SynchronizableCollectionBase, ISet<T>, IReadOnlyCollection<T>, INotifyCollectionOrPropertyChanged, ISerializableCollection
    {
        /// <summary>
        /// The backing set. All reads and writes go to it, and its comparer decides membership and
        /// which items count as entered or left in set operations.
        /// </summary>
        HashSet<T> hashSet;

        #region SynchronizableCollectionBase
        protected override void OnCollectionElementPropertyChanged(object element, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnCollectionElementPropertyChanged(element, e);
        }
        #endregion

        #region Subscribe / Unsubscribe

        /// <summary>
        /// Keeps element subscriptions in step with the set. It runs on every CollectionChanged
        /// this instance raises: added items gain the element handler and removed items lose it.
        /// </summary>
        void SynchronizationFriendlySet_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            if(e.Action == NotifyCollectionChangedAction.Add)
            {
                this.Subscribe(e.NewItems);
            }
            else if(e.Action == NotifyCollectionChangedAction.Remove)
            {
                this.Unsubscribe(e.OldItems);
                // Runs after unsubscribing, so the base class hears of the removal once the items
                // no longer report property changes.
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
                // The Resets raised in this class are built without item lists, so both checks are
                // false for them and nothing is unhooked here. Their subscription changes were
                // already made in ApplySetOperation.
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
        /// Each listed item is cast to INotifyPropertyChanged and dereferenced. This is why the
        /// constructors and ApplySetOperation filter nulls out before calling.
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

        /// <summary>
        /// Passes only the changed element on to the base class; the property name in the event
        /// arguments is dropped.
        /// </summary>
        void CollectionElement_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.InstancePropertyChanged(sender);
        }
        #endregion
        /// <summary>
        /// Sets the two element flags from T once per instance. Primitive types such as int get
        /// neither flag, so such sets never subscribe anything.
        /// </summary>
        private void CheckType()
        {
            #region  Check type
            var elementType = typeof(T);
            var isPrimitive = elementType.IsPrimitive;

            // True only when T's direct base type is a constructed List<>, for example a class
            // deriving from List<string>. A T that is List<string> itself has object as its base
            // type and gives false.
            this.ElementsImplementINotifyCollectionChanged =
                isPrimitive == false &&
                elementType.BaseType != null &&
                elementType.BaseType.IsGenericType &&
                elementType.BaseType.GetGenericTypeDefinition() == typeof(List<>);

            // True when T implements INotifyPropertyChanged, directly or through a base type or
            // another interface. Subscribe and Unsubscribe check this flag.
            this.ElementsImplementINotifyPropertyChanged =
                isPrimitive == false &&
                elementType.GetInterfaces().Any(x => x == typeof(INotifyPropertyChanged));
            #endregion
        }
 
        #region SynchronizationFriendlySet
        public SynchronizationFriendlyHashSet()
            : base()
        {
            this.hashSet = new HashSet<T>();
            this.CheckType();
            // Attached after the set is filled, so items passed to a constructor raise no event.
            this.CollectionChanged += this.SynchronizationFriendlySet_CollectionChanged;
        }
        public SynchronizationFriendlyHashSet(IEqualityComparer<T> comparer)
            : base()
        {
            this.hashSet = new HashSet<T>(comparer);
            this.CheckType();
            this.CollectionChanged += this.SynchronizationFriendlySet_CollectionChanged;
        }
        public SynchronizationFriendlyHashSet(IEnumerable<T> collection)
            : base()
        {
            this.hashSet = new HashSet<T>(collection);
            this.CheckType();
            this.CollectionChanged += this.SynchronizationFriendlySet_CollectionChanged;
            // Items given to a constructor raise no Add event, so they are hooked here directly.
            // Nulls are skipped because Subscribe would dereference them, and ToArray supplies the
            // IList that Subscribe takes.
            this.Subscribe(this.hashSet.Where(x => x != null).ToArray());
        }
        public SynchronizationFriendlyHashSet(IEnumerable<T> collection, IEqualityComparer<T> comparer)
            : base()
        {
            this.hashSet = new HashSet<T>(collection, comparer);
            this.CheckType();
            this.CollectionChanged += this.SynchronizationFriendlySet_CollectionChanged;
            this.Subscribe(this.hashSet.Where(x => x != null).ToArray());
        }
        #endregion
        #region ISet<T>
        /// <summary>
        /// The comparer passed to a constructor, or T's default equality comparer when none was
        /// given.
        /// </summary>
        public IEqualityComparer<T> Comparer
        {
            get
            {
                return this.hashSet.Comparer;
            }
        }
        public int Count
        {
            get
            {
                return this.hashSet.Count;
            }
        }
        public bool IsReadOnly
        {
            get
            {
                return ((ICollection<T>)this.hashSet).IsReadOnly;
            }
        }
        public void Clear()
        {
            this.ClearItems();
        }
        /// <summary>
        /// Copies the contents before clearing so the Remove event can list every removed item,
        /// which lets the CollectionChanged handler unhook each one. The event is a Remove carrying
        /// all items, not a Reset.
        /// </summary>
        protected virtual void ClearItems()
        {
            {
                var items = this.hashSet.ToArray();
                this.hashSet.Clear();
                this.InstanceRemovedRange(items);
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items));
            }
        }
        public void CopyTo(T[] array)
        {
            this.hashSet.CopyTo(array);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this.hashSet.CopyTo(array, arrayIndex);
        }

        public void CopyTo(T[] array, int arrayIndex, int count)
        {
            this.hashSet.CopyTo(array, arrayIndex, count);
        }

        public void ExceptWith(IEnumerable<T> other)
        {
            this.ApplySetOperation(this.hashSet.ExceptWith, other);
            // Raised after ApplySetOperation has already adjusted subscriptions, so listeners see
            // the final contents. A Reset names no items, so listeners must re-read the whole set.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void IntersectWith(IEnumerable<T> other)
        {
            this.ApplySetOperation(this.hashSet.IntersectWith, other);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void SymmetricExceptWith(IEnumerable<T> other)
        {
            this.ApplySetOperation(this.hashSet.SymmetricExceptWith, other);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void TrimExcess()
        {
            this.hashSet.TrimExcess();
            // The contents do not change, yet a Reset is still raised.
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void UnionWith(IEnumerable<T> other)
        {
            this.ApplySetOperation(this.hashSet.UnionWith, other);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Runs one HashSet&lt;T&gt; operation, then adjusts element subscriptions from the
        /// difference between the contents before and after. Example: before {a, b, c},
        /// IntersectWith {b, c, d} leaves {b, c}, so a is unhooked and nothing is hooked. UnionWith
        /// {c, d} would instead leave {a, b, c, d} and hook only d.
        /// </summary>
        private void ApplySetOperation(Action<IEnumerable<T>> operation, IEnumerable<T> other)
        {
            // The snapshot uses the set's own comparer, so the Contains checks below judge
            // equality the same way the operation did.
            var before = new HashSet<T>(this.hashSet, this.hashSet.Comparer);
            operation(other);
            this.Unsubscribe(before.Where(x => x != null && !this.hashSet.Contains(x)).ToArray());
            this.Subscribe(this.hashSet.Where(x => x != null && !before.Contains(x)).ToArray());
        }

        /// <summary>
        /// An item already in the set changes nothing and raises no event.
        /// </summary>
        public bool Add(T item)
        {
            if (!this.hashSet.Add(item))
                return false;
            // Base bookkeeping runs before the Add event, whose handler then hooks the item.
            this.InstanceAdded(item);
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
            return true;
        }

        public bool Remove(T item)
        {
            // An absent item returns false with no event. Unhooking and the parameterless
            // InstanceRemoved call come from the CollectionChanged handler's Remove branch.
            if (!this.hashSet.Remove(item))
                return false;
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
            return true;
        }

        public bool Contains(T item)
        {
            return this.hashSet.Contains(item);
        }

        public bool IsProperSubsetOf(IEnumerable<T> other)
        {
            return this.hashSet.IsProperSubsetOf(other);
        }

        public bool IsProperSupersetOf(IEnumerable<T> other)
        {
            return this.hashSet.IsProperSupersetOf(other);
        }

        public bool IsSubsetOf(IEnumerable<T> other)
        {
            return this.hashSet.IsSubsetOf(other);
        }

        public bool IsSupersetOf(IEnumerable<T> other)
        {
            return this.hashSet.IsSupersetOf(other);
        }

        public bool Overlaps(IEnumerable<T> other)
        {
            return this.hashSet.Overlaps(other);
        }

        public bool SetEquals(IEnumerable<T> other)
        {
            return this.hashSet.SetEquals(other);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.hashSet.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        void ICollection<T>.Add(T item)
        {
            // ICollection<T>.Add returns nothing, so the flag telling whether the item was new is
            // discarded.
            this.Add(item);
        }


        #endregion
        #region ISerializableCollection

        /// <summary>
        /// Adds the objects one at a time through Add, so each new item raises its own Add event
        /// and is hooked. Duplicates are skipped silently. An object that is not a T throws at its
        /// cast, and the items added before it stay added.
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
