using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Opaque per-request state: each inspector creates one and gets that same object back on every
	/// attempt of the request.
	/// </summary>
	public class ResponseInspectorState { }

	/// <summary>
	/// Defines a class that represents the object responsible of sending any kind of HTTP request
	/// through a given server
	/// </summary>
	public class RequestHandler
		: System.IDisposable
	{
		private HttpClient httpclient;
		private int maxRetries;
		private int exponentialBackoffDelayMilliseconds;
		private int exponentialBackoffMaxDelayMilliseconds;

		/// <summary>
		/// Constructs a new instance of an RequestHandler object using the configuration specified by the provided parameters
		/// </summary>
		/// <param name="httpclient">The HttpClient object that will be used to send the messages</param>
		/// <param name="inspectors">The IResponseInspector objects that will analyze the response and determine if we should re-try or not</param>
		/// <param name="maxRetries">The maximum count of re-tries that the machine will perform before it throws an exception</param>
		/// <param name="exponentialBackoffDelayMilliseconds">The initial value of the delay after a failed retry</param>
		/// <param name="exponentialBackoffMaxDelayMilliseconds">The maximum value of the delay after a failed retry</param>
		public RequestHandler(HttpClient httpclient, IEnumerable<IResponseInspector> inspectors,
			int maxRetries = 5, int exponentialBackoffDelayMilliseconds = 50, int exponentialBackoffMaxDelayMilliseconds = 2000)
		{
			this.httpclient = httpclient;
			this.Inspectors = inspectors ?? new List<IResponseInspector>();
			this.maxRetries = maxRetries;
			this.exponentialBackoffDelayMilliseconds = exponentialBackoffDelayMilliseconds;
			this.exponentialBackoffMaxDelayMilliseconds = exponentialBackoffMaxDelayMilliseconds;
		}

		/// <summary>
		/// Get the IResponseInspectors handled by this instance
		/// </summary>
		/// <returns>The IResponseInspectors handled by this instance</returns>
		public IEnumerable<IResponseInspector> Inspectors { get; private set; }

		/// <summary>
		/// Releases the native resources used by the RequestHandler object
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// Sends an asyncrhonous HTTP request message
		/// </summary>
		/// <param name="request">The message to be sent</param>
		/// <param name="ct">CancellationToken used to canceled this asynchronous request</param>
		/// <returns>The result of this asynchronous operation - throws an exception if this operation is canceled</returns>
		public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct, HttpCompletionOption option = HttpCompletionOption.ResponseContentRead)
		{
			await IxtarexOnline.CurrentSession.Logs.InfoAsync(string.Format("SendAsync Federation.ProductVersion:<{0}>", Federation.ProductVersion), ct);

			// States are created once per SendAsync call, so an inspector can follow its request
			// across all retries.
			Dictionary<IResponseInspector, ResponseInspectorState> previousStates = new Dictionary<IResponseInspector, ResponseInspectorState>();

			foreach (IResponseInspector i in this.Inspectors)
			{
				previousStates[i] = i.GetInitialState();
			}

			// HttpClient refuses a request without a URI before any handler runs, so a
			// FedRequestMessage gets its full URI here.
			FedRequestMessage fedRequest = request as FedRequestMessage;
			if (fedRequest != null && fedRequest.RequestUri == null)
			{
				fedRequest.RequestUri = new Uri(await fedRequest.GetRequestString());
			}

			HttpResponseMessage response = null;
			Exception previousException = null; // null when there is no previous exception
			bool needsRetry = false;

			// maxRetries counts total attempts, so the default 5 sends at most five times. With
			// zero or less nothing is sent and the retry-limit exception holds a null response.
			for (int retriesCount = 0; retriesCount < maxRetries; retriesCount++)
			{
				try
				{
					// HttpClient sends a message once; a retry resends the same one.
					if (retriesCount > 0 && request is FedRequestMessage)
					{
						((FedRequestMessage)request).AllowResend();
					}
					HttpResponseMessage newResponse = await httpclient.SendAsync(request, option, ct);

					if (response != null)
					{
						response.Dispose();
					}

					response = newResponse;

					needsRetry = false;

					// Every inspector is asked, even after one has already voted to retry, so each
					// state sees every attempt.
					foreach (IResponseInspector i in this.Inspectors)
					{
						needsRetry |= i.Inspect(previousStates[i], request, response, null) == InspectionResult.Retry;
					}

					if (needsRetry == false)
					{
						return response;
					}
					else
					{
						previousException = null;
					}
				}
				catch (Exception ex)
				{
					HttpRequestException httpException = ex as HttpRequestException;

					// HttpRequestException always reaches the inspectors. The types below skip
					// them and propagate at once, even when wrapped one level deep as
					// InnerException.
					if (httpException == null)
					{
						if (
							ex is ArgumentNullException ||
							ex is UpgradeRequiredException ||
							ex is MaintenanceBlockException ||
							ex is OperationCanceledException ||
							ex is FederationSessionNotExistsException ||
							ex is ProcessingTimeoutException ||
							ex.InnerException is ArgumentNullException ||
							ex.InnerException is UpgradeRequiredException ||
							ex.InnerException is MaintenanceBlockException ||
							ex.InnerException is OperationCanceledException ||
							ex.InnerException is FederationSessionNotExistsException ||
							ex.InnerException is ProcessingTimeoutException
						)
						{
							throw ex;
						}
					}

					needsRetry = false;

					foreach (IResponseInspector i in this.Inspectors)
					{
						needsRetry |= i.Inspect(previousStates[i], request, null, ex) == InspectionResult.Retry;
					}

					if (needsRetry == false)
					{
						throw ex;
					}
					else
					{
						previousException = ex;
					}
				}

				// No wait follows the last attempt.
				if (retriesCount < maxRetries - 1)
				{
					// Capping the exponent at 30 keeps 1 << tryCount positive; a shift of 31 would
					// set the sign bit.
					var tryCount = Math.Min(retriesCount, 30);
					var transformedDelay = (1 << tryCount);

					var maxDelay = this.exponentialBackoffDelayMilliseconds * transformedDelay;
					// Jitter keeps each wait in the upper half of its window. With the defaults,
					// attempt 0 waits 25–50 ms, attempt 2 waits 100–200 ms and attempt 5 waits
					// 800–1600 ms. From attempt 6 the 2000 ms cap applies.
					var delay = maxDelay / 2 + IxtarexOnline.CurrentSession.Machine.DistributedRandom(0, maxDelay / 2);

					delay = Math.Min(this.exponentialBackoffMaxDelayMilliseconds, delay);

					await IxtarexOnline.CurrentSession.Logs.InfoAsync("Trying after " + delay + " milliseconds", ct);

					await Task.Delay(delay, ct);
				}
			}

			// Only the last response is kept; it is null if no attempt received one.
			var exception = new RequestRetryLimitExceededException()
			{
				Responses = new List<HttpResponseMessage>()
				{
					response
				},
				FedRequest = request as FedRequestMessage
			};

			// If the token is canceled by now, the caller gets OperationCanceledException instead
			// of the retry-limit exception.
			if (ct.IsCancellationRequested == true)
			{
				throw new OperationCanceledException();
			}

			throw exception;
		}
	}
}
