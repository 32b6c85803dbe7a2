using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.LocalAnubis {
    /// <summary>
    /// HTTP server for the lobby. It exposes the host and port that clients are given.
    /// </summary>
    public class HttpLobby : HTTPServer {
        private int _PublicPort;

        public string PublicHost {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public int PublicPort {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }
    }
}
