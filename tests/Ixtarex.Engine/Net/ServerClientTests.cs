/*
 * Connects a ClientComponent to a ServerComponent in the same world on the port chosen by
 * PointAtThisMachine. It checks connection events and client counts on both sides, and that
 * disconnecting closes the same Connection that opened. It also checks that the server refuses a
 * handshake from a higher version and an unknown request name. Finally it checks that connecting
 * to a port with no listener is reported through ConnectionFailed as a ConnectionException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class ServerClientTests
    {
        readonly EngineFixture fixture;

        public ServerClientTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AClientPointedAtTheServerByItsArgumentsConnectsAndDisconnectsCleanly()
        {
            fixture.PointAtThisMachine();
            var server = new ServerComponent();
            var serverObject = new GameObject("Server", server) { Parent = fixture.World.LevelComponents };
            var client = new ClientComponent();
            var clientObject = new GameObject("Client", client) { Parent = fixture.World.LevelComponents };
            Connection opened = null, closed = null;
            bool connected = false, disconnected = false;
            // Handlers are attached before any frame runs, so no event raised during connection is
            // missed.
            server.ConnectionOpened += (sender, connection) => opened = connection;
            server.ConnectionClosed += (sender, connection) => closed = connection;
            client.Connected += (sender, e) => connected = true;
            client.Disconnected += (sender, e) => disconnected = true;
            // One frame runs after the objects are added and before the link is connected, as
            // ServerAndClient also does.
            fixture.RunFrames(1);

            client.ConnectLink(client.CurrentClientLink);
            // Waits for both sides, since the client's Connected and the server's ConnectionOpened
            // are raised separately.
            fixture.RunFramesUntil(() => connected && opened != null);
            Assert.True(client.IsConnected);
            Assert.Equal(1, server.ConnectedClientCount);

            client.DisconnectFromServers();
            fixture.RunFramesUntil(() => closed != null && disconnected);
            // The server closes the very Connection object it opened for this client.
            Assert.Same(opened, closed);
            Assert.Equal(0, server.ConnectedClientCount);
            Assert.False(client.IsConnected);
            clientObject.Destroy();
            serverObject.Destroy();
        }

        [Fact]
        public async Task ANewerClientIsRefusedAndAClientWithNoServerIsToldItCouldNotConnect()
        {
            fixture.PointAtThisMachine();
            var server = new ServerComponent();
            var serverObject = new GameObject("Server", server) { Parent = fixture.World.LevelComponents };
            var client = new ClientComponent();
            var clientObject = new GameObject("Client", client) { Parent = fixture.World.LevelComponents };
            bool connected = false;
            client.Connected += (sender, e) => connected = true;
            fixture.RunFrames(1);
            client.ConnectLink(client.CurrentClientLink);
            fixture.RunFramesUntil(() => connected);

            var link = client.CurrentClientLink;
            // A handshake is sent by hand over the open connection with version 999.0.0, higher
            // than the server's. The server refuses it with a typed exception that carries the
            // parsed client version, whose major part is 999.
            var handshake = link.Connection.SendRequestAsync("Handshake", new JObject { { "version", "999.0.0" } }, CancellationToken.None);
            fixture.RunFramesUntil(() => handshake.IsCompleted);
            var refused = await Assert.ThrowsAsync<ClientGameVersionIsGreaterThanServerGameVersionException>(() => handshake);
            Assert.Equal(999, refused.ClientVersion.MajorVersion);
            // An unknown request name fails with ControlRequestFailedException rather than a
            // timeout.
            var unknown = link.Connection.SendRequestAsync("NoSuchRequest", new JObject(), CancellationToken.None);
            fixture.RunFramesUntil(() => unknown.IsCompleted);
            await Assert.ThrowsAsync<ControlRequestFailedException>(() => unknown);
            client.DisconnectFromServers();
            serverObject.Destroy();

            Exception failure = null;
            // Attached before the new attempt so the failure is caught.
            client.ConnectionFailed += (sender, e) => failure = e;
            // FreePort's listener has already stopped, so nothing listens on this port. Reading
            // CurrentClientLink again after the change makes the client try that port.
            fixture.App.Args.Port = Network.FreePort();
            client.ConnectLink(client.CurrentClientLink);
            fixture.RunFramesUntil(() => failure != null);
            Assert.IsType<ConnectionException>(failure);
            clientObject.Destroy();
        }
    }
}
