/*
 * Runs an ENet server and client in this process over loopback UDP and exchanges messages between
 * them. UpdateUntil pumps both sockets until a condition holds. UdpSocket wraps a socket, a
 * channel and a peer id. The test sends "ping" on channel 7 to the server and "pong" back. A
 * message on channel 8 must not reach the channel 7 wrapper. Closing the client wrapper must make
 * the server report the client's peer as disconnected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class EnetSocketTests
    {
        readonly EngineFixture fixture;

        public EnetSocketTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Polls up to 500 rounds, updating each socket and sleeping 5 ms between rounds (about 2.5
        /// seconds), then asserts that the condition was met.
        /// </summary>
        static void UpdateUntil(Func<bool> done, params EnetSocket[] sockets)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                foreach (var socket in sockets)
                    socket.Update();
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        [Fact]
        public void AClientAndAServerExchangePacketsOverUdpOnThisMachineAndTheServerSeesTheClientLeave()
        {
            using (var server = new EnetSocket())
            using (var client = new EnetSocket())
            {
                // Port 0 lets the system pick a port, and the client connects to server.Port
                // afterwards.
                Assert.True(server.StartServer(0));
                Assert.True(client.StartClient());
                int clientPeer = -1;
                var left = new List<int>();
                server.Connected += (sender, peer) => clientPeer = peer;
                server.Disconnected += (sender, peer) => left.Add(peer);
                // The returned peer id addresses the server in the client's wrapper.
                int serverPeer = client.Connect("127.0.0.1", server.Port);
                // Waits until the client reports a connection and the server's Connected handler
                // has stored the client's peer.
                UpdateUntil(() => client.IsConnected && clientPeer >= 0, server, client);

                var toServer = new UdpSocket(client, TransportProtocol.Tcp, 7, serverPeer);
                string receivedByServer = null;
                server.PacketReceived += (sender, peer, channel, data, rtt) =>
                {
                    // Only channel 7 is taken, so a packet on any other channel does not set the
                    // result.
                    if (channel == 7)
                        receivedByServer = Encoding.UTF8.GetString(data.Array, data.Offset, data.Count);
                };
                toServer.Send(new ArraySegment<byte>(Encoding.UTF8.GetBytes("ping")));
                UpdateUntil(() => receivedByServer != null, server, client);
                Assert.Equal("ping", receivedByServer);

                var toClient = new UdpSocket(server, TransportProtocol.Tcp, 7, clientPeer);
                string receivedByClient = null;
                toServer.DataReceived += (sender, e) => receivedByClient = Encoding.UTF8.GetString(e.Item.Array, e.Item.Offset, e.Item.Count);
                var otherChannel = new UdpSocket(server, TransportProtocol.Tcp, 8, clientPeer);
                // "other" goes out on channel 8 before "pong", yet the client's channel 7 wrapper
                // must end up holding "pong".
                otherChannel.Send(new ArraySegment<byte>(Encoding.UTF8.GetBytes("other")));
                toClient.Send(new ArraySegment<byte>(Encoding.UTF8.GetBytes("pong")));
                UpdateUntil(() => receivedByClient != null, server, client);
                Assert.Equal("pong", receivedByClient);

                // Closing the client-side wrapper ends the connection, so the server must raise
                // Disconnected for the client's peer.
                toServer.Close();
                UpdateUntil(() => left.Contains(clientPeer), server, client);
                server.Close();
            }
        }
    }
}
