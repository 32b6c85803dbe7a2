/*
 * Wraps a native TCP socket object behind the TcpSocketBase interface and reaches it through the
 * pointer held in self. The constructor asks the native side to build that object from a socket
 * descriptor and marks the state Connected. Reads, writes, polls and end-point queries then pass
 * self to the native exports and get results back through small structs on the stack. Close shuts
 * the native socket once and raises the disconnect notice, but keeps the native object alive. Only
 * Dispose, and only when autoDestroy is set, destructs it and zeroes self. The end-point,
 * availability and connection getters test self against zero first.
 */
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class TcpNativeSocket : TcpSocketBase, IDisposable, INativeReference
	{
		/// <summary>
		/// The native receive call fills this through a pointer, so the sequential field order must
		/// match the native layout. Data points at native memory that Receive copies from.
		/// </summary>
		public struct ReceiveDataInfo
		{
			public int Size;
			public int LastError;
			public IntPtr Data;
		}

		/// <summary>
		/// The native send call writes this, and its Size is the byte count _Send adds to its
		/// total.
		/// </summary>
		public struct SendDataInfo
		{
			public int Size;
			public int LastError;
		}

		/// <summary>
		/// The native end-point queries fill this. IP goes to IPAddress(long), which reads its low
		/// byte as the first octet, so 0x0100007F gives 127.0.0.1.
		/// </summary>
		public struct SocketAddress
		{
			public uint IP;

			public ushort Port;
		}
		
		private int disconnectErrorSocketAfterMs;

		public int DisconnectErrorSocketAfterMs
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				disconnectErrorSocketAfterMs = value;
			}
		}

		/// <summary>
		/// True only while the native object is live, Close has not yet flipped the managed state,
		/// and the native side still holds a socket.
		/// </summary>
		public override bool IsConnected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self != IntPtr.Zero && State == ConnectionState.Connected && TcpNativeSocket_GetHasSocket(self); }
		}

		public override EndPoint LocalEndPoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return EndPointOf(TcpNativeSocket_GetLocalEndPoint); }
		}

		public override EndPoint RemoteEndPoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return EndPointOf(TcpNativeSocket_GetRemoteEndPoint); }
		}

		/// <summary>
		/// Once the peer has closed, the native count turns negative (see RemoteClosed). It is
		/// clamped here, so callers see 0 rather than -1.
		/// </summary>
		public override int Available
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self == IntPtr.Zero ? 0 : System.Math.Max(0, TcpNativeSocket_GetAvailable(self)); }
		}

		public override bool HasSocket
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self != IntPtr.Zero && TcpNativeSocket_GetHasSocket(self); }
		}

		private enum ConnectionState
		{
			Disconnected,
			Connected
		}

		/// <summary>
		/// Connected from the constructor until Close, which uses it to run only once.
		/// </summary>
		private ConnectionState State;
		private DateTime errorTime;

		/// <summary>
		/// Pointer to the native object. It is zero before InitSelf and after CloseHandle, and the
		/// getters test for that.
		/// </summary>
		[TemplateIgnore(true)]
		private IntPtr self;

		private Action disposing;

		/// <summary>
		/// Whether Dispose also destructs the native object; InitSelf sets it.
		/// </summary>
		private bool autoDestroy;

		/// <summary>
		/// Set at the start of Dispose2, so a second or reentrant call returns at once.
		/// </summary>
		private bool disposed;

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="TcpNativeSocket_Destruct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TcpNativeSocket_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="TcpNativeSocket_Construct")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern IntPtr TcpNativeSocket_Construct(int socket);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="TcpNativeSocket_CloseSocket")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TcpNativeSocket_CloseSocket(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="TcpNativeSocket_SendData")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TcpNativeSocket_SendData(IntPtr self, IntPtr data, int offset, int size, IntPtr ret);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="TcpNativeSocket_ReceiveData")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TcpNativeSocket_ReceiveData(IntPtr self, int size, IntPtr ret);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="TcpNativeSocket_GetAvailable")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int TcpNativeSocket_GetAvailable(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="TcpNativeSocket_GetPollWrite")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TcpNativeSocket_GetPollWrite(IntPtr self, int microseconds);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="TcpNativeSocket_GetHasSocket")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool TcpNativeSocket_GetHasSocket(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="TcpNativeSocket_GetLocalEndPoint")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TcpNativeSocket_GetLocalEndPoint(IntPtr self, IntPtr ret);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint="TcpNativeSocket_GetRemoteEndPoint")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void TcpNativeSocket_GetRemoteEndPoint(IntPtr self, IntPtr ret);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TcpNativeSocket(int socket)
		{
			// ConstructNative is virtual, so a derived override runs here before the derived
			// constructor's own body.
			ConstructNative(socket);
			State = ConnectionState.Connected;
		}

		/// <summary>
		/// Hands the native query a pointer to a stack SocketAddress to fill and builds the end
		/// point from it. Returns null once no native object is left.
		/// </summary>
		private unsafe EndPoint EndPointOf(Action<IntPtr, IntPtr> query)
		{
			if (self == IntPtr.Zero)
				return null;
			SocketAddress address;
			query(self, (IntPtr)(&address));
			return new IPEndPoint(new IPAddress(address.IP), address.Port);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Close()
		{
			// What is queued goes out first; Disconnected is raised once.
			if (State == ConnectionState.Disconnected)
				return;
			base.Close();
			// Only the socket is closed here. The native object stays until CloseHandle, so the
			// getters still reach it.
			TcpNativeSocket_CloseSocket(self);
			// Set before OnDisconnected, so a Close reached again from a disconnect handler
			// returns at the guard.
			State = ConnectionState.Disconnected;
			errorTime = DateTime.UtcNow;
			OnDisconnected();
		}

		[TemplateIgnore(true)]
		IntPtr INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return self; }
		}

		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				disposing += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				disposing -= value;
			}
		}

		/// <summary>
		/// Rejects a zero pointer so that a non-zero self can stand for a live native object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			if (_self == IntPtr.Zero)
				throw new ArgumentException("self");
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// Destructs the native object and then zeroes self, so later getters take their empty
			// branch.
			TcpNativeSocket_Destruct(self);
			self = IntPtr.Zero;
		}

		/// <summary>
		/// Calls made through IDisposable also suppress finalization; a direct call to the public
		/// Dispose does not.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
			GC.SuppressFinalize(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose2(true);
		}

		/// <summary>
		/// Disposing handlers run before Close, while the socket is still open. The native object
		/// is destructed last, and only when autoDestroy is set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			if (disposed || self == IntPtr.Zero)
				return;
			disposed = true;
			this.disposing?.Invoke();
			Close();
			if (autoDestroy)
				CloseHandle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(int socket)
		{
			// Builds the native object for the descriptor and lets Dispose destruct it.
			InitSelf(TcpNativeSocket_Construct(socket), true);
		}

		/// <summary>
		/// The native socket answers -1 for what is available once the peer closed its side.
		/// </summary>
		protected override bool RemoteClosed
		{
			get { return self != IntPtr.Zero && TcpNativeSocket_GetAvailable(self) < 0; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool PollWrite(int microseconds)
		{
			// Asks the native socket whether a write could proceed within the given number of
			// microseconds.
			return TcpNativeSocket_GetPollWrite(self, microseconds);
		}

		/// <summary>
		/// Copies what the native socket received, at most size bytes, into the buffer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override unsafe int Receive(byte[] buffer, int offset, int size)
		{
			ReceiveDataInfo info;
			TcpNativeSocket_ReceiveData(self, size, (IntPtr)(&info));
			// A size of 0 or below skips the copy and is returned as is. For a request of 4096
			// bytes with 120 ready, 120 bytes land at buffer[offset] onward and 120 is returned.
			if (info.Size > 0)
				Marshal.Copy(info.Data, buffer, offset, info.Size);
			return info.Size;
		}

		/// <summary>
		/// Sends each queued segment through the native socket and empties the queue.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override unsafe int _Send(System.Collections.Generic.List<ArraySegment<byte>> buffers)
		{
			if (buffers == null)
				return 0;
			int sent = 0;
			foreach (var segment in buffers)
			{
				SendDataInfo info;
				// Pins the segment's array so the native side sees a fixed address. The array
				// start and the segment offset are passed separately.
				fixed (byte* data = segment.Array)
				{
					TcpNativeSocket_SendData(self, (IntPtr)data, segment.Offset, segment.Count, (IntPtr)(&info));
				}
				// For segments of 100 and 50 bytes, both fully sent, sent ends at 150.
				sent += info.Size;
			}
			// The queue is emptied whatever each native send reported.
			buffers.Clear();
			return sent;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override System.Threading.Tasks.Task CloseAsync(System.Threading.CancellationToken ct)
		{
			// Closes synchronously and returns a finished task; the token is not consulted.
			Close();
			return System.Threading.Tasks.Task.CompletedTask;
		}
	}
}
