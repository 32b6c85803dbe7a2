/*
 * Holds state for keyed collection contexts: a map from uint keys to items of type T, three lists
 * of uint keys, a flag, the SynchronizableCollectionBase being watched and a settable Bitstream.
 * Uninitialize and CollectionChanged are virtual and are overridden by the by-key and key-value
 * contexts, which add their own reverse maps; they use the other members as they stand.
 */
using Ixtarex.OnlinePlatform.Util;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	internal abstract class CollectionSerializationContextBase<T> : ISerializableCollectionContext, ISerializationContext
	{
		protected Dictionary<uint, T> allItems;
		protected List<uint> added;
		protected List<uint> removed;
		protected List<uint> changed;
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
		public CollectionSerializationContextBase(SynchronizableCollectionBase value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ClearDelta()
		{
		}

		/// <summary>
		/// Write-only: there is no getter, so code reads the collection through the _collection
		/// field.
		/// </summary>
		protected SynchronizableCollectionBase collection
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// The signatures of this method and CollectionChanged match PropertyChangedEventHandler
		/// and NotifyCollectionChangedEventHandler, so both can be attached directly as event
		/// handlers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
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
