using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class TcpSocket : TcpSocketBase, IDisposable
	{
		/// <summary>
		/// Can be null: the constructor accepts no socket.
		/// </summary>
		private Socket socket;

		/// <summary>
		/// Passing null leaves the instance without a socket. HasSocket reports whether one is
		/// held.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TcpSocket(Socket socket = null)
		{
		}

		public override EndPoint LocalEndPoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public override EndPoint RemoteEndPoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public override bool HasSocket
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public override bool IsConnected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Close()
		{
		}

		public override int Available
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Write-only, so the wrapped Socket cannot be read back through this class.
		/// </summary>
		public Socket Socket
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReleaseSocket()
		{
		}
	}
}
