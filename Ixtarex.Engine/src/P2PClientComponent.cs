using Ixtarex.Aspects;
using Ixtarex.Util;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using System.ComponentModel;
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>P2PClient module.</summary>
    [Component("Network/P2P/P2PClient", false)]
    public class P2PClientComponent : Component, IFastAccess
    {
        /// <summary>All found rooms.</summary>
        [Browsable(true)] public List<P2PRoom> Rooms { get; private set; } = new List<P2PRoom>();

        /// <summary>Does the component automatically refreshes all found rooms?</summary>
        public bool AutoRefresh { set; private get; } = true;

        /// <summary>Set the time in seconds for auto deleting a room that did not notify this client.</summary>
        public int RoomExpiracySec { set; private get; } = 5;

        /// <summary>
        /// Set the time in seconds to discovering and subscribe again checking for rooms.
        /// </summary>
        private int DiscoveringRefreshTimeMS { set; get; } = 16000;

        /// <summary>
        /// Milliseconds left before the next discovery; the first discovery goes out at once.
        /// </summary>
        private int discoveringRefreshTimeMS;

        /// <summary>
        /// Editor and play mode share the same Update, so discovery and room updates also run in
        /// the editor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnEditorUpdate()
        {
            Update();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            Update();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Update()
        {
            if (AutoRefresh == true)
            {
                // The cast drops any fractional part of the frame's milliseconds before they are
                // subtracted from the countdown.
                discoveringRefreshTimeMS -= (int)(World.DeltaTime.Seconds * 1000f);

                if (discoveringRefreshTimeMS <= 0)
                {
                    Log.Info("p2p client discovering");
                    P2P.Discover();

                    // Reloads the countdown from DiscoveringRefreshTimeMS, 16000 by default, so
                    // discovery repeats each time the counter reaches zero.
                    discoveringRefreshTimeMS = DiscoveringRefreshTimeMS;
                }
            }

            // Rooms are updated every frame whether or not AutoRefresh is on; those that did not
            // answer for RoomExpiracySec are dropped.
            foreach (var i in Rooms)
            {
                i.UpdateCore();
            }
            Rooms.RemoveAll(room => (DateTime.UtcNow - room.LastRefreshTime).TotalSeconds > RoomExpiracySec);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
            // Subscribing starts listening for rooms' answers; they come on the listener's thread and
            // are taken in the world's update.
            P2P.OnRoomDiscovered += P2P_RoomAnswered;
        }

        void P2P_RoomAnswered(OnlinePlatform.Room room)
        {
            World?.Context.Post(state => P2P_OnRoomDiscovered(room), null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void P2P_OnRoomDiscovered(OnlinePlatform.Room room)
        {
            // Datagrams that are no room's answer (such as another client's discovery) give no room.
            if (room == null)
            {
                return;
            }
            var sus = new P2PRoom(room, World);

            uint count = room.GetAttributeCountFrom("name") + room.GetAttributeCountFrom("placement");
            for(uint i = 0; i < count; i++)
            {
                string key = room.GetKeyFromIndex(i);
                key = room.GetValueFromIndex(i);
            }

            bool isKnown = false;
            // There is no break, so every room with a matching Name gets the new room and the time
            // its network answered.
            foreach (var i in Rooms)
            {
                if (i.Name == sus.Name)
                {
                    i.Room = room;
                    i.LastRefreshTime = sus.LastRefreshTime;
                    isKnown = true;
                }
            }

            // A room from someone that created a network connection, not known yet, joins the
            // found rooms.
            if (isKnown == false)
            {
                Log.Info("Discovered a new room from someone that created a network connection: " + sus.Host);
                Rooms.Add(sus);
            }
        }

        /// <summary>Clears and and refills the network connection with other rooms and players in the same match made.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Verb]
        public void Refresh()
        {
            // 0x1000 is 4096, so the next discovery fires after about 4096 ms instead of the
            // 16000 default.
            discoveringRefreshTimeMS = 0x1000;
            // Replaces the list rather than clearing it, so callers holding the old list still see
            // the old rooms.
            Rooms = new List<P2PRoom>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
            P2P.OnRoomDiscovered -= P2P_RoomAnswered;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 0:
                   break;
                case 1:
                   break;
                case 2:
                   break;
                case 3:
                   break;
                case 4:
                   break;
                case 5:
                   break;
                case 6:
                   break;
                case 7:
                   break;
                case 8:
                   break;
                case 9:
                   break;
                case 10:
                   break;
                default:
                   break;
            }
        }
    }
}
