using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A stream socket whose frames MessageReader splits into data, control and Anubis messages.
	/// </summary>
	public interface ITcpSocket : ISocket
	{
		event EventHandler SendBufferEmpty;
		event ItemEventHandler<ArraySegment<byte>> ControlMessageReceived;
		event ItemEventHandler<ArraySegment<byte>> AnubisMessageReceived;

		int Available { get; }
		int BytesToSend { get; }
		EndPoint LocalEndPoint { get; }
		EndPoint RemoteEndPoint { get; }

		int Receive(byte[] buffer, int offset, int size);

		/// <summary>
		/// Queues one framed message of the given type (data, control or lobby message).
		/// </summary>
		void Send(ArraySegment<byte> data, MessageReader.FormattedMessageType type);
	}
}
