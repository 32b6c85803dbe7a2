/*
 * Adds a cancellable receive to UdpClient. A token registration closes the socket on cancellation,
 * which faults the pending receive, and disposing the registration detaches it once the receive
 * ends.
 */
using System;
using System.Threading.Tasks;
using System.Net.Sockets;
using System.Threading;

namespace Ixtarex
{
    public static class UdpClientUtil
    {
        public static async Task<UdpReceiveResult> ReceiveAsync(this UdpClient udpSocket, CancellationToken ct)
        {
            using (ct.Register(udpSocket.Close, useSynchronizationContext: false))
            {
                return await udpSocket.ReceiveAsync();
            }
        }
    }
}
