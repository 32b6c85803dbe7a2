/*
 * Wraps one socket of a connection as a numbered channel and re-raises the socket's data-received
 * and disconnected events with the channel as sender, so listeners can tell channels apart. The
 * constructor subscribes to the socket, so forwarding starts as soon as the channel exists. Event
 * arguments, including the received byte segment, are passed through unchanged.
 */
using System;
using System.Net.Sockets;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public unsafe class Channel : IChannel
    {
        uint id;
        ISocket socket;
        Connection connection;
        ItemEventHandler<ArraySegment<byte>> dataReceived;
        EventHandler disconnected;

        public uint Id
        {
            get { return this.id; }
            private set { this.id = value; }
        }
        public TransportProtocol TransportProtocol { get; }

        public ISocket Socket
        {
            get
            {
                return this.socket;
            }
            private set
            {
                this.socket = value;
            }
        }

        public Connection Connection
        {
            get => this.connection;
            protected set => this.connection = value;
        }

        public event ItemEventHandler<ArraySegment<byte>> DataReceived
        {
            add => this.dataReceived += value;
            remove => this.dataReceived -= value;
        }

        public event EventHandler Disconnected
        {
            add => this.disconnected += value;
            remove => this.disconnected -= value;
        }

        /// <summary>
        /// The two subscriptions are never removed here, so the socket keeps this channel reachable
        /// for as long as the socket lives.
        /// </summary>
        public Channel(uint id, ISocket socket, Connection connection)
        {
            this.id = id;
            this.socket = socket;
            this.connection = connection;

            this.socket.DataReceived += Socket_DataReceived;
            this.socket.Disconnected += Socket_Disconnected;
        }

        void Socket_Disconnected(object sender, EventArgs e)
        {
            // A channel with no listener drops the notification; the socket's own arguments are
            // forwarded as they came.
            if (this.disconnected != null)
                this.disconnected(this, e);
        }

        void Socket_DataReceived(object sender, ItemEventArgs<ArraySegment<byte>> e)
        {
            if (this.dataReceived != null)
                this.dataReceived(this, e);
        }
    }
}
