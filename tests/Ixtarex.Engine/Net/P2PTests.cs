/*
 * Tests local room discovery over UDP on loopback, with a plain UdpClient playing the other
 * program on each side. First a P2PServerComponent's discovering socket must reply to
 * "Discovering" with "LocalAdress:" and its local address. Then a P2PClientComponent's discovered
 * socket takes such a datagram and lists the room. Connecting to that room links the client to the
 * test's server world.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class P2PTests
    {
        readonly EngineFixture fixture;

        public P2PTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task ARoomAnswersADiscoveryAndAClientThatFoundTheRoomJoinsIt()
        {
            using (var network = new ServerAndClient(fixture, connect: false))
            {
                // The room, asked by another program's discovery on this machine.
                var room = new GameObject("Room", new P2PServerComponent { localAdress = IPAddress.Loopback }) { Parent = network.ServerWorld.LevelComponents };
                // The socket is opened during frames, so its port can only be read once it exists.
                fixture.RunFramesUntil(() => P2P.discoveringSocket != null);
                using (var otherProgram = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    var ask = Encoding.UTF8.GetBytes("Discovering");
                    await otherProgram.SendAsync(ask, ask.Length, new IPEndPoint(IPAddress.Loopback, ((IPEndPoint)P2P.discoveringSocket.Client.LocalEndPoint).Port));
                    var answer = otherProgram.ReceiveAsync();
                    // Task.WhenAny against a 5-second delay bounds the wait, and Assert.Same
                    // checks that the receive, not the delay, finished first.
                    Assert.Same(answer, await Task.WhenAny(answer, Task.Delay(5000)));
                    // The reply is ASCII "LocalAdress:" followed by the room's localAdress.
                    Assert.Equal("LocalAdress:127.0.0.1", Encoding.ASCII.GetString(answer.Result.Buffer));
                }
                room.Destroy();

                // The client, answered by another program's room on this machine, joins it.
                var finder = new P2PClientComponent();
                var looking = new GameObject("Looking", finder) { Parent = network.ClientWorld.LevelComponents };
                // Waits for the client's listening socket so its port is known before the other
                // room sends to it.
                fixture.RunFramesUntil(() => P2P.discoveredSocket != null);
                using (var otherRoom = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    var tell = Encoding.ASCII.GetBytes("LocalAdress:127.0.0.1");
                    await otherRoom.SendAsync(tell, tell.Length, new IPEndPoint(IPAddress.Loopback, ((IPEndPoint)P2P.discoveredSocket.Client.LocalEndPoint).Port));
                }
                // The datagram is only handled during frames, so frames run until the room appears
                // in Rooms.
                fixture.RunFramesUntil(() => finder.Rooms.Count == 1);
                Assert.Equal("127.0.0.1", finder.Rooms[0].Host);
                bool joined = false;
                network.Client.LinkReady += (sender, link) => joined = true;
                // The client knows no host but the room's it found.
                fixture.App.Args.RemoteIp = null;
                finder.Rooms[0].Connect();
                // Joined requires both the client's LinkReady and exactly one client counted by
                // the server.
                fixture.RunFramesUntil(() => joined && network.ServerWorld.Server.ConnectedClientCount == 1);
                looking.Destroy();
            }
        }
    }
}
