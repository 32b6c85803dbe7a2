using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// How a server serves its connections: it accepts them, reads one JSON request a line, answers
    /// each with DoRequest, pushes what is queued for a connection, and calls Update every
    /// UpdateServerInterval.
    /// </summary>
    public partial class BaseServer
    {
        private int nextConnectionId;

        /// <summary>
        /// Held while the connections, rooms and users of the server change.
        /// </summary>
        protected readonly object ConnectionLocker = new object();

        protected List<ConnectionContext> Connections
        {
            get { return this.connectionContexts; }
        }

        private async void Serve(CancellationToken ct)
        {
            this.UpdateLoop(ct);
            try
            {
                while (!ct.IsCancellationRequested)
                {
                    var client = await this.Listener.AcceptTcpClientAsync(ct);
                    var context = new ConnectionContext(client, this.ServerName);
                    lock (this.ConnectionLocker)
                    {
                        context.ConnectionID = ++this.nextConnectionId;
                        this.connectionContexts.Add(context);
                    }
                    this.ServeConnection(context, ct);
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is ObjectDisposedException || e is SocketException)
            {
            }
        }

        private async void UpdateLoop(CancellationToken ct)
        {
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    lock (this.ConnectionLocker)
                    {
                        this.Update();
                    }
                    await Task.Delay(this.UpdateServerInterval, ct);
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception e)
                {
                    await this.OnError(e);
                }
            }
        }

        private async void ServeConnection(ConnectionContext context, CancellationToken ct)
        {
            try
            {
                context.ConfigureCurrentSocket();
                Task<string> pending = null;
                while (!ct.IsCancellationRequested)
                {
                    pending = pending ?? context.Reader.ReadLineAsync();
                    await Task.WhenAny(pending, Task.Delay(PollReadMicroseconds / 1000, ct));
                    JObject queued;
                    while (context.ToSend.TryDequeue(out queued))
                    {
                        this.Send(context, queued);
                        context.Sent.Set();
                    }
                    if (!pending.IsCompleted)
                    {
                        continue;
                    }
                    var line = await pending;
                    pending = null;
                    if (line == null)
                    {
                        break;
                    }
                    JObject request = null;
                    JObject response;
                    try
                    {
                        request = JObject.Parse(line);
                        response = await this.DoRequest(request, context, ct);
                    }
                    catch (Exception e)
                    {
                        response = await this.OnRequestException(e, context.CurrentSocket, request, context, ct);
                    }
                    if (response != null)
                    {
                        this.Send(context, response);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException || e is OperationCanceledException)
            {
            }
            await this.OnConnectionThreadClose(context, ct);
        }

        /// <summary>
        /// Writes one message on the connection, then runs what was posted to run after it.
        /// </summary>
        protected void Send(ConnectionContext context, JObject message)
        {
            lock (context)
            {
                var bytes = Encoding.UTF8.GetBytes(message.ToString(Formatting.None) + "\n");
                context.NetworkStream.Write(bytes, 0, bytes.Length);
                context.NetworkStream.Flush();
            }
            context.InvokeAfterSendAction();
        }

        /// <summary>
        /// Sends a message on a user's connection, with the action to run once it went out; a user
        /// without a connection gets nothing. concurrentRequestCount: see SendUsingRoomUsers (a
        /// connection is written one message at a time).
        /// </summary>
        protected void SendUsingContextType(ConnectionContext context, JObject message, AfterSendActionToTransportTypes afterSendActions = null, int concurrentRequestCount = 1)
        {
            if (context == null || context.Closed)
            {
                return;
            }
            ConnectionContext.AfterSendActionDelegate action;
            if (afterSendActions != null && afterSendActions.TryGetValue(TransportType.JsonRpc, out action))
            {
                context.PostAfterSend(action);
            }
            this.Send(context, message);
        }

        /// <summary>
        /// Sends a message to each user through its lobby connection, else through the first of the
        /// alternate transports it can be reached by. At most concurrentRequestCount users are sent
        /// to at once; 0 sets no limit.
        /// </summary>
        protected void SendUsingRoomUsers(IEnumerable<RoomUser> users, JObject message, int concurrentRequestCount = 1, TransportType[] alternateTransportPreferences = null)
        {
            var options = new ParallelOptions { MaxDegreeOfParallelism = concurrentRequestCount > 0 ? concurrentRequestCount : -1 };
            Parallel.ForEach(users, options, user =>
            {
                foreach (var transport in new[] { TransportType.JsonRpc }.Concat(alternateTransportPreferences ?? new TransportType[0]))
                {
                    ConnectionContext context;
                    if (user.CapableIncomingTransports.TryGetValue(transport, out context) && !context.Closed)
                    {
                        this.Send(context, message);
                        break;
                    }
                }
            });
        }

        protected Task Wait(TimeSpan delay)
        {
            return Task.Delay(delay, this.cancellationTokenSource.Token);
        }

        /// <summary>
        /// The answer to one request. A server that knows no request answers each with an error.
        /// </summary>
        public virtual Task<JObject> DoRequest(JObject request, ConnectionContext connectionContext, CancellationToken ct)
        {
            return this.OnError(new InvalidOperationException("Unknown request " + request.Value<string>("messageName")), request, connectionContext, ct);
        }

        /// <summary>
        /// A connection ended: it leaves the server.
        /// </summary>
        protected virtual Task OnConnectionThreadClose(ConnectionContext connectionContext, CancellationToken ct)
        {
            lock (this.ConnectionLocker)
            {
                this.connectionContexts.Remove(connectionContext);
            }
            connectionContext.Dispose();
            return Task.CompletedTask;
        }

        public virtual async Task<JObject> OnRequestException(Exception e, Socket socket, JObject request, ConnectionContext connectionContext, CancellationToken ct)
        {
            return await this.OnError(e, request, connectionContext, ct);
        }

        protected Task OnError(Exception e)
        {
            Log.Error(this.ServerName + ": " + e.Message, this.Category.ToString(), exception: e);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The answer to a request that failed: {"messageName", "ok": false, "message"}.
        /// </summary>
        protected async Task<JObject> OnError(Exception e, JObject request, ConnectionContext connectionContext, CancellationToken ct)
        {
            await this.OnError(e);
            return new JObject
            {
                { "messageName", request != null ? request.Value<string>("messageName") : null },
                { "ok", false },
                { "message", e.Message },
            };
        }

        protected Task LogError(string message, Exception e, JObject data)
        {
            Log.Error(message, this.Category.ToString(), data, e);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The long form of an error message: the message, then the request it answers.
        /// </summary>
        protected string DebugMessage(JObject request, JObject debugMsg)
        {
            return debugMsg.Value<string>("message") + " (" + (request != null ? request.ToString(Formatting.None) : "no request") + ")";
        }

        public partial class ConnectionContext
        {
            /// <summary>
            /// The number the server gave the connection, from 1.
            /// </summary>
            public int ConnectionID { get; set; }

            /// <summary>
            /// The protocol version the client announced; -1 for a client that announced none.
            /// </summary>
            public int Version { get; set; } = -1;

            /// <summary>
            /// A control connection is told of every user that leaves.
            /// </summary>
            public bool Control { get; set; }

            /// <summary>
            /// Messages queued for the connection and set once they went out.
            /// </summary>
            public readonly ConcurrentQueue<JObject> ToSend = new ConcurrentQueue<JObject>();
            public ManualResetEvent Sent = new ManualResetEvent(false);

            /// <summary>
            /// What the connection tells of its client: its address (IPv4 where it is one).
            /// </summary>
            public ContextSettings ConnectionContextSettings
            {
                get
                {
                    var endPoint = RemoteEndPoint as System.Net.IPEndPoint;
                    return new ContextSettings { ClientAddress = endPoint == null ? null : (endPoint.Address.IsIPv4MappedToIPv6 ? endPoint.Address.MapToIPv4() : endPoint.Address).ToString() };
                }
            }

            public class ContextSettings
            {
                public string ClientAddress;
            }
        }
    }
}
