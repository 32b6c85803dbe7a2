/*
 * Abstract TCP socket that queues outgoing messages and turns incoming bytes into events. Send
 * formats each payload through MessageReader.Format and appends it to a shared list. Update, meant
 * to be called repeatedly, flushes that list through the subclass's _Send, polls writability, then
 * drains the MessageReader and dispatches each message by its type. The buffers list doubles as
 * the lock for Send, BytesToSend, Close and Update, so queueing and flushing never touch it at the
 * same time. Subclasses supply the real socket I/O and connection state.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Logs;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public abstract class TcpSocketBase : ITcpSocket, ISocket
	{
		/// <summary>
		/// Each event starts with an empty handler, so the raise calls below need no null check.
		/// </summary>
		public event EventHandler			Connected= delegate { };
		public event EventHandler			Disconnected= delegate { };
		public event EventHandler			SendBufferEmpty= delegate { };
		public event EventHandler			DisconnectionDetected= delegate { };
		public event Util.ItemEventHandler<ArraySegment<byte>>		DataReceived= delegate { };
		public event Util.ItemEventHandler<ArraySegment<byte>>		ControlMessageReceived= delegate { };
		public event Util.ItemEventHandler<ArraySegment<byte>>		AnubisMessageReceived= delegate { };

		public TransportProtocol TransportProtocol { [MethodImpl( MethodImplOptions.NoInlining )] get; }

		public MessageReader MessageReader { [MethodImpl( MethodImplOptions.NoInlining )] get { return messageReader; } }

		public int BytesToSend
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Sums the sizes of the segments still in the queue; for example, queued segments
				// of 10 and 4 bytes give 14.
				lock (buffers)
				{
					int count = 0;
					foreach (var buffer in buffers)
						count += buffer.Count;
					return count;
				}
			}
		}

		/// <summary>
		/// Timeout handed to PollWrite on each Update; it stays 0 unless set.
		/// </summary>
		public int PollMicroseconds;
		protected MessageReader messageReader;
		protected List<ArraySegment<byte>> buffers;
		public abstract int Available { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public abstract EndPoint LocalEndPoint { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public abstract EndPoint RemoteEndPoint { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		[MethodImpl(MethodImplOptions.NoInlining)] public abstract bool PollWrite( int microseconds );
		public abstract bool HasSocket { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public abstract bool IsConnected { [MethodImpl(MethodImplOptions.NoInlining)] get; }
		[MethodImpl(MethodImplOptions.NoInlining)] public abstract int Receive( byte[] buffer, int offset, int size );

		[MethodImpl(MethodImplOptions.NoInlining)] public abstract Task CloseAsync(CancellationToken ct);

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected TcpSocketBase()
		{
			messageReader = new MessageReader(this);
			buffers = new List<ArraySegment<byte>>();
		}

		/// <summary>
		/// True once the peer closed its side: there is nothing to read and nothing more will come.
		/// </summary>
		protected abstract bool RemoteClosed { get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Send(ArraySegment<byte> data)
		{
			Send(data, MessageReader.FormattedMessageType.Default);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Send(ArraySegment<byte> data, MessageReader.FormattedMessageType type)
		{
			lock (buffers)
			{
				// This only queues the message; nothing goes out until Update or Close calls
				// _Send.
				buffers.Add(new ArraySegment<byte>(MessageReader.Format(type, data)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Close()
		{
			try
			{
				// Flushes whatever is still queued; any exception from this is logged rather than
				// thrown.
				lock (buffers)
					_Send(buffers);
			}
			catch (Exception ex)
			{
				Log.Error("Trying to close an already closed TCPSocket. Exeption: " + ex.ToString());
			}
		}

		/// <summary>
		/// Receives the whole queue while the lock is held; any entries left in the list are passed
		/// again on the next flush.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected abstract int _Send(List<ArraySegment<byte>> buffers);

		/// <summary>
		/// Sends what is queued, then hands on each whole message received: data, control and
		/// lobby (Anubis) messages each through their own event. A false PollWrite result raises
		/// DisconnectionDetected on every call for as long as it stays false; a peer that closed
		/// its side closes this socket.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Update()
		{
			// Without a socket, nothing is sent or read, and queued messages stay in the list.
			if (!HasSocket)
				return;
			try
			{
				lock (buffers)
				{
					if (buffers.Count > 0)
						_Send(buffers);
				}
			}
			catch (System.Net.Sockets.SocketException)
			{
				// A send failure closes the socket and skips reading for this call; Close's own
				// flush attempt logs any further failure.
				Close();
				return;
			}
			// A failed poll only raises the event; sending is already done and reading still goes
			// ahead.
			if( !PollWrite( PollMicroseconds ) )
			{
				OnDisconnectionDetected();
			}
			bool received = false;
			// Reads for as long as bytes are waiting and the reader still produces data.
			while (Available > 0 && messageReader.Receive() > 0)
			{
				received = true;
				foreach (var message in messageReader.Messages)
				{
					// The reader reuses its buffer, so each message is copied before it is handed on.
					var data = new ArraySegment<byte>(message.Data.ToArray());
					switch (message.MessageType)
					{
						case MessageReader.FormattedMessageType.Control:
							ControlMessageReceived(this, new Util.ItemEventArgs<ArraySegment<byte>>(data));
							break;
						case MessageReader.FormattedMessageType.Anubis:
							AnubisMessageReceived(this, new Util.ItemEventArgs<ArraySegment<byte>>(data));
							break;
						default:
							OnDataReceived(new MessageReader.Message(message.MessageType, data));
							break;
					}
					// A handler may have closed the socket, so the remaining messages are dropped.
					if (!HasSocket)
						return;
				}
			}
			// The peer's close is only acted on in a call that read nothing, so data that arrived
			// before the close is delivered first.
			if (!received && RemoteClosed)
			{
				Close();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnDisconnected()
		{
			Disconnected( this, EventArgs.Empty );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnDisconnectionDetected()
		{
			DisconnectionDetected( this, EventArgs.Empty );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnConnected()
		{
			Connected( this, EventArgs.Empty );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnSendBufferEmpty()
		{
			SendBufferEmpty( this, EventArgs.Empty );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnDataReceived( MessageReader.Message message )
		{
			// Only the payload reaches DataReceived; the message type is not passed on.
			DataReceived( this, message.Payload );
		}
	}
}
