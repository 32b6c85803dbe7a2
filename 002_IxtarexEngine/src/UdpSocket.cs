using System;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class UdpSocket : ISocket
	{
		/// <summary>
		/// Matches the default peerId of the constructor, so a UdpSocket built without a peer id
		/// holds this value.
		/// </summary>
		public const int InvalidPeerId = -1;

		private ItemEventHandler<ArraySegment<byte>> dataReceived;

		private EventHandler connected;

		private EventHandler disconnected;

		private EventHandler disconnectionDetected;

		private uint enetChannelId;

		/// <summary>
		/// Signed so it can hold InvalidPeerId, unlike the unsigned channel id.
		/// </summary>
		private int enetPeerId;

		public Guid SocketId;

		/// <summary>
		/// The latest round-trip sample is kept apart from the running total and sample count used
		/// for the average.
		/// </summary>
		private int roundTripTime;

		private int totalRTT;

		private int totalRTTSamples;

		/// <summary>
		/// Static and shared by every instance. The static constructor runs once, before the type
		/// is first used.
		/// </summary>
		private static byte[] MagicNumber;

		/// <summary>
		/// Per instance, unlike MagicNumber.
		/// </summary>
		private byte[] IdentificationMessage;

		private EnetSocket socket;

		protected EnetSocket.PacketType PacketType;

		public event ItemEventHandler<ArraySegment<byte>> DataReceived
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event EventHandler Connected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event EventHandler Disconnected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event EventHandler DisconnectionDetected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public TransportProtocol TransportProtocol
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public uint EnetChannelId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int EnetPeerId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int Port
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public bool IsConnected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int RoundTripTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int AvgRoundTripTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// A default socketId is default(Guid).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UdpSocket(EnetSocket socket, TransportProtocol type, uint channelId, int peerId = -1, Guid socketId = default(Guid))
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Socket_SocketDisposing()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Close()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnDisconnected()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Socket_Disconnected(object sender, int peerId)
		{
		}

		/// <summary>
		/// Carries the sending peer, the channel and a round-trip time with every packet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PacketReceived(object sender, int peerId, uint channelId, ArraySegment<byte> data, int roundTripTime)
		{
		}

		protected EnetSocket Socket
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static UdpSocket()
		{
		}
	}
}
