using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Builds the requests of services addressed by a connection string (the lobby).
	/// </summary>
	public static class FedUtils
	{
		/// <summary>
		/// A request to the connection string, or to host:port when a host is given; with
		/// generateToken, the open session's token for inScope goes with it.
		/// </summary>
		public static async Task<FedRequestMessage> CreateRequestMessageAsync(string connectionString, bool generateToken, string[] inScope,
			CancellationToken ct, string host = null, int? port = null)
		{
			var url = host == null ? connectionString : "http://" + host + (port.HasValue ? ":" + port.Value : string.Empty);
			var session = IxtarexOnline.CurrentSession.Session;
			var message = new FedRequestMessage(new Uri(url), session);
			if (generateToken && session != null && session.IsOpen)
			{
				var token = await session.GetAccessTokenAsync(inScope, ct);
				message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
			}
			return message;
		}

		/// <summary>
		/// A request to a local server at host:port with the token given (none when empty).
		/// </summary>
		public static Task<FedRequestMessage> CreateRequestMessageAsync(string connectionString, string token, string host, int port,
			string[] inScope, CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			var message = new FedRequestMessage(new Uri("http://" + host + ":" + port), (Session)null);
			if (!string.IsNullOrEmpty(token))
			{
				message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
			}
			return Task.FromResult(message);
		}
	}
}
