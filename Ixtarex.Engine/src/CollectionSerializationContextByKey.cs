/*
 * Specialises the keyed context for items of type T, adding a nextKey counter and a reverse map
 * from item to uint key beside the base map from key to item, with add and remove helpers for one
 * item or an IList.
 */
using Ixtarex.OnlinePlatform.Util;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	internal class CollectionSerializationContextByKey<T> : CollectionSerializationContextBase<T>
	{
		private uint nextKey;
		/// <summary>
		/// T is the dictionary key, so equal items share one entry; Dictionary.Add throws on a
		/// duplicate key and on a null key.
		/// </summary>
		protected Dictionary<T, uint> allItemsByKey;

		public CollectionSerializationContextByKey(SynchronizableCollectionBase value) : base(value)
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
		private void AddItem(T item)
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
		private void RemoveItem(T item)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveItems(IList items)
		{
		}
	}
}
