using System;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine
{
	public class NetworkPacket
	{
		/// <summary>
		/// Minimum number of bits that can hold every packet type: ceil(log2(count)). Example: 5
		/// types gives log2(5) ≈ 2.32, which rounds up to 3 bits.
		/// </summary>
		private static int networkTypeBitCount = (int)System.Math.Ceiling(System.Math.Log(Enum.GetValues(typeof(NetworkPacketType)).Length, 2.0));

		private int initialPosition;

		private readonly NetworkPacketType type;

		private BitStream bitStream;

		public bool IsEmpty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Private, so packets can only be created inside this class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private NetworkPacket(BitStream bitStream, NetworkPacketType type)
		{
		}

		public NetworkPacketType PacketType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public BitStream BitStream
		{
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static NetworkPacket()
		{
		}
	}
}
