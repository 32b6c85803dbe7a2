using System;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A transport that a Channel wraps: TCP (TcpSocketBase) or a peer of an ENet host (UdpSocket).
	/// </summary>
	public interface ISocket
	{
		event ItemEventHandler<ArraySegment<byte>> DataReceived;
		event EventHandler Connected;
		event EventHandler Disconnected;
		event EventHandler DisconnectionDetected;

		TransportProtocol TransportProtocol { get; }
		bool IsConnected { get; }

		void Update();
		void Close();

		/// <summary>
		/// Queues a message for the peer; it goes out at the next Update.
		/// </summary>
		void Send(ArraySegment<byte> data);
	}
}
