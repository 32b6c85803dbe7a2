/*
 * Keeps the BitStream handed to its constructor and gives it back through the Bitstream property,
 * as a context that fills both the ISerializableCollectionContext and ISerializationContext roles.
 */
using Ixtarex.OnlinePlatform.Util;
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	internal class CollectionSerializationContext : ISerializableCollectionContext, ISerializationContext
	{
		private object value;
		private BitStream bitstream;
		private ISerializableCollectionContext serializableCollectionContext;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CollectionSerializationContext(BitStream bitstream)
		{
			// Stored as given with no check, so a null stream is later returned from Bitstream as
			// null.
			this.bitstream = bitstream;
		}

		/// <summary>
		/// The stream the context was made for.
		/// </summary>
		public BitStream Bitstream
		{
			get { return bitstream; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Initialize(object value, Type type)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Uninitialize()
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
