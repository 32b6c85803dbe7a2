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
		/// <summary>
		/// Builds a new byte array on every access.
		/// </summary>
		private byte[] discoveringMessage => BitConverter.GetBytes(P2PServerComponent.p2POnlineDiscoverySignal);
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Update()
        {
            // Multicast listening starts only for IPv6 and only while there is no stream yet.
            if (networkStream == null && protocol == NETWORK_PROTOCOL.AF_INET_6)
            {
                StartListenToMulticast();
            }

            if (AutoRefresh == true)
            {
                // The cast drops any fractional part of deltaTime before it is subtracted from the
                // countdown.
                discoveringRefreshTimeMS -= (int)GameFramework.Instance.Time.deltaTime;

                if (discoveringRefreshTimeMS <= 0)
                {
                    var writer = discoveringMessage;

                    DebugLog(LOGLEVEL.DLOG_INFORMATION, $"p2p client discovering {writer}");

                    var platform = CorePlatform.GetInstance();
                    registrarDiscoveringRefreshID = platform.P2P_Connect(networkStream, writer);

                    // Reloads the countdown from DiscoveringRefreshTimeMS, 16000 by default, so
                    // discovery repeats each time the counter reaches zero.
                    discoveringRefreshTimeMS = DiscoveringRefreshTimeMS;
                    DebugLog(LOGLEVEL.DLOG_INFORMATION, $"p2p client P2P_EnterRoom {writer}");
                }
            }

            // Rooms are updated every frame whether or not AutoRefresh is on.
            foreach (var i in Rooms)
            {
                i.UpdateCore();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
            CorePlatform platform = CorePlatform.GetInstance();

            // One handler serves both events.
            platform.OnInitializedEvent  += P2P_OnRoomDiscovered;
            platform.OnP2PRoomDiscovered += P2P_OnRoomDiscovered;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void P2P_OnRoomDiscovered(OnlinePlatform.Room room)
        {
            var sus = new P2PRoom(room.ToString());

            uint count = room.GetAttributeCountFrom("name") + room.GetAttributeCountFrom("placement");
            for(uint i = 0; i < count; i++)
            {
                string key = room.GetKeyFromIndex(i);
                key = room.GetValueFromIndex(i);
            }

            bool isKnown = false;
            // There is no break, so every room with a matching Name gets the new NetwoorkCreated.
            foreach (var i in Rooms)
            {
                if (i.Name == sus.Name)
                {
                    i.NetwoorkCreated = sus.NetwoorkCreated;
                    isKnown = true;
                }
            }

            // An unmatched room is only reported. It is never added to Rooms.
            if (isKnown == false)
            {
                var exception = new Exception("Discovered a new room from someone that created a network connection.");
                DebugError(EError.OperationFailed, UtilityMethods.GetCurrentMethodInfo(), exception);
            }
        }

        /// <summary>Clears and and refills the network connection with other rooms and players in the same match made.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Verb]
        public void Refresh()
        {
            // This clears the P2P.
            CorePlatform platform = CorePlatform.GetInstance();
            if (channel != null)
            {
                int result = platform.P2P_DeleteChannel(channel);
                // A nonzero result is logged, but the channel reference is still cleared below.
                if (result != 0)
                {
                    var exception = new Exception("Memory lock concurrency fault?");
                    DebugError(EError.OperationFailed, UtilityMethods.GetCurrentMethodInfo(), exception);
                }
                channel = null;
            }

            registrarDiscoveringRefreshID = null;
            // 0x1000 is 4096, so the next discovery fires after about 4096 accumulated deltaTime
            // units instead of the 16000 default.
            discoveringRefreshTimeMS = 0x1000;
            // Replaces the list rather than clearing it, so callers holding the old list still see
            // the old rooms.
            Rooms = new List<P2PRoom>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
            CorePlatform platform = CorePlatform.GetInstance();
            if (channel != null)
            {
                // Unlike Refresh, the delete result is ignored here.
                platform.P2P_DeleteChannel(channel);
                channel = null;
            }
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
