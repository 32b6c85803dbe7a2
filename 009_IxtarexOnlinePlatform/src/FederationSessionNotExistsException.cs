using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Never retried: RequestHandler hands it straight to the caller.
	/// </summary>
	public class FederationSessionNotExistsException
		: Exception, IOnlineRequestException
	{
		public FederationSessionNotExistsException(string reason, FedRequestMessage fedRequest, HttpResponseMessage response)
			: base(reason)
		{
			this.Reason = reason;
			this.FedRequest = fedRequest;
			this.Responses = new List<HttpResponseMessage>() { response };
		}

		public List<HttpResponseMessage> Responses { get; protected set; }
		public FedRequestMessage FedRequest { get; protected set; }

		public HttpResponseMessage Response
		{
			get
			{
				return this.Responses[this.Responses.Count - 1];
			}
		}

		public string Reason { get; protected set; }
	}
}
