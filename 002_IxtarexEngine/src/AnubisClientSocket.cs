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
            // Copies the token and expiry into the login's TokenAspect, then stores the session
            // id. Passing null throws before the id is cleared.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ((TokenAspect)RoomManager.Instance.User.SocketHandler.Socket.Login.Data).Token = value.Token;
                ((TokenAspect)RoomManager.Instance.User.SocketHandler.Socket.Login.Data).Expiration = value.Expiration;
                RoomManager.Instance.User.SocketHandler.Socket.Login.Session = value != null ? value.Id : null;
            }
        }

        private int ReceiveTimeoutMS;
        protected readonly ConcurrentQueue<TaskCompletionSource<ArraySegment<byte>>> AnubisMessageQueue = new ConcurrentQueue<TaskCompletionSource<ArraySegment<byte>>>();

        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnAnubisMessageReceived(object sender, ItemEventArgs<ArraySegment<byte>> e)
        {
            AnubisMessage message = new AnubisMessage(e.Value);
            ProcessAnubisMessage(message);
        }
    }
}
