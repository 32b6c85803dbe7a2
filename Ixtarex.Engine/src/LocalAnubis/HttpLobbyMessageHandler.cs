/*
 * Answers HTTP requests for the lobby. HandleMessage reads the query and gets the answer text from
 * HandleRequest, which passes straight to the base handler. It then writes that text as the
 * response body.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using System.Runtime.CompilerServices;
using System.IO;
using System.Text;

namespace Ixtarex.Engine.LocalAnubis {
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

        /// <summary>
        /// Handles one request: the text HandleRequest gives back is the answer, an HTTPException
        /// answers with its status and text.
        /// </summary>
        protected internal override async Task HandleMessage(HttpListenerContext context, CancellationToken cancellationToken)
        {
            string response;
            try
            {
                response = await HandleRequest(context, ReadQuery(context.Request), cancellationToken);
            }
            catch (HTTPException e)
            {
                // The status is set before anything is written, because HttpListener sends the
                // headers with the first bytes of the body.
                context.Response.StatusCode = e.ResponseCode;
                response = e.Response;
            }
            // UTF-8 without a byte order mark keeps the body exactly equal to the answer text;
            // disposing the writer closes the output stream, which ends the response.
            using (var writer = new StreamWriter(context.Response.OutputStream, new UTF8Encoding(false)))
            {
                // A null answer is sent as an empty body; exceptions other than HTTPException
                // leave HandleMessage before anything is written.
                await writer.WriteAsync(response ?? string.Empty);
            }
        }

		protected async override Task<string> HandleRequest(HttpListenerContext context, Ixtarex.Util.NameValueCollection query, CancellationToken ct) {
            return await base.HandleRequest(context, query, ct);
        }
    }
}
