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
