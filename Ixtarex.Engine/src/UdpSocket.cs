/*
 * Presents one peer and one channel of a shared ENet host as an ISocket. Through the Socket setter
 * it hooks the host's packet, disconnect and disposal events. PacketReceived passes on only the
 * packets whose peer and channel match this socket, and it records each round-trip sample. Send
 * uses the same peer and channel with a reliable or unreliable packet type chosen from the
 * transport protocol. Close, a disconnect of this peer, or the host's disposal all lead to
 * OnDisconnected. It unhooks the host before raising Disconnected, so the event fires at most once
 * per host set.
 */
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
		/// Peer id for a socket bound to no peer; IsConnected and Close test against it.
		/// </summary>
		public const int InvalidPeerId = -1;

		private ItemEventHandler<ArraySegment<byte>> dataReceived;

		private EventHandler connected;

		private EventHandler disconnected;

		private EventHandler disconnectionDetected;

		private uint enetChannelId;

		private int enetPeerId;

		public Guid SocketId;

		/// <summary>
		/// Last sample, sum and count of round-trip samples, written only through RoundTripTime.
		/// </summary>
		private int roundTripTime;

		private int totalRTT;

		private int totalRTTSamples;

		private static byte[] MagicNumber;

		private byte[] IdentificationMessage;

		private EnetSocket socket;

		/// <summary>
		/// Reliable for Tcp and Unreliable otherwise; fixed in the constructor.
		/// </summary>
		protected EnetSocket.PacketType PacketType;

		public event ItemEventHandler<ArraySegment<byte>> DataReceived
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				dataReceived += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				dataReceived -= value;
			}
		}

		public event EventHandler Connected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				connected += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				connected -= value;
			}
		}

		public event EventHandler Disconnected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				disconnected += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				disconnected -= value;
			}
		}

		public event EventHandler DisconnectionDetected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				disconnectionDetected += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				disconnectionDetected -= value;
			}
		}

		public TransportProtocol TransportProtocol
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			private set;
		}

		public uint EnetChannelId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				enetChannelId = value;
			}
		}

		public int EnetPeerId
		{
			get
			{
				return enetPeerId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				enetPeerId = value;
			}
		}

		public int Port
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return socket != null ? socket.Port : 0; }
		}

		public bool IsConnected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return socket != null && enetPeerId != InvalidPeerId && socket.IsPeerConnected(enetPeerId); }
		}

		public int RoundTripTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Each sample also counts towards AvgRoundTripTime.
				roundTripTime = value;
				totalRTT += value;
				totalRTTSamples++;
			}
		}

		public int AvgRoundTripTime
		{
			// Integer mean over all samples, 0 before the first. Samples of 30, 40 and 45 give 115
			// / 3 = 38.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return totalRTTSamples == 0 ? 0 : totalRTT / totalRTTSamples; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UdpSocket(EnetSocket socket, TransportProtocol type, uint channelId, int peerId = -1, Guid socketId = default(Guid))
		{
			// One managed channel to one peer of an ENet host: reliable (TCP-like) or unreliable
			// (UDP) packets.
			TransportProtocol = type;
			PacketType = type == TransportProtocol.Tcp ? EnetSocket.PacketType.Reliable : EnetSocket.PacketType.Unreliable;
			enetChannelId = channelId;
			enetPeerId = peerId;
			SocketId = socketId;
			// Set through the property so the host's events get hooked.
			Socket = socket;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Send(ArraySegment<byte> data)
		{
			// Does nothing once disconnected, since OnDisconnected clears the socket.
			socket?.SendPacket(data, enetPeerId, enetChannelId, PacketType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Socket_SocketDisposing()
		{
			OnDisconnected();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Close()
		{
			// Leaves the peer; the socket reports Disconnected once.
			if (socket == null)
				return;
			// Only a peer that is still connected is told to disconnect; OnDisconnected runs in
			// either case.
			if (enetPeerId != InvalidPeerId && socket.IsPeerConnected(enetPeerId))
				socket.Disconnect(enetPeerId);
			OnDisconnected();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnDisconnected()
		{
			if (socket == null)
				return;
			// Cleared through the setter before Disconnected is raised. That unhooks the host, and
			// a second call returns at the null check.
			Socket = null;
			disconnected?.Invoke(this, EventArgs.Empty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Socket_Disconnected(object sender, int peerId)
		{
			// Disconnects of other peers on the host are ignored.
			if (peerId == enetPeerId)
				OnDisconnected();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PacketReceived(object sender, int peerId, uint channelId, ArraySegment<byte> data, int roundTripTime)
		{
			// Only the packets of this socket's peer and channel are its own.
			if (peerId != enetPeerId || channelId != enetChannelId)
				return;
			// Each accepted packet adds one sample to the average.
			RoundTripTime = roundTripTime;
			dataReceived?.Invoke(this, new ItemEventArgs<ArraySegment<byte>>(data));
		}

		/// <summary>
		/// The host's events reach this socket only while it is set.
		/// </summary>
		protected EnetSocket Socket
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Unhooks the previous host first, so a replaced host no longer delivers events
				// here.
				if (socket != null)
				{
					socket.PacketReceived -= PacketReceived;
					socket.Disconnected -= Socket_Disconnected;
					socket.SocketDisposing -= Socket_SocketDisposing;
				}
				socket = value;
				if (socket != null)
				{
					socket.PacketReceived += PacketReceived;
					socket.Disconnected += Socket_Disconnected;
					socket.SocketDisposing += Socket_SocketDisposing;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static UdpSocket()
		{
		}
	}
}
