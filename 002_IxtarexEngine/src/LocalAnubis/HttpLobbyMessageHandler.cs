using System;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.LocalAnubis {
	/// <summary>
	/// HTTP handler bound to one session and one lobby, both given at construction.
	/// </summary>
	public class HttpLobbyMessageHandler : HTTPServerMessageHandler
	{
		private Session _Session;

		private Lobby _Lobby;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HttpLobbyMessageHandler(Session session, Lobby lobby) {
            Session = session;
            Lobby = lobby;
        }

		protected Session Session {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _Session = value;
			}
		}

		protected Lobby Lobby {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _Lobby = value;
			}
		}

		protected async override Task<string> HandleRequest(HttpListenerContext context, Ixtarex.Util.NameValueCollection query, CancellationToken ct) {
            // Passes everything to the base handler. Lobby-specific handling would go here.
            return await base.HandleRequest(context, query, ct);
        }
    }
}
