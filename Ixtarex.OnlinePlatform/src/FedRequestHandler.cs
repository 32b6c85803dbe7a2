using Newtonsoft.Json.Linq;
using Ixtarex.Logs;
using System;
using System.Dynamic;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace Ixtarex.OnlinePlatform
{
	internal class FedRequestHandler
		: System.Net.Http.DelegatingHandler
	{
		private Federation fed;

		public FedRequestHandler(Federation fed)
		{
			this.fed = fed;
		}

		protected async override System.Threading.Tasks.Task<HttpResponseMessage> SendAsync(
			HttpRequestMessage request, CancellationToken ct)
		{
			FedRequestMessage fedrequest = request as FedRequestMessage;
			// The linked token cancels when either the whole action or the caller cancels. It is
			// disposed when the send ends, so its registration on the whole action's token goes too.
			using CancellationTokenSource cts = fedrequest != null ? CancellationTokenSource.CreateLinkedTokenSource(fedrequest.CancellationToken, ct) : null;
			Stopwatch stopwatch = null;

			// Only FedRequestMessage gets the linked token, the lazily built URI and the request
			// log line. Other requests pass straight through.
			if (fedrequest != null)
			{
				stopwatch = fedrequest.Stopwatch;

				// The URI is built on the first send and then reused on every retry.
				if (fedrequest.RequestUri == null)
				{
					fedrequest.RequestUri = new Uri(await fedrequest.GetRequestString());
				}

				// An open session's token for the request's scopes, asked for on each attempt, so a
				// retry after the token was dropped (TokenInspector) carries a new one.
				if (fedrequest.Session != null && fedrequest.Session.IsOpen && request.Headers.Authorization == null)
				{
					var token = await fedrequest.Session.GetAccessTokenAsync(fedrequest.Scopes, cts.Token);
					request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
				}

				ct = cts.Token;
			}

			// ContentLength is nullable, so the size is null when the header is absent.
			var size = request.Content == null ? 0 : request.Content.Headers.ContentLength;
			// The stopwatch belongs to the request, so DURATION prints the offset since the action
			// started and the time since this send began.
			var stopwatchStartTime = stopwatch == null ? TimeSpan.Zero : stopwatch.Elapsed;

			if (fedrequest != null)
			{
				await IxtarexOnline.CurrentSession.Logs.InfoAsync(null,
					"REQUEST id=" + fedrequest.Id +
					" Wrapper=" + fedrequest.WrapperName +
					" Action=" + fedrequest.ActionName +
					" METHOD " + fedrequest.Method +
					" URL " + fedrequest.RequestUri +
					" CONTENT_LENGTH " + size +
					" DURATION=" + stopwatchStartTime + "/" + (stopwatch == null ? "---" : Convert.ToString(stopwatch.Elapsed.Subtract(stopwatchStartTime))),
					ct
				);
			}

			var response = await base.SendAsync(request, ct);

			size = response.Content == null ? 0 : response.Content.Headers.ContentLength;

			await IxtarexOnline.CurrentSession.Logs.InfoAsync(null,
				"RESPONSE id=" + (fedrequest != null ? Convert.ToString(fedrequest.Id) : "---") +
				" Wrapper=" + (fedrequest != null ? Convert.ToString(fedrequest.WrapperName) : "---") +
				" Action=" + (fedrequest != null ? Convert.ToString(fedrequest.ActionName) : "---") +
				" CONTENT_LENGTH=" + size +
				" DURATION=" + stopwatchStartTime + "/" + (stopwatch == null ? "---" : Convert.ToString(stopwatch.Elapsed.Subtract(stopwatchStartTime))),
				ct
			);

			return response;
		}
	}
}
