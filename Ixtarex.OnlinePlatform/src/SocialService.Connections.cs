using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// HTTP status of a social API reply, as the social API's callers switch on it.
	/// </summary>
	public enum http_code
	{
		NONE = 0,
		OK = 200,
		BAD_REQUEST = 400,
		UNAUTHORIZED = 401,
		FORBIDDEN = 403,
		NOT_FOUND = 404,
		CONFLICT = 409,
		INTERNAL_SERVER_ERROR = 500,
		SERVICE_UNAVAILABLE = 503
	}

	/// <summary>
	/// A reply of the social connections/requests API: its status and the entities of its body
	/// (one for an object, each element for an array). An entity asked beyond the body reads as
	/// an empty one, so its fields are null.
	/// </summary>
	public class SocialApiResponse<T> where T : new()
	{
		readonly List<T> entities = new List<T>();

		public http_code status { get; private set; }

		internal SocialApiResponse(JsonResponse response)
		{
			status = (http_code)(int)response.statusCode;
			JToken body = response.Token;
			if (body is JArray)
			{
				foreach (JToken item in (JArray)body)
				{
					entities.Add(item.ToObject<T>());
				}
			}
			else if (body is JObject)
			{
				entities.Add(body.ToObject<T>());
			}
		}

		public T GetResponseEntity(int index)
		{
			return index >= 0 && index < entities.Count ? entities[index] : new T();
		}
	}

	/// <summary>
	/// A connection search: the connections found and the ids of the restricted ones.
	/// </summary>
	public class SocialConnectionSearchEntity
	{
		public List<SocialConnection> connection;
		public List<string> restricted;
	}

	/// <summary>
	/// A request search: the requests found.
	/// </summary>
	public class SocialRequestListEntity
	{
		public List<SocialRequestObject> request_list;
	}

	/// <summary>
	/// An invite just started: its request id, or the error code of a refusal.
	/// </summary>
	public class SocialInviteStartEntity
	{
		public string request_id;
		public string error_code;
	}

	public partial class SocialService
	{
		/// <summary>
		/// The social connections API (friends, invites, geolocation) of the session opened last.
		/// </summary>
		public static SocialConnectionApi Connection
		{
			get { return new SocialConnectionApi(); }
		}

		/// <summary>
		/// The social requests API (received, processed and sent requests) of the session opened
		/// last.
		/// </summary>
		public static SocialRequestApi Request
		{
			get { return new SocialRequestApi(); }
		}

		/// <summary>
		/// The social connections API acting as the given session's player.
		/// </summary>
		public static SocialConnectionApi ConnectionOf(Session session)
		{
			return new SocialConnectionApi { session = session };
		}

		/// <summary>
		/// The social requests API acting as the given session's player.
		/// </summary>
		public static SocialRequestApi RequestOf(Session session)
		{
			return new SocialRequestApi { session = session };
		}

		/// <summary>
		/// Sends a request under the social service's url with the given session (else the session
		/// opened last) and reads its reply, whatever its status.
		/// </summary>
		internal static async Task<SocialApiResponse<T>> CallAsync<T>(Session session, HttpMethod method, string path, object body, Dictionary<string, string> query, CancellationToken ct) where T : new()
		{
			session = session ?? IxtarexOnline.CurrentSession.Session;
			if (session == null)
			{
				throw new InvalidOperationException("The social API needs an open session.");
			}
			SocialService service = session.GetService<SocialService>();
			FedRequestMessage request = new FedRequestMessage(method, service, path);
			if (query != null)
			{
				foreach (KeyValuePair<string, string> pair in query)
				{
					if (pair.Value != null)
					{
						request.AddQueryParameterString(pair.Key, pair.Value);
					}
				}
			}
			if (body != null)
			{
				request.content = body;
			}
			return new SocialApiResponse<T>(await service.SendAsync(request, ct));
		}
	}

	/// <summary>
	/// The social connections API: connections are searched, invited, confirmed or rejected and
	/// deleted; the player's position is set for the nearby search.
	/// </summary>
	public class SocialConnectionApi
	{
		internal Session session;

		public Task<SocialApiResponse<SocialConnectionSearchEntity>> SearchConnection(CancellationToken ct, string connection_type = null, TimeSpan? time_since_last_login = null, uint? limit = null, bool? online = null)
		{
			return SocialService.CallAsync<SocialConnectionSearchEntity>(session, HttpMethod.Get, "connections", null, new Dictionary<string, string>
			{
				{ "connection_type", connection_type },
				{ "time_since_last_login", time_since_last_login.HasValue ? ((long)time_since_last_login.Value.TotalSeconds).ToString() : null },
				{ "limit", limit.HasValue ? limit.Value.ToString() : null },
				{ "online", online.HasValue ? (online.Value ? "true" : "false") : null },
			}, ct);
		}

		public Task<SocialApiResponse<SocialInviteStartEntity>> InviteSendingStart(CancellationToken ct, SocialRequestObject request)
		{
			return SocialService.CallAsync<SocialInviteStartEntity>(session, HttpMethod.Post, "connections/invites", request, null, ct);
		}

		public Task<SocialApiResponse<SocialRequestObject>> CheckInviteSendingResult(CancellationToken ct, string request_id)
		{
			return SocialService.CallAsync<SocialRequestObject>(session, HttpMethod.Get, "connections/invites/" + Uri.EscapeDataString(request_id ?? ""), null, null, ct);
		}

		public Task<SocialApiResponse<SocialRequestObject>> DeleteConnection(CancellationToken ct, SocialRequestObject request)
		{
			return SocialService.CallAsync<SocialRequestObject>(session, HttpMethod.Post, "connections/delete", request, null, ct);
		}

		public Task<SocialApiResponse<SocialRequestObject>> ProcessRejectedRequest(CancellationToken ct, string request_id)
		{
			return SocialService.CallAsync<SocialRequestObject>(session, HttpMethod.Post, "requests/" + Uri.EscapeDataString(request_id ?? "") + "/unreject", null, null, ct);
		}

		/// <summary>
		/// Confirms or rejects a received request: the operation's name is the last path segment.
		/// </summary>
		public Task<SocialApiResponse<SocialRequestObject>> ConfirmOrRejectSocialRequest(CancellationToken ct, string operation, string request_id)
		{
			return SocialService.CallAsync<SocialRequestObject>(session, HttpMethod.Post, "requests/" + Uri.EscapeDataString(request_id ?? "") + "/" + Uri.EscapeDataString(operation ?? ""), null, null, ct);
		}

		public Task<SocialApiResponse<JObject>> UpdateGeolocation(CancellationToken ct, double longitude, double latitude)
		{
			return SocialService.CallAsync<JObject>(session, HttpMethod.Post, "geolocation", new { longitude = longitude, latitude = latitude }, null, ct);
		}
	}

	/// <summary>
	/// The social requests API: the player's received, processed and sent requests, and the
	/// deletion of a sent one.
	/// </summary>
	public class SocialRequestApi
	{
		internal Session session;

		public Task<SocialApiResponse<SocialRequestListEntity>> SearchReceivedInvite(CancellationToken ct, string request_type = null, string status = null, uint limit = 10, uint offset = 0)
		{
			return Search("requests/received", ct, request_type, status, limit, offset);
		}

		public Task<SocialApiResponse<SocialRequestListEntity>> SearchProcessedInvite(CancellationToken ct, string request_type = null, string status = null, uint limit = 10, uint offset = 0)
		{
			return Search("requests/processed", ct, request_type, status, limit, offset);
		}

		public Task<SocialApiResponse<SocialRequestListEntity>> SearchSendingInvite(CancellationToken ct, string request_type = null, string status = null, uint limit = 10, uint offset = 0)
		{
			return Search("requests/sent", ct, request_type, status, limit, offset);
		}

		public Task<SocialApiResponse<SocialRequestObject>> DeleteRequestObject(CancellationToken ct, string request_id)
		{
			return SocialService.CallAsync<SocialRequestObject>(session, HttpMethod.Delete, "requests/" + Uri.EscapeDataString(request_id ?? ""), null, null, ct);
		}

		Task<SocialApiResponse<SocialRequestListEntity>> Search(string path, CancellationToken ct, string request_type, string status, uint limit, uint offset)
		{
			return SocialService.CallAsync<SocialRequestListEntity>(session, HttpMethod.Get, path, null, new Dictionary<string, string>
			{
				{ "request_type", request_type },
				{ "status", status },
				{ "limit", limit.ToString() },
				{ "offset", offset.ToString() },
			}, ct);
		}
	}
}
