/*
 * Wraps one inner ITcpSocket for the server side. The constructor subscribes private handlers to
 * six of the inner socket's events, and Dispose removes those same six before closing it. Data,
 * disconnection, send-buffer and control events are passed on to this wrapper's subscribers, while
 * Anubis messages go to ServerMessages.ProcessMessage instead. All the handlers share the
 * ConnectedToClient flag. Close, Receive, both Send overloads and Update delegate straight to the
 * inner socket, so calls reach it in the order callers make them.
 */
using System;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System.Net;
using Ixtarex.Logs;
using Ixtarex.Aspects;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Debug = Ixtarex.Util.Platform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Wraps a server-side ITcpSocket. It re-raises the socket's events and routes Anubis messages
	/// to ServerMessages.
	/// </summary>
	public class AnubisServerSocket : ITcpSocket
	{
		/// <summary>
		/// Only this class or a derived type can assign Credential and FedId, and the constructor
		/// leaves both null.
		/// </summary>
		public Ixtarex.OnlinePlatform.Credential Credential { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
		public string FedId { [MethodImpl(MethodImplOptions.NoInlining)] protected set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

		#region Private members
		private readonly ConcurrentQueue<TaskCompletionSource<byte[]>> asyncReceive = new ConcurrentQueue<TaskCompletionSource<byte[]>>();
		/// <summary>
		/// The wrapped socket, fixed in the constructor. Every member of the wrapper delegates to
		/// it, and Dispose detaches from it and closes it.
		/// </summary>
		private ITcpSocket socket;
        private string destination_host;

		/// <summary>
		/// Written only by the event handlers. It becomes true after data arrives and while an
		/// Anubis message is dispatched. It becomes false after a detected disconnection, an
		/// emptied send buffer, or a finished control or Anubis message.
		/// </summary>
		private bool ConnectedToClient = false;
		#endregion

		#region Events
		/// <summary>
		/// These events are raised from the inner socket's handlers, passing on the inner socket's
		/// sender and arguments unchanged.
		/// </summary>
		public event ItemEventHandler<ArraySegment<byte>> DataReceived;
		public event EventHandler Connected;
		public event EventHandler Disconnected;
		public event EventHandler DisconnectionDetected;
		public event EventHandler SendBufferEmpty;
		public event ItemEventHandler<ArraySegment<byte>> ControlMessageReceived;
		public event ItemEventHandler<ArraySegment<byte>> AnubisMessageReceived;
		#endregion

		#region Public members
		#region Properties
		public int Available { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public int BytesToSend { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool IsConnected { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public TransportProtocol TransportProtocol { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public EndPoint LocalEndPoint { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public EndPoint RemoteEndPoint { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        #endregion

        #region Constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AnubisServerSocket(ITcpSocket socket)
        {
            Debug.Log("Created AnubisServerSocket");
            this.socket = socket;

            // All inner-socket handlers are attached here, so events raised before construction
            // finishes are not seen.
            this.socket.Disconnected += new EventHandler(Socket_Disconnected);
            this.socket.DisconnectionDetected += new EventHandler(Socket_DisconnectionDetected);
            this.socket.SendBufferEmpty += new EventHandler(Socket_SendBufferEmpty);
            this.socket.DataReceived += new ItemEventHandler<ArraySegment<byte>>(Socket_DataReceived);
            this.socket.ControlMessageReceived += new ItemEventHandler<ArraySegment<byte>>(Socket_ControlMessageReceived);
            this.socket.AnubisMessageReceived += new ItemEventHandler<ArraySegment<byte>>(Socket_AnubisMessageReceived);

            // A new wrapper counts as not yet connected to a client until the first data or
            // message arrives.
            ConnectedToClient = false;
            if (Connected != null)
                Connected(this, EventArgs.Empty);
        }
        #endregion

        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            // Closes only the inner socket and leaves the handlers attached. Dispose is the path
            // that also detaches them.
            this.socket.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Receive(byte[] buffer, int offset, int size)
        {
            // Returns the inner socket's count of bytes read into buffer, starting at offset and
            // up to size.
            return this.socket.Receive(buffer, offset, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Send(ArraySegment<byte> data)
        {
            this.socket.Send(data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Send(ArraySegment<byte> data, MessageReader.FormattedMessageType type)
        {
            // The message type is passed through unchanged for the inner socket to use.
            this.socket.Send(data, type);
        }

        #region Events handlers
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Socket_Disconnected(object sender, EventArgs e)
        {
            // Re-raised with the inner socket as sender, not this wrapper. Each forwarded event is
            // invoked only when a handler is attached.
            if (Disconnected != null)
                Disconnected(sender, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Socket_DisconnectionDetected(object sender, EventArgs e)
        {
            // The flag is cleared only after subscribers have run.
            if (DisconnectionDetected != null)
                DisconnectionDetected(sender, e);
            this.ConnectedToClient = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Socket_SendBufferEmpty(object sender, EventArgs e)
        {
            if (SendBufferEmpty != null)
                SendBufferEmpty(sender, e);
            // Unlike the other forwarded events, an emptied send buffer marks the wrapper as no
            // longer connected. As with the others, this happens after subscribers have run.
            this.ConnectedToClient = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Socket_DataReceived(object sender, ItemEventArgs<ArraySegment<byte>> e)
        {
            if (DataReceived != null)
                DataReceived(sender, e);
            // Data arriving marks the wrapper as connected. The flag is set after subscribers run,
            // so they still see the previous value.
            this.ConnectedToClient = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Socket_ControlMessageReceived(object sender, ItemEventArgs<ArraySegment<byte>> e)
        {
            // For control messages the flag is true only while subscribers run.
            this.ConnectedToClient = true;
            if (ControlMessageReceived != null)
                ControlMessageReceived(sender, e);
            // Afterward it is false whatever its earlier value, so a control message clears a
            // connected state set by earlier data.
            this.ConnectedToClient = false;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Socket_AnubisMessageReceived(object sender, ItemEventArgs<ArraySegment<byte>> e)
        {
            // AnubisMessageReceived is never re-raised. These messages go only to the dispatcher.
            ProcessAnubisMessage(e.Item);
        }
        #endregion

        #region Anubis Processing
		[MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessAnubisMessage(ArraySegment<byte> data)
        {
            // ConnectedToClient is true only while the dispatcher runs. If ProcessMessage throws,
            // the flag stays true.
            this.ConnectedToClient = true;
            // The dispatcher receives the inner socket, not this wrapper.
            ServerMessages.ProcessMessage(data, socket);
            this.ConnectedToClient = false;
        }
        #endregion


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update()
        {
            // Update is passed straight to the inner socket, and any events it raises come back
            // through the handlers above.
            this.socket.Update();
        }

        #region IDisposable

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Each removal builds a new delegate for the same method on this instance. Delegate
            // equality compares target and method, so this detaches the handler the constructor
            // attached.
            this.socket.Disconnected -= new EventHandler(Socket_Disconnected);
            this.socket.DisconnectionDetected -= new EventHandler(Socket_DisconnectionDetected);
            this.socket.SendBufferEmpty -= new EventHandler(Socket_SendBufferEmpty);
            this.socket.DataReceived -= new ItemEventHandler<ArraySegment<byte>>(Socket_DataReceived);
            this.socket.ControlMessageReceived -= new ItemEventHandler<ArraySegment<byte>>(Socket_ControlMessageReceived);
            this.socket.AnubisMessageReceived -= new ItemEventHandler<ArraySegment<byte>>(Socket_AnubisMessageReceived);
            // Closing comes after detaching, so events the inner socket raises while closing no
            // longer reach this wrapper or its subscribers.
            this.socket.Close();
        }

        #endregion
        #endregion
        #endregion
    }
}
