/*
 * Tracks a collection by position rather than by key: it stands apart from
 * CollectionSerializationContextBase and keeps a queue of Operation values, each an index, one of
 * four operation types and a value of type T. Its item helpers take an IList and a start index,
 * the same shape as the items and starting indices carried by NotifyCollectionChangedEventArgs,
 * while RemoveKey still takes a uint key.
 */
using Ixtarex.OnlinePlatform.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	internal class CollectionSerializationContextByIndex<T> : ISerializableCollectionContext, ISerializationContext
	{
		/// <summary>
		/// All fields are readonly and the only constructor is private, so values are built only
		/// inside the struct; default(Operation) still exists, with index 0, type Add and
		/// default(T).
		/// </summary>
		private struct Operation
		{
			public readonly int index;

			public readonly OperationType type;

			public readonly T value;

			[MethodImpl(MethodImplOptions.NoInlining)]
			private Operation(int index, OperationType type, T value)
			{
				this.index = index;
				this.type = type;
				this.value = value;
			}

			public enum OperationType
			{
				Add = 0,
				Remove = 1,
				Replace = 2,
				Clear = 3
			}
		}

		/// <summary>
		/// A Queue gives operations back in the order they went in, so dequeuing replays edits in
		/// sequence: an Add at index 2 queued before a Remove at index 0 comes out first.
		/// </summary>
		private Queue<Operation> operations;
		protected bool isSynchronizingFromStream;
		protected SynchronizableCollectionBase _collection;

		/// <summary>
		/// The stream the context writes to, bound by whoever makes it.
		/// </summary>
		public BitStream Bitstream { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Initialize(object value, Type type)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Uninitialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CollectionSerializationContextByIndex(SynchronizableCollectionBase value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ClearDelta()
		{
		}

		protected SynchronizableCollectionBase collection
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReplaceItems(IList oldItems, IList newItems, int startingIndex)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReplaceItem(T item, int index)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddItem(T item, int index)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddItems(IList items, int startingIndex)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveKey(uint key)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveItems(IList items, int index)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void RemoveAllItems()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SynchronizeTo(object value, BitStream bitstream)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SynchronizeTo(BitStream bitstream)
		{
		}
	}
}
