using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// The servers the lobby sends to besides its users: a round is a game server, started by the
    /// launcher service.
    /// </summary>
    public enum ServerType
    {
        Round
    }

    /// <summary>
    /// Sends one message to another server and reads its reply, one JSON object a line each way over
    /// TCP (the JsonRpc transport, as BaseServer serves). With no address, the message goes to the
    /// server of its type that this machine runs.
    /// </summary>
    public static class AsyncConnectors
    {
        /// <summary>
        /// The reply read back (none when the message went out on a connection), or the error that
        /// ended the sending.
        /// </summary>
        public class Reply
        {
            public JObject Result;
            public Exception Error;
        }

        /// <summary>
        /// A message on its way: awaited, it gives its reply.
        /// </summary>
        public class Sending
        {
            private readonly Task<Reply> task;

            public Sending(Task<Reply> task)
            {
                this.task = task;
            }

            public bool IsFaulted { get { return task.IsFaulted; } }
            public bool IsCanceled { get { return task.IsCanceled; } }
            public Reply Result { get { return task.Result; } }

            public Task<Reply> ToTask()
            {
                return task;
            }

            public TaskAwaiter<Reply> GetAwaiter()
            {
                return task.GetAwaiter();
            }
        }

        /// <summary>
        /// Sends the message on the connection given (nothing is read back), else to serverAddress
        /// ("host:port"), else to this machine's server of serverType. Only the JsonRpc transport
        /// reaches a server: preferences that leave it out end the sending with an error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Sending SendWith(JObject messageJson, CancellationToken cancellationToken = default(CancellationToken), BaseServer.ConnectionContext connectionContext = null,
            string serverAddress = null, ServerType serverType = ServerType.Round, TransportType[] alternateDataTransportPreferences = null)
        {
            return new Sending(Send(messageJson, cancellationToken, connectionContext, serverAddress ?? AddressOf(serverType), alternateDataTransportPreferences));
        }

        /// <summary>
        /// A round is launched by the launcher service of this machine's local lobby.
        /// </summary>
        private static string AddressOf(ServerType serverType)
        {
            return LocalAnubisManager.LauncherAddress;
        }

        private static async Task<Reply> Send(JObject message, CancellationToken ct, BaseServer.ConnectionContext connectionContext, string address, TransportType[] preferences)
        {
            var reply = new Reply();
            try
            {
                if (preferences != null && !preferences.Contains(TransportType.JsonRpc))
                {
                    throw new NotSupportedException("No server is reached by " + string.Join(", ", preferences));
                }
                if (connectionContext != null)
                {
                    connectionContext.ToSend.Enqueue(message);
                    return reply;
                }
                int colon = address.LastIndexOf(':');
                using (var client = new TcpClient())
                {
                    await client.ConnectAsync(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)), ct);
                    var stream = client.GetStream();
                    var bytes = Encoding.UTF8.GetBytes(message.ToString(Formatting.None) + "\n");
                    await stream.WriteAsync(bytes, 0, bytes.Length, ct);
                    var line = await new StreamReader(stream, Encoding.UTF8).ReadLineAsync(ct);
                    reply.Result = line == null ? null : JObject.Parse(line);
                }
            }
            catch (Exception e)
            {
                reply.Error = e;
            }
            return reply;
        }
    }
}
