/*
 * Serves the lobby over HTTP, passing its requests to an HttpLobbyMessageHandler built from the
 * session and lobby; the host and port it listens on start as its public address.
 */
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
            get {
                return _PublicPort;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _PublicPort = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HttpLobby(Session session, Lobby lobby, string host, int port)
            : base(new HttpLobbyMessageHandler(session, lobby), port, host) {
            // PublicHost can be set only here, while PublicPort keeps a public setter, so the
            // advertised port can be changed after construction and the host cannot.
            PublicHost = host;
            PublicPort = port;
        }
    }
}
