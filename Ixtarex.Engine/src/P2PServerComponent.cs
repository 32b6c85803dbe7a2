/*
 * Makes the entity answer LAN discovery queries: while the component is active it handles
 * P2P.OnDiscovering and replies to each query's sender with its address as ASCII text. StartServer
 * fills that address with the first IPv4 address of the host, or loopback, when none was set.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.Text;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Network/P2P/P2PServer", false)]
    public class P2PServerComponent : Component
    {
        public IPAddress localAdress;
        public IPAddress LocalAdress { get { return localAdress; } }

        private void P2P_OnDiscovering(UdpClient socket, IPEndPoint remoteEndPoint)
        {
            // localAdress must be set before a query arrives, by StartServer or directly.
            String s = "LocalAdress:" + LocalAdress.ToString();
            byte[] sendMessage = Encoding.ASCII.GetBytes(s);
            socket.Send(sendMessage, sendMessage.Length, remoteEndPoint);
        }

        public override void OnActivate()
        {
            base.OnActivate();
            // Subscribing may start P2P's listening loop and stop a room search running in this
            // process.
            P2P.OnDiscovering += P2P_OnDiscovering;
            P2PRooms.Reset();
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            P2P.OnDiscovering -= P2P_OnDiscovering;
        }

        [Verb]
        public  void StartServer()
        {
            // The room answers with this machine's address when none was given.
            if (localAdress == null)
                localAdress = System.Linq.Enumerable.FirstOrDefault(Dns.GetHostAddresses(Dns.GetHostName()), a => a.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.Loopback;
        }
    }  
}
