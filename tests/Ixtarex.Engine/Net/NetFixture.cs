using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    /// <summary>
    /// What the network tests share: the frames run until something happened, and one free port of
    /// this machine handed to the program as its -Port argument (the server manager listens on
    /// it for the whole process).
    /// </summary>
    static class Network
    {
        public static void RunFramesUntil(this EngineFixture fixture, Func<bool> done, int maxFrames = 400)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                fixture.RunFrames(1);
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static readonly Lazy<int> serverPort = new Lazy<int>(FreePort);

        /// <summary>
        /// The program's arguments as the launcher parses "-RemoteIp 127.0.0.1 -Port port", for a
        /// server listening on this machine and its clients.
        /// </summary>
        public static void PointAtThisMachine(this EngineFixture fixture)
        {
            fixture.App.Args.RemoteIp = "127.0.0.1";
            fixture.App.Args.Port = serverPort.Value;
        }
    }
}
