/*
 * Builds unsent FedRequestMessage objects for the leaderboard service. Each builder goes through
 * Request, which sets the method and forms the relative path "leaderboards/{escaped name}" plus an
 * optional sub-path, carrying the leaderboard's session and the scope. List builders then pass the
 * request through Paged, which adds offset and limit query parameters.
 */
using System;
using System.Net.Http;

namespace Ixtarex.OnlinePlatform.Operations
{
	/// <summary>
	/// The leaderboard service's requests, under {leaderboard}/leaderboards/{name}, each asking
	/// for a token of the "leaderboard" scope. "me" names the session's own entry.
	/// </summary>
	public static class Leaderboard
	{
		/// <summary>
		/// Scope passed with each request built here.
		/// </summary>
		private const string Scope = "leaderboard";

		private static FedRequestMessage Request(Ixtarex.OnlinePlatform.Leaderboard leaderboard, System.Net.Http.HttpMethod method, string path)
		{
			// Only the leaderboard name is escaped here ("a b" becomes "a%20b"). The sub-path is
			// appended as given, so callers escape their own segments. A null path targets the
			// board itself.
			var request = new FedRequestMessage(OnlineService.Leaderboard,
				"leaderboards/" + Uri.EscapeDataString(leaderboard.Name) + (path == null ? string.Empty : "/" + path), leaderboard.Session, Scope);
			request.Method = method;
			return request;
		}

		/// <summary>
		/// Paging parameters; -1 leaves one out.
		/// </summary>
		private static FedRequestMessage Paged(FedRequestMessage request, int offset, int limit)
		{
			// Any negative value leaves the parameter out, while 0 is still sent. For example,
			// offset -1 and limit 10 send only "limit=10".
			if (offset >= 0)
			{
				request.AddQueryParameterString("offset", offset.ToString());
			}
			if (limit >= 0)
			{
				request.AddQueryParameterString("limit", limit.ToString());
			}
			return request;
		}

		public static FedRequestMessage BuildDeleteRequest(Ixtarex.OnlinePlatform.Leaderboard leaderboard)
		{
			return Request(leaderboard, HttpMethod.Delete, null);
		}

		public static FedRequestMessage BuildGetEntryRequest(Ixtarex.OnlinePlatform.Leaderboard leaderboard)
		{
			return Request(leaderboard, HttpMethod.Get, "entries/me");
		}

		public static FedRequestMessage BuildSubmitScoreRequest(Ixtarex.OnlinePlatform.Leaderboard leaderboard, int score,
			Ixtarex.OnlinePlatform.Leaderboard.ReplaceWhen replaceWhen, string displayName, DateTime? expirationDate, int? expirationDuration,
			CustomProperties customArgs)
		{
			// A DateTime expiration is sent in UTC round-trip form ("o"). Without one, null keeps
			// the field out of the body. The entry is always "me".
			return BuildSubmitScoreRequest(leaderboard, score, replaceWhen, "me", displayName,
				expirationDate.HasValue ? expirationDate.Value.ToUniversalTime().ToString("o") : null, expirationDuration, customArgs);
		}

		/// <summary>
		/// POST …/entries/{entry}: the score and how it replaces the one there, with the optional
		/// display name, expiration and custom fields.
		/// </summary>
		public static FedRequestMessage BuildSubmitScoreRequest(Ixtarex.OnlinePlatform.Leaderboard leaderboard, int score,
			Ixtarex.OnlinePlatform.Leaderboard.ReplaceWhen replaceWhen, string entryName, string displayName, string expirationDate,
			int? expirationDuration, CustomProperties customArgs)
		{
			// Escaping keeps the entry name one segment: "a/b" becomes "a%2Fb".
			var request = Request(leaderboard, HttpMethod.Post, "entries/" + Uri.EscapeDataString(entryName));
			request.AddField("score", score);
			request.AddField("replace_when", replaceWhen.ToString().ToLowerInvariant());
			// The sort order comes from the leaderboard's own Sort, sent as its lowercased enum
			// name alongside each score.
			request.AddField("sort", leaderboard.Sort.ToString().ToLowerInvariant());
			// Optional values are added only when present, so absent ones never appear in the
			// body.
			if (displayName != null)
			{
				request.AddField("display_name", displayName);
			}
			if (expirationDate != null)
			{
				request.AddField("expiration_date", expirationDate);
			}
			if (expirationDuration.HasValue)
			{
				request.AddField("expiration_duration", expirationDuration.Value);
			}
			// Custom fields go into the same parameters after the fixed fields.
			request.Parameters.AddCustomFields(customArgs);
			return request;
		}

		public static FedRequestMessage CreateEntryRequest(Ixtarex.OnlinePlatform.Leaderboard leaderboard, int groupSize, int expiration)
		{
			// A POST with no sub-path goes to the board's own URL, carrying its group size,
			// expiration and sort.
			var request = Request(leaderboard, HttpMethod.Post, null);
			request.AddField("group_size", groupSize);
			request.AddField("expiration", expiration);
			request.AddField("sort", leaderboard.Sort.ToString().ToLowerInvariant());
			return request;
		}

		public static FedRequestMessage DeleteEntryRequest(Ixtarex.OnlinePlatform.Leaderboard leaderboard, string credential)
		{
			return Request(leaderboard, HttpMethod.Delete, "entries/" + Uri.EscapeDataString(credential));
		}

		public static FedRequestMessage GetEntryListRequest(Ixtarex.OnlinePlatform.Leaderboard leaderboard, int offset, int limit)
		{
			return Paged(Request(leaderboard, HttpMethod.Get, "entries"), offset, limit);
		}

		public static FedRequestMessage SocialListRequest(Ixtarex.OnlinePlatform.Leaderboard leaderboard)
		{
			return Request(leaderboard, HttpMethod.Get, "entries/social");
		}

		public static FedRequestMessage GetEntriesContextRequest(Ixtarex.OnlinePlatform.Leaderboard leaderboard, int offset, int limit, int distance)
		{
			var request = Paged(Request(leaderboard, HttpMethod.Get, "entries/context"), offset, limit);
			// Distance is sent whatever its value, unlike the paging parameters.
			request.AddQueryParameterString("distance", distance.ToString());
			return request;
		}

		public static FedRequestMessage GetEntriesNearRankRequest(Ixtarex.OnlinePlatform.Leaderboard leaderboard, int offset, int limit, int distance)
		{
			var request = Paged(Request(leaderboard, HttpMethod.Get, "entries/rank"), offset, limit);
			request.AddQueryParameterString("distance", distance.ToString());
			return request;
		}

		public static FedRequestMessage GetEntriesForIdRequest(Ixtarex.OnlinePlatform.Leaderboard leaderboard, string credential, int? limit)
		{
			// No offset is sent, and a null limit becomes -1, which Paged also leaves out.
			return GetEntriesForIdRequest(leaderboard, credential, -1, limit ?? -1);
		}

		public static FedRequestMessage GetEntriesForIdRequest(Ixtarex.OnlinePlatform.Leaderboard leaderboard, string credential, int offset, int limit)
		{
			return Paged(Request(leaderboard, HttpMethod.Get, "entries/for/" + Uri.EscapeDataString(credential)), offset, limit);
		}

		public static FedRequestMessage GetEntriesAroundIdRequest(Ixtarex.OnlinePlatform.Leaderboard leaderboard, int offset, int limit, string forEntryId)
		{
			// A null or empty id falls back to "me", the session's own entry.
			return Paged(Request(leaderboard, HttpMethod.Get, "entries/around/" + Uri.EscapeDataString(string.IsNullOrEmpty(forEntryId) ? "me" : forEntryId)), offset, limit);
		}
	}
}
