using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Thrown by RequestHandler when every attempt asked for a retry.
	/// </summary>
	public class RequestRetryLimitExceededException
		: Exception, IOnlineRequestException
	{
		public RequestRetryLimitExceededException()
			: base("The request was retried as often as allowed and still failed.")
		{
		}

		public List<HttpResponseMessage> Responses { get; set; }
		public FedRequestMessage FedRequest { get; set; }

		/// <summary>
		/// The last response, or null when no attempt received one.
		/// </summary>
		public HttpResponseMessage Response
		{
			get
			{
				return this.Responses == null || this.Responses.Count == 0 ? null : this.Responses[this.Responses.Count - 1];
			}
		}

		public string Reason
		{
			get
			{
				return this.Response == null ? null : this.Response.ReasonPhrase;
			}
		}
	}
}
