/*
 * Sends session commands to the holos-sessions/json endpoint for this service's session. Each
 * command is a POST whose JSON body names the command in "njwc" and the session type. It goes
 * through the current session's RequestHandler, and the reply is read as a JsonResponse whose
 * Result is turned into the return value. Leave turns it into a Room; Join splits it into
 * Credential entries.
 */
using System;
using System.Collections.Generic;

using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	public class HolosSessionService : Service
	{
		/// <summary>
		/// Asks to leave sessions of the given type, optionally narrowed by host and port, and
		/// builds a Room from the reply's Result.
		/// </summary>
		public async Task<Room> Leave(string serverType,
													   string host = null, int? port = null,
													   CancellationToken ct = new CancellationToken(),
													   [System.Runtime.CompilerServices.CallerFilePath] string file = "",
													   [System.Runtime.CompilerServices.CallerMemberName] string member = "",
													   [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
		{
			var request = new FedRequestMessage("POST", "holos-sessions/json", Federation.GetLPSBase(), false, ct);
			// Sent for this service's session, whose token names the player.
			request.Bind(Session);

			request.AddJson(new
			{
				njwc = "leave-players",
				session_type = serverType,
				host = host,
				port = port,
			});

			// RequestHandler may resend this same request, as its response inspectors decide,
			// before returning or throwing.
			var response = await IxtarexOnline.CurrentSession.RequestHandler.SendAsync(request, ct);
			var jsonResponse = await JsonResponse.ReadFromHttpResponse(response);

			return new Room(jsonResponse.Result);
		}

		public async Task<List<Credential>> Join(string serverType,
																			   CancellationToken ct = new CancellationToken(),
																			   [System.Runtime.CompilerServices.CallerFilePath] string file = "",
																			   [System.Runtime.CompilerServices.CallerMemberName] string member = "",
																			   [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
		{
			var request = new FedRequestMessage("POST", "holos-sessions/json", Federation.GetLPSBase(), false, ct, file, member, line);
			// Sent for this service's session, whose token names the player.
			request.Bind(Session);

			request.AddJson(new
			{
				njwc = "join-session",
				session_type = serverType,
			});

			var response = await IxtarexOnline.CurrentSession.RequestHandler.SendAsync(request, ct);
			var jsonResponse = await JsonResponse.ReadFromHttpResponse(response, ct);
			var credentialList = new List<Credential>();
			// Result is read as a flat comma-separated list, taken three fields at a time for each
			// Credential.
			string[] listCredentials = jsonResponse.Result.ToString().Split(',');

			// The i + 2 bound keeps only whole triples: seven fields give two credentials, because
			// at i = 6 the test 8 < 7 fails and the seventh field is dropped.
			for (int i = 0; i + 2 < listCredentials.Length; i = i + 3)
			{
				credentialList.Add(new Credential(listCredentials[i], listCredentials[i + 1], listCredentials[i + 2]));
			}

			return credentialList;
		}
	}
}
