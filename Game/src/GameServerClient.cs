using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
    /// <summary>
    /// One player on the game server, kept by GameServerComponent for its connection: its federation id, its home
    /// world (the world it plays in, with the watch on the data its connection receives) and the room it joined
    /// (none until it joins one).
    /// </summary>
    public class GameServerClient : IDisposable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameServerClient(Connection connection, World world)
        {
            Connection = connection;
            HomeWorld = new GameServerHomeWorld(world, connection);
        }

        public Connection Connection { get; private set; }

        public Credential FedId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Connection.FedId; }
        }

        public GameServerHomeWorld HomeWorld { get; private set; }

        public GameServerRoom Room { get; set; }

        /// <summary>
        /// The client leaves: the watch on its data stops and it leaves its room.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            HomeWorld.StopDataReceivedInterval();
            if (Room != null)
                Room.Clients.Remove(this);
        }
    }

    /// <summary>
    /// The world a client plays in on the server, with the watch on the data its connection receives: once started,
    /// LastDataReceived is the time the connection last received data.
    /// </summary>
    public class GameServerHomeWorld
    {
        private readonly Connection connection;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameServerHomeWorld(World world, Connection connection)
        {
            World = world;
            this.connection = connection;
        }

        public World World { get; private set; }

        public bool DataReceivedIntervalStarted { get; private set; }

        public DateTime LastDataReceived { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartDataReceivedInterval()
        {
            if (DataReceivedIntervalStarted)
                return;
            LastDataReceived = DateTime.UtcNow;
            connection.DataReceived += Connection_DataReceived;
            DataReceivedIntervalStarted = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopDataReceivedInterval()
        {
            connection.DataReceived -= Connection_DataReceived;
            DataReceivedIntervalStarted = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Connection_DataReceived(object sender, Connection.DataReceivedEventArgs e)
        {
            LastDataReceived = DateTime.UtcNow;
        }
    }

    /// <summary>
    /// A room of the game server: its clients; destroyed once the last one left.
    /// </summary>
    public class GameServerRoom
    {
        public List<GameServerClient> Clients { get; } = new List<GameServerClient>();

        public bool Destroyed { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckAndDestroyIfEmpty()
        {
            if (Clients.Count == 0)
                Destroyed = true;
        }
    }
}
