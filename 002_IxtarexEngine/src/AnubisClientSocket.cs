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
