using System;
using Ixtarex.OnlinePlatform;
using System.Net.Sockets;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Aspects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Client-side socket that keeps the login session state.
    /// </summary>
    public class AnubisClientSocket : TcpSocket
    {
        #region Private members
        private Session session;

        private Session Session
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                session = value;
            }
        }

        private int ReceiveTimeoutMS;
        protected readonly ConcurrentQueue<TaskCompletionSource<ArraySegment<byte>>> AnubisMessageQueue = new ConcurrentQueue<TaskCompletionSource<ArraySegment<byte>>>();

        #endregion

        /// <summary>
        /// The headers the socket's server is asked with: the player's token, the host.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> Headers { get; set; }

        /// <summary>
        /// The connection that runs over the socket: the round trips, pings and clocks the socket
        /// tells of are its own. Null until a link makes one on the socket.
        /// </summary>
        public Connection Connection { get; set; }

        /// <summary>
        /// The settings the socket's link connects with; null until the link sets them.
        /// </summary>
        public ClientSettings Settings { get; set; }

        /// <summary>
        /// The connection's round trip (ms); 0 while the socket has no connection.
        /// </summary>
        public long RTT
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Connection == null ? 0 : Connection.RTT; }
        }

        /// <summary>
        /// The connection's round trip (ms) of the action phase; 0 while the socket has no connection.
        /// </summary>
        public int ActionPhaseRTT
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Connection == null ? 0 : Connection.ActionPhaseRTT; }
        }

        /// <summary>
        /// The pings the connection has sent again without an answer; 0 while the socket has none.
        /// </summary>
        public int LinkPingRetries
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Connection == null ? 0 : Connection.PingRetryCount; }
        }

        /// <summary>
        /// How many times a ping may be sent again, as the link's settings say; 0 without settings.
        /// </summary>
        public int LinkPingMaximumRetries
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Settings == null ? 0 : Settings.PingMaxRetries; }
        }

        /// <summary>
        /// The gap (ms) between the server's clock and this one at the connection's last reply.
        /// </summary>
        public long LastServerTimeDelta
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Connection == null ? 0 : Connection.LastServerTimeDelta; }
        }

        /// <summary>
        /// The server's time, as the connection reckons it.
        /// </summary>
        public DateTime ServerTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Connection == null ? default(DateTime) : Connection.ServerTime; }
        }

        /// <summary>
        /// The client's time, as the connection reckons it.
        /// </summary>
        public DateTime ClientTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Connection == null ? default(DateTime) : Connection.CurrentTime; }
        }

        /// <summary>
        /// A cheat's shift (s) of the server's time, simulated on the connection.
        /// </summary>
        public int ServerDeltaTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Connection.SimulateCheatDeltaTimeSeconds = value; }
        }

        /// <summary>
        /// Closes the socket, flushing what it still had to send before it returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisconnectSync()
        {
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnAnubisMessageReceived(object sender, ItemEventArgs<ArraySegment<byte>> e)
        {
            AnubisMessage message = new AnubisMessage(e.Item);
            ProcessAnubisMessage(message);
        }

        /// <summary>
        /// The oldest receiver waiting for an Anubis message gets this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessAnubisMessage(AnubisMessage message)
        {
            TaskCompletionSource<ArraySegment<byte>> receiver;
            if (AnubisMessageQueue.TryDequeue(out receiver))
                receiver.TrySetResult(message.Data);
        }
    }
}
