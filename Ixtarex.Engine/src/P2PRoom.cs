using System;
using System.ComponentModel;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Shows a discovered Room in the editor with a Connect verb.
    /// </summary>
    public class P2PRoom
    {
        World world;
        Room room;
        DateTime lastRefreshTime;

        public P2PRoom(Room room, World world)
        {
            this.room = room;
            this.world = world;
            this.lastRefreshTime = DateTime.UtcNow;
        }

        internal Room Room
        {
            // Host and Players read through to the current room, so replacing it refreshes both.
            set { room = value; }
        }
        /// <summary>
        /// The room's name; a room found by discovery is named by its host.
        /// </summary>
        [Browsable(true)]
        public string Name { get { return room.Name; } }

        [Browsable(true)]
        public string Host { get { return room.LobbyHost; } }

        [Browsable(true)]
        public int Players { get { return room.MemberCount; } }

        internal DateTime LastRefreshTime
        {
            get
            {
                return lastRefreshTime;
            }
            set
            {
                lastRefreshTime = value;
            }
        }
        /// <summary>
        /// The room's per-frame update: its room is active as of its last answer.
        /// </summary>
        internal void UpdateCore()
        {
            room.LastActivityTime = lastRefreshTime;
        }

        [Verb]
        public void Connect()
        {
            // The world's client connects to the room's host, on the program's port.
            var client = world.Client;
            if (client == null)
                return;
            GameApplication.Instance.Args.RemoteIp = Host;
            client.ConnectLink(client.CurrentClientLink);
        }
    }
}
