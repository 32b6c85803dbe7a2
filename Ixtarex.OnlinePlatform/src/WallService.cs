/*
 * Posts messages to a wall and reads a wall's messages, sending each as a JSON POST to "wall/json"
 * under the LPS base through the current session's RequestHandler. Both methods choose the action
 * from the object type: conversations use the "-conv" form and every other type uses the plain
 * one. Post does not read the reply, while Get turns it into a list of Wall objects.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Conversation walls use the "-conv" variant of each action name.
	/// </summary>
	public class WallService : Service
	{
		public async Task Post(WallObjectType wallObjectType, string id, string message, string language,
												WallActivityType activityType, bool alertKairos,
												CancellationToken ct,
												[System.Runtime.CompilerServices.CallerFilePath] string file = "",
												[System.Runtime.CompilerServices.CallerMemberName] string member = "",
												[System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
		{
			var type = "post-wall";
			if (wallObjectType == WallObjectType.Conversation)
			{
				type = "post-wall-conv";
			}

			// The caller's file, member and line are passed on with this request.
			var request = new FedRequestMessage("POST", "wall/json", Federation.GetLPSBase(), false, ct, file, member, line);

			// The activity type is sent as an empty string for Default and as its enum name in
			// lower case for any other value.
			request.AddJson(new
			{
				njwc = type,
				id = id,
				project = (int)Federation.ProjectId,
				text = message,
				language = language,
				type = activityType == WallActivityType.Default ? "" : activityType.ToString().ToLower(),
				alert_kairos = alertKairos,
			});

			// The response is not read; failures reach the caller only through RequestHandler's
			// inspectors and exceptions.
			var response = await IxtarexOnline.CurrentSession.RequestHandler.SendAsync(request, ct);
		}

		public async Task<List<Wall>> Get(WallObjectType wallObjectType, string id, WallSortType sortType, string language, int limit,
															   CancellationToken ct,
															   [System.Runtime.CompilerServices.CallerFilePath] string file = "",
															   [System.Runtime.CompilerServices.CallerMemberName] string member = "",
															   [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
		{
			var type = "get-wall";
			if (wallObjectType == WallObjectType.Conversation)
			{
				type = "get-wall-conv";
			}

			var request = new FedRequestMessage("POST", "wall/json", Federation.GetLPSBase(), false, ct);

			// The sort order is sent as its enum name with each underscore turned into a hyphen.
			// The limit is sent as nb.
			request.AddJson(new
			{
				njwc = type,
				id = id,
				project = (int)Federation.ProjectId,
				order = sortType.ToString().Replace('_', '-'),
				language = language,
				nb = limit,
			});

			var response = await IxtarexOnline.CurrentSession.RequestHandler.SendAsync(request, ct);
			// The reply body is read as a List of Wall, and Value is returned as read.
			var jsonResponse = await ObjectResponse<List<Wall>>.ReadFromHttpResponse(response);

			return jsonResponse.Value;
		}
	}
}
