using System;
using Ixtarex.Templates;

namespace Ixtarex.Engine.Tests
{
    /// <summary>
    /// A score board whose score and players the server synchronizes, with remote calls for the
    /// client (AddPoints), for the server only (Reset) and one that fails (Fail).
    /// </summary>
    public class ScoreBoardComponent : Component
    {
        [Sync]
        public int Score { get; set; }

        [SyncReliable, TemplateIgnore]
        public SynchronizationFriendlyList<string> Players { get; set; } = new SynchronizationFriendlyList<string>();

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server)]
        public int AddPoints(int points, RemoteSource context = null)
        {
            Score += points;
            return Score;
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client)]
        public void Reset()
        {
            Score = 0;
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server)]
        public void Fail()
        {
            throw new InvalidOperationException("no points today");
        }
    }

    /// <summary>
    /// A server world (its server and synchronization) beside the program's world, whose client
    /// and synchronization connect to it on this machine, as two programs would.
    /// </summary>
    class ServerAndClient : IDisposable
    {
        readonly EngineFixture fixture;
        readonly GameObject serverNetwork;
        readonly GameObject clientNetwork;

        public World ServerWorld { get; private set; }
        public World ClientWorld { get; private set; }
        public ClientComponent Client { get; private set; }

        public ServerAndClient(EngineFixture fixture, bool connect = true)
        {
            this.fixture = fixture;
            fixture.PointAtThisMachine();
            // The program's world is the client's; a world added becomes the active one.
            ClientWorld = fixture.World;
            ServerWorld = new World(true, false, true);
            ServerWorld.PlayMode = PlayMode.Play;
            serverNetwork = new GameObject("Network", new ServerComponent(), new SynchronizationComponent()) { Parent = ServerWorld.LevelComponents };
            Client = new ClientComponent();
            clientNetwork = new GameObject("Network", Client, new SynchronizationComponent()) { Parent = ClientWorld.LevelComponents };
            bool ready = false;
            Client.LinkReady += (sender, link) => ready = true;
            fixture.RunFrames(1);
            if (!connect)
                return;
            Client.ConnectLink(Client.CurrentClientLink);
            fixture.RunFramesUntil(() => ready);
        }

        public void Dispose()
        {
            Client.DisconnectFromServers();
            fixture.RunFrames(2);
            clientNetwork.Destroy();
            fixture.App.Worlds.Remove(ServerWorld);
            ServerWorld.Dispose();
        }
    }
}
