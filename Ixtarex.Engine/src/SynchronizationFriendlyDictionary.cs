/*
 * Keeps a Dictionary and reports each change it makes. Add, Replace, Clear and Remove(TKey) change
 * the inner dictionary first and then raise CollectionChanged with KeyValuePair items. Each
 * constructor subscribes the dictionary to its own CollectionChanged. For every event, that
 * handler removes property-change handlers from old entries and adds them to new ones. Changes
 * raised later by a key or value are passed on through InstancePropertyChanged. Count changes are
 * reported from two places: the InstanceAdded or InstanceRemovedRange calls inside the mutators,
 * and the InstanceRemoved call in the handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Wraps a Dictionary&lt;TKey, TValue&gt; and implements both the generic and the non-generic
	/// dictionary interfaces.
	/// </summary>
	public class SynchronizationFriendlyDictionary<TKey, TValue> : SynchronizableCollectionBase, System.Collections.Generic.IDictionary<TKey, TValue>, System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<TKey, TValue>>, System.Collections.IEnumerable, System.Collections.IDictionary, System.Collections.ICollection, System.Collections.Generic.IReadOnlyDictionary<TKey, TValue>, System.Collections.Generic.IReadOnlyCollection<System.Collections.Generic.KeyValuePair<TKey, TValue>>, ISerializableCollection
	{
		private Dictionary<TKey, TValue> dictionary;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCollectionElementPropertyChanged(object element, PropertyChangedEventArgs e)
		{
			// Nothing is added before passing the change on.
			base.OnCollectionElementPropertyChanged(element, e);
		}

		/// <summary>
		/// The object indexer, Add(object, object) and Remove(object) take untyped arguments that
		/// need not match TKey or TValue.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CheckType()
		{
			// The flag depends only on the static types. For example, when TKey and TValue are
			// both object, it stays false and no element is ever subscribed.
			var keyType = typeof(TKey);
			var valueType = typeof(TValue);
			this.ElementsImplementINotifyPropertyChanged =
				typeof(INotifyPropertyChanged).IsAssignableFrom(keyType) || typeof(INotifyPropertyChanged).IsAssignableFrom(valueType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SynchronizationFriendlyDictionary_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Old items are handled before new ones. For Replace, this means an instance that is
			// both the old and the new value is unsubscribed and then subscribed again, so it ends
			// with exactly one handler.
			if (e.OldItems != null)
			{
				this.Unsubscribe(e.OldItems);
				// This runs for any event with OldItems, Replace and Clear included.
				this.InstanceRemoved();
			}
			if (e.NewItems != null)
			{
				this.Subscribe(e.NewItems);
			}
		}

		/// <summary>
		/// The items are entries from a change event. Each handler added here needs a matching
		/// removal in Unsubscribe, or removed entries keep raising changes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Subscribe(IList items)
		{
			if (!this.ElementsImplementINotifyPropertyChanged)
				return;
			// Each item is unboxed as KeyValuePair<TKey, TValue>, which matches the items this
			// class puts into its events.
			foreach (KeyValuePair<TKey, TValue> item in items)
			{
				if (item.Key is INotifyPropertyChanged key)
					key.PropertyChanged += this.Key_PropertyChanged;
				if (item.Value is INotifyPropertyChanged value)
					value.PropertyChanged += this.Value_PropertyChanged;
			}
		}

		/// <summary>
		/// Keys can raise property changes. Any property used by the key's GetHashCode or Equals
		/// must not change while the key is stored, or lookups stop finding it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Key_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.InstancePropertyChanged(sender);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The sender passed on is the value object, not its pair, and the original event args
			// are dropped.
			this.InstancePropertyChanged(sender);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Unsubscribe(IList items)
		{
			if (!this.ElementsImplementINotifyPropertyChanged)
				return;
			foreach (KeyValuePair<TKey, TValue> item in items)
			{
				if (item.Key is INotifyPropertyChanged key)
					key.PropertyChanged -= this.Key_PropertyChanged;
				if (item.Value is INotifyPropertyChanged value)
					value.PropertyChanged -= this.Value_PropertyChanged;
			}
		}

		/// <summary>
		/// The inner Add comes first, so a duplicate key throws ArgumentException before any Count
		/// or CollectionChanged notification.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(TKey key, TValue value)
		{
			this.dictionary.Add(key, value);
			var item = new KeyValuePair<TKey, TValue>(key, value);
			this.InstanceAdded(item);
			this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Replace(TKey key, TValue value)
		{
			// The old value is read before it is overwritten. The key must exist, which the
			// indexer checks before calling here.
			var oldItem = new KeyValuePair<TKey, TValue>(key, this.dictionary[key]);
			this.dictionary[key] = value;
			var newItem = new KeyValuePair<TKey, TValue>(key, value);
			// The pair constructor of the event args takes the new item first and the old item
			// second.
			this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItem, oldItem));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			// The entries are copied before clearing so the event can still list them. An empty
			// dictionary still raises an event, with an empty list.
			var items = new List<KeyValuePair<TKey, TValue>>(this.dictionary);
			this.dictionary.Clear();
			this.InstanceRemovedRange(items);
			this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, items));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizationFriendlyDictionary()
		{
			// The inner dictionary must exist before CheckType and before the handler is attached,
			// because the handler uses both the dictionary and the flag.
			this.dictionary = new Dictionary<TKey, TValue>();
			this.CheckType();
			this.CollectionChanged += this.SynchronizationFriendlyDictionary_CollectionChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizationFriendlyDictionary(int capacity)
		{
			this.dictionary = new Dictionary<TKey, TValue>(capacity);
			this.CheckType();
			this.CollectionChanged += this.SynchronizationFriendlyDictionary_CollectionChanged;
		}

		/// <summary>
		/// The comparer decides key equality. For example, StringComparer.OrdinalIgnoreCase makes
		/// "A" and "a" the same key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizationFriendlyDictionary(IEqualityComparer<TKey> comparer)
		{
			this.dictionary = new Dictionary<TKey, TValue>(comparer);
			this.CheckType();
			this.CollectionChanged += this.SynchronizationFriendlyDictionary_CollectionChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizationFriendlyDictionary(IDictionary<TKey, TValue> dictionary)
		{
			// Entries copied here raise no CollectionChanged event, so Subscribe never runs for
			// them.
			this.dictionary = new Dictionary<TKey, TValue>(dictionary);
			this.CheckType();
			this.CollectionChanged += this.SynchronizationFriendlyDictionary_CollectionChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizationFriendlyDictionary(int capacity, IEqualityComparer<TKey> comparer)
		{
			this.dictionary = new Dictionary<TKey, TValue>(capacity, comparer);
			this.CheckType();
			this.CollectionChanged += this.SynchronizationFriendlyDictionary_CollectionChanged;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizationFriendlyDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
		{
			this.dictionary = new Dictionary<TKey, TValue>(dictionary, comparer);
			this.CheckType();
			this.CollectionChanged += this.SynchronizationFriendlyDictionary_CollectionChanged;
		}

		public TValue this[TKey key]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.dictionary[key]; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// An existing key leads to a Replace event and a new key leads to an Add, so the
				// indexer setter never throws for a duplicate key.
				if (this.dictionary.ContainsKey(key)) this.Replace(key, value); else this.Add(key, value);
			}
		}

		public object this[object key]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return key is TKey k && this.dictionary.TryGetValue(k, out var value) ? (object)value : null; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Casts throw InvalidCastException when the key or value is not a TKey or TValue.
				// For a value type, a null value also makes the cast throw.
				this[(TKey)key] = (TValue)value;
			}
		}

		public IEqualityComparer<TKey> Comparer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.dictionary.Comparer; }
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.dictionary.Count; }
		}

		/// <summary>
		/// Keys and Values are live views of the inner dictionary and show later changes without
		/// being fetched again.
		/// </summary>
		public Dictionary<TKey, TValue>.KeyCollection Keys
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.dictionary.Keys; }
		}

		ICollection<TKey> IDictionary<TKey, TValue>.Keys
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.dictionary.Keys; }
		}

		public Dictionary<TKey, TValue>.ValueCollection Values
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.dictionary.Values; }
		}

		ICollection<TValue> IDictionary<TKey, TValue>.Values
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.dictionary.Values; }
		}

		public bool IsReadOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return false; }
		}

		ICollection IDictionary.Keys
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.dictionary.Keys; }
		}

		ICollection IDictionary.Values
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.dictionary.Values; }
		}

		public bool IsFixedSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return false; }
		}

		/// <summary>
		/// Locking on this object locks the inner dictionary's root, not this wrapper.
		/// </summary>
		public object SyncRoot
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ((ICollection)this.dictionary).SyncRoot; }
		}

		public bool IsSynchronized
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return false; }
		}

		IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.dictionary.Keys; }
		}

		IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.dictionary.Values; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(KeyValuePair<TKey, TValue> item)
		{
			this.Add(item.Key, item.Value);
		}

		/// <summary>
		/// The array needs room for Count items from arrayIndex. For example, Count 3 at arrayIndex
		/// 2 needs a Length of at least 5.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<TKey, TValue>>)this.dictionary).CopyTo(array, arrayIndex);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(object key, object value)
		{
			// Casts throw InvalidCastException on a type mismatch. A duplicate key then throws as
			// in Add.
			this.Add((TKey)key, (TValue)value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Remove(object key)
		{
			// A key of the wrong type is ignored without an exception, and nothing is raised.
			if (key is TKey k)
				this.Remove(k);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(Array array, int index)
		{
			((ICollection)this.dictionary).CopyTo(array, index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SerializeFromList(List<object> list)
		{
			// Each element is unboxed to a pair and added one at a time, with a separate event for
			// each. A duplicate key throws partway through, and the entries added before it stay.
			foreach (KeyValuePair<TKey, TValue> item in list)
				this.Add(item.Key, item.Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Remove(TKey key)
		{
			// A missing key returns false and raises nothing.
			if (!this.dictionary.TryGetValue(key, out var value))
				return false;
			this.dictionary.Remove(key);
			// Count is not reported here; the handler's InstanceRemoved call reports it when this
			// event arrives.
			this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value)));
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			// The pair counts as present only if its value also matches under the default equality
			// comparer. For example, key 1 with value "x" is not removed when 1 maps to "y".
			return ((ICollection<KeyValuePair<TKey, TValue>>)this.dictionary).Contains(item) && this.Remove(item.Key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ContainsKey(TKey key)
		{
			return this.dictionary.ContainsKey(key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool TryGetValue(TKey key, out TValue value)
		{
			return this.dictionary.TryGetValue(key, out value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return ((ICollection<KeyValuePair<TKey, TValue>>)this.dictionary).Contains(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(object key)
		{
			return key is TKey k && this.dictionary.ContainsKey(k);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
		{
			// The public method returns the struct enumerator without boxing. As with any
			// Dictionary, changing the collection during enumeration makes the next MoveNext throw
			// InvalidOperationException.
			return this.dictionary.GetEnumerator();
		}

		IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
		{
			return this.dictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.dictionary.GetEnumerator();
		}

		IDictionaryEnumerator IDictionary.GetEnumerator()
		{
			// This enumerator yields DictionaryEntry items instead of KeyValuePair.
			return ((IDictionary)this.dictionary).GetEnumerator();
		}
	}
}
