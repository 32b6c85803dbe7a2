/*
 * Wraps a managed System.Net.Sockets.Socket behind TcpSocketBase. The socket is either handed in
 * at construction or made by Connect or ConnectSync. A null socket field stands for no connection:
 * the getters then answer null, zero or false, and Closed reads true. ReleaseSocket is the one
 * teardown path for both Close and Dispose, and it clears the field before shutting down, so the
 * disconnect notice is raised once per held socket. ConfigureCurrentSocket must be called while a
 * socket is held to get the stream and reader.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public class TcpSocket : TcpSocketBase, IDisposable
	{
		private Socket socket;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TcpSocket(Socket socket = null)
		{
			this.socket = socket;
		}

		public override EndPoint LocalEndPoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return socket?.LocalEndPoint; }
		}

		public override EndPoint RemoteEndPoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return socket?.RemoteEndPoint; }
		}

		public override bool HasSocket
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return socket != null; }
		}

		public override bool IsConnected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return socket != null && socket.Connected; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Close()
		{
			base.Close();
			ReleaseSocket();
		}

		public override int Available
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return socket != null ? socket.Available : 0; }
		}

		/// <summary>
		/// The wrapped socket; null when none is held.
		/// </summary>
		public Socket Socket
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return socket; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				socket = value;
			}
		}

		/// <summary>
		/// The stream over the held socket and the UTF-8 line reader over it, made by
		/// ConfigureCurrentSocket.
		/// </summary>
		public NetworkStream NetworkStream { get; private set; }
		public StreamReader Reader { get; private set; }

		/// <summary>
		/// True once the socket is released (closed), or when none was ever held.
		/// </summary>
		public bool Closed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return socket == null; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ConfigureCurrentSocket()
		{
			// With ownsSocket false, disposing the stream or reader leaves the socket open, so
			// ReleaseSocket stays the one place it is closed.
			NetworkStream = new NetworkStream(socket, false);
			Reader = new StreamReader(NetworkStream, Encoding.UTF8);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			ReleaseSocket();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReleaseSocket()
		{
			if (socket == null)
				return;
			var released = socket;
			// The field is cleared before Shutdown and Close, so reentry from disconnect handlers
			// finds nothing to release.
			socket = null;
			try
			{
				// Shutdown on a socket the peer has already dropped can throw SocketException.
				// That is swallowed so that Close and the notice still run.
				if (released.Connected)
					released.Shutdown(SocketShutdown.Both);
			}
			catch (SocketException)
			{
			}
			released.Close();
			OnDisconnected();
		}

		/// <summary>
		/// Connects a new stream socket to the end point and raises Connected; a refused connection
		/// throws SocketException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ConnectSync(EndPoint endPoint)
		{
			var connecting = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			connecting.Connect(endPoint);
			// The field is set only after Connect succeeds, so a failed attempt throws before
			// Connected is raised.
			socket = connecting;
			OnConnected();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Connect(string host, int port)
		{
			// Uses the first address that DNS returns for the host.
			var address = Dns.GetHostAddresses(host)[0];
			ConnectSync(new IPEndPoint(address, port));
		}

		protected override bool RemoteClosed
		{
			// A socket that reports readable yet has nothing to read means the peer closed its
			// side.
			get { return socket != null && socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool PollWrite(int microseconds)
		{
			return socket != null && socket.Poll(microseconds, SelectMode.SelectWrite);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int Receive(byte[] buffer, int offset, int size)
		{
			return socket.Receive(buffer, offset, size, SocketFlags.None);
		}

		/// <summary>
		/// Sends every queued segment and empties the queue; nothing is sent without a socket.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override int _Send(List<ArraySegment<byte>> buffers)
		{
			// With no socket or an empty queue, nothing is sent and the queue is left as it is.
			if (socket == null || buffers == null || buffers.Count == 0)
				return 0;
			int sent = socket.Send(buffers);
			buffers.Clear();
			// Raised after the queue is cleared.
			OnSendBufferEmpty();
			return sent;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Task CloseAsync(CancellationToken ct)
		{
			// Closes synchronously; the token is not used.
			Close();
			return Task.CompletedTask;
		}
	}
}
