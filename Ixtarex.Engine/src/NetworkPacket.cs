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
		private static int networkTypeBitCount = (int)Math.Ceiling(Math.Log(Enum.GetValues(typeof(NetworkPacketType)).Length, 2.0));

		private int initialPosition;

		private readonly NetworkPacketType type;

		private BitStream bitStream;

		/// <summary>
		/// True while nothing follows the packet's type.
		/// </summary>
		public bool IsEmpty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return BitStream.Length == initialPosition; }
		}

		/// <summary>
		/// Private, so packets can only be created inside this class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private NetworkPacket(BitStream bitStream, NetworkPacketType type)
		{
			this.bitStream = bitStream;
			this.type = type;
			BitStream = bitStream;
			PacketType = type;
		}

		/// <summary>
		/// A packet to fill: its stream starts with the type.
		/// </summary>
		public static NetworkPacket Create(BitStream.BitStreamContext context, NetworkPacketType type)
		{
			var stream = new BitStream(context);
			stream.OpenStream();
			stream.Write((uint)type, networkTypeBitCount);
			var packet = new NetworkPacket(stream, type);
			packet.initialPosition = stream.Length;
			return packet;
		}

		/// <summary>
		/// The bytes that go on the wire: the stream's length in bits, then its bytes.
		/// </summary>
		public ArraySegment<byte> ToArraySegment()
		{
			var bytes = bitStream.ToByteArray();
			var data = new byte[sizeof(int) + bytes.Length];
			BitConverter.GetBytes(bitStream.Length).CopyTo(data, 0);
			bytes.CopyTo(data, sizeof(int));
			return new ArraySegment<byte>(data);
		}

		/// <summary>
		/// The packet received in data, its stream positioned after the type.
		/// </summary>
		public static NetworkPacket Read(BitStream.BitStreamContext context, ArraySegment<byte> data)
		{
			int bits = BitConverter.ToInt32(data.Array, data.Offset);
			var bytes = new byte[data.Count - sizeof(int)];
			Array.Copy(data.Array, data.Offset + sizeof(int), bytes, 0, bytes.Length);
			var stream = new BitStream(context, BitStream.AccessMode.Read);
			stream.OpenStream(bytes, bytes.Length, bits - bytes.Length * 8, BitStream.AccessMode.Read);
			var type = (NetworkPacketType)stream.ReadUInt(networkTypeBitCount);
			var packet = new NetworkPacket(stream, type);
			packet.initialPosition = stream.Position;
			return packet;
		}

		public NetworkPacketType PacketType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			private set;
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
