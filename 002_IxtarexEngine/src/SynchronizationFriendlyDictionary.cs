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
		}

		/// <summary>
		/// The object indexer, Add(object, object) and Remove(object) take untyped arguments that
		/// need not match TKey or TValue.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CheckType()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SynchronizationFriendlyDictionary_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// The items are entries from a change event. Each handler added here needs a matching
		/// removal in Unsubscribe, or removed entries keep raising changes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Subscribe(IList items)
		{
		}

		/// <summary>
		/// Keys can raise property changes. Any property used by the key's GetHashCode or Equals
		/// must not change while the key is stored, or lookups stop finding it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Key_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Unsubscribe(IList items)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(TKey key, TValue value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Replace(TKey key, TValue value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizationFriendlyDictionary()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizationFriendlyDictionary(int capacity)
		{
		}

		/// <summary>
		/// The comparer decides key equality. For example, StringComparer.OrdinalIgnoreCase makes
		/// "A" and "a" the same key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizationFriendlyDictionary(IEqualityComparer<TKey> comparer)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizationFriendlyDictionary(IDictionary<TKey, TValue> dictionary)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizationFriendlyDictionary(int capacity, IEqualityComparer<TKey> comparer)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SynchronizationFriendlyDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
		{
		}

		public TValue this[TKey key]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public object this[object key]
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public IEqualityComparer<TKey> Comparer
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public Dictionary<TKey, TValue>.KeyCollection Keys
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		ICollection<TKey> IDictionary<TKey, TValue>.Keys
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public Dictionary<TKey, TValue>.ValueCollection Values
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		ICollection<TValue> IDictionary<TKey, TValue>.Values
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsReadOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		ICollection IDictionary.Keys
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		ICollection IDictionary.Values
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsFixedSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public object SyncRoot
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsSynchronized
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(KeyValuePair<TKey, TValue> item)
		{
		}

		/// <summary>
		/// The array needs room for Count items from arrayIndex. For example, Count 3 at arrayIndex
		/// 2 needs a Length of at least 5.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(object key, object value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Remove(object key)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(Array array, int index)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SerializeFromList(List<object> list)
		{
		}
	}
}
