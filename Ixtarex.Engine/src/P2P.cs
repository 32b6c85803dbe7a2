/*
 * Runs LAN room discovery over UDP on one fixed port: a host answers broadcast queries, and a
 * searcher broadcasts a query and turns each reply into a Room. Each of the two events starts its
 * receive loop when its first handler is added and stops it when its last handler is removed.
 * Starting either loop first stops the other, so the two loops do not run together in one process.
 * Discover sends through the searcher's socket, so replies land on the loop that raises
 * OnRoomDiscovered. The sockets, cancellation sources and handler lists are static state shared by
 * the loop tasks and the callers' threads.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Net.Sockets;

using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    public static class P2P
    {
        /// <summary>
        /// A source is non-null while its loop is meant to run, and the Adding methods use that as
        /// their "already started" test.
        /// </summary>
        private static CancellationTokenSource discoveringCancellationSource;
        private static CancellationTokenSource discoveredCancellationSource;
        /// <summary>
        /// Both loops bind this port and Discover broadcasts to it, so hosts and searchers must use
        /// the same value.
        /// </summary>
        private static int port = 10901;

        /// <summary>
        /// Assigned inside the loop tasks and nulled by the Removed methods, so a reader should
        /// copy the field before using it, as Discover does.
        /// </summary>
        public static UdpClient discoveringSocket = null;
        public static UdpClient discoveredSocket = null;

        private static event Action<UdpClient, IPEndPoint> _OnDiscovering;
        public static event Action<UdpClient, IPEndPoint> OnDiscovering
        {
            add
            {
                // A non-null delegate always has at least one entry, so in practice the null test
                // decides whether this is the first handler.
                if (_OnDiscovering == null || _OnDiscovering.GetInvocationList().Length == 0)
                {
                    AddingDiscoveringEvent();
                }
                _OnDiscovering += value;
            }
            remove
            {
                _OnDiscovering -= value;
                // Removing the last handler cancels the loop and closes its socket.
                if (_OnDiscovering == null || _OnDiscovering.GetInvocationList().Length == 0)
                {
                    DiscoveringEventRemoved();
                }
            }
        }

        public static event Action<Room> _OnRoomDiscovered;
        public static event Action<Room> OnRoomDiscovered
        {
            add
            {
                if (_OnRoomDiscovered == null || _OnRoomDiscovered.GetInvocationList().Length == 0 )
                {
                    AddingDiscoveredEvent();
                }
                _OnRoomDiscovered += value;
            }
            remove
            {
                _OnRoomDiscovered -= value;
                if (_OnRoomDiscovered == null || _OnRoomDiscovered.GetInvocationList().Length == 0)
                {
                    DiscoveredEventRemoved();
                }
            }
        }

        private const string DiscoverString = "Discovering";
        private static byte[] discoveringMessage = Encoding.UTF8.GetBytes(DiscoverString);
        /// <summary>
        /// UTC time at which the latest query was sent.
        /// </summary>
        public static DateTime DiscoverTime {get; private set; }
        static P2P()
        {           
        }

        /// <summary>
        /// Being async void, it cannot be awaited, and failures other than the two caught types do
        /// not come back to the caller.
        /// </summary>
        public static async void Discover()
        {
            DiscoverTime = DateTime.UtcNow;
            // The room list is cleared before sending, so only answers to this query fill it.
            P2PRooms.Reset();
            // Asks every machine of the network, on the rooms' port, for its room; the answers come
            // back to the socket that asked.
            var sender = discoveredSocket;
            // This socket exists only while OnRoomDiscovered has a handler, and it is made inside
            // that loop's task, so it may still be null just after the first subscription; then
            // nothing is sent.
            if (sender == null)
                return;
            try
            {
                // Sending to IPAddress.Broadcast needs broadcast enabled on the socket, otherwise
                // the send fails with a SocketException.
                sender.EnableBroadcast = true;
                await sender.SendAsync(discoveringMessage, discoveringMessage.Length, new IPEndPoint(IPAddress.Broadcast, port));
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                Log.Warning("P2P discovery could not be sent: " + e.Message);
            }
        }

        private static void AddingDiscoveringEvent()
        {
            // The guard keeps a second subscription from starting a second loop.
            if(discoveringCancellationSource == null)
            {
                discoveringCancellationSource = new CancellationTokenSource();
                CancellationToken ct = discoveringCancellationSource.Token;

                // Stopping the searcher's loop closes its socket on the shared port before this
                // loop binds it.
                DiscoveredEventRemoved();
                // With an async lambda, StartNew's task finishes at the first await, so the loop's
                // lifetime is not tracked by that task.
                Task task = Task.Factory.StartNew(async ()=>
                    {                     
                        try
                        {
                        // A bind failure, such as the port being in use, goes to the catch and is
                        // logged.
                        discoveringSocket = new UdpClient(port);
                        while (true)
                        {
                            // Cancellation is seen only between datagrams; a pending ReceiveAsync
                            // is ended by the Close in DiscoveringEventRemoved, which throws out
                            // of the await into the catch.
                            if (ct.IsCancellationRequested)
                            {
                                discoveringSocket.Close();
                                break;
                            }
                            UdpReceiveResult receivedResult = await discoveringSocket.ReceiveAsync();

                            // Every datagram counts as a query, whatever its content, and the
                            // handler gets the socket to reply on together with the sender's
                            // endpoint.
                            if(_OnDiscovering != null)
                                _OnDiscovering(discoveringSocket, receivedResult.RemoteEndPoint);                         
                        }
                        }
                        catch (Exception e)
                        {
                            // After cancellation the exception comes from the socket being closed,
                            // so it is not logged.
                            if (!ct.IsCancellationRequested)
                                Log.Error(e);
                        }
                    },ct);
            }
        }

        private static void AddingDiscoveredEvent()
        {
            if(discoveredCancellationSource == null)
            {
                discoveredCancellationSource = new CancellationTokenSource();
                CancellationToken ct = discoveredCancellationSource.Token;

                DiscoveringEventRemoved();

                Task task = Task.Factory.StartNew(async () =>
                {
                    try
                    {
                    // The searcher binds the same port that hosts answer from, and replies go to
                    // the sender's endpoint, which is this socket.
                    discoveredSocket = new UdpClient(port);

                    while (true)
                    {
                        if (ct.IsCancellationRequested)
                        {
                            discoveredSocket.Close();
                            break;
                        }
                        UdpReceiveResult receivedResult = await discoveredSocket.ReceiveAsync();

                        // Each reply's payload becomes a Room through P2PRooms.GetRoom before
                        // handlers see it.
                        if(_OnRoomDiscovered != null)
                            _OnRoomDiscovered(P2PRooms.GetRoom(receivedResult.Buffer));                         
                    }
                    }
                    catch (Exception e)
                    {
                        if (!ct.IsCancellationRequested)
                            Log.Error(e);
                    }
                }, ct);
            }
        }

        private static void DiscoveringEventRemoved()
        {
            if(discoveringCancellationSource != null)
            {
                // Cancel comes before Close so the loop, woken by the closed socket, takes the
                // silent path; nulling the source lets the next Adding call start a fresh loop.
                discoveringCancellationSource.Cancel();
                if (discoveringSocket != null)
                    discoveringSocket.Close();
                discoveringSocket = null;
                discoveringCancellationSource = null;
            }
        }

        private static void  DiscoveredEventRemoved()
        {
            if (discoveredCancellationSource != null)
            {
                discoveredCancellationSource.Cancel();
                if (discoveredSocket != null)
                    discoveredSocket.Close();
                discoveredSocket = null;
                discoveredCancellationSource = null;
            }
                
        }
    }
}
