/*
 * Does the same for KeyValuePair<TKey, TValue> items: the base map holds whole pairs under uint
 * keys, while the reverse map and the nextKey counter work from the pair's TKey alone.
 */
using Ixtarex.OnlinePlatform.Util;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	internal class CollectionSerializationContextByKeyValue<TKey, TValue> : CollectionSerializationContextBase<KeyValuePair<TKey, TValue>>
	{
		private uint nextKey;
		/// <summary>
		/// Keyed by TKey rather than by the whole pair, so two pairs with the same key but
		/// different values map to one entry; as with any Dictionary, TKey cannot be null.
		/// </summary>
		protected Dictionary<TKey, uint> allItemsByKey;

		public CollectionSerializationContextByKeyValue(SynchronizableCollectionBase value) : base(value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Uninitialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddItem(KeyValuePair<TKey, TValue> item)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddItems(IList items)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveKey(uint key)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveItem(KeyValuePair<TKey, TValue> item)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveItems(IList items)
		{
		}
	}
}
