using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Exception that is thrown whenever a maintenance block response is received from the server.
	/// </summary>
	public class MaintenanceBlockException
		: Exception, IOnlineRequestException
	{
		public MaintenanceBlockException(string reason, FedRequestMessage fedRequest, HttpResponseMessage response)
			: base(reason)
		{
			this.Reason = reason;
			this.FedRequest = fedRequest;
			this.Responses = new List<HttpResponseMessage>() { response };
		}

		/// <summary>
		/// Gets the sequence of responses that lead to the reason for this exception.
		/// </summary>
		public List<HttpResponseMessage> Responses { get; protected set; }
		/// <summary>
		/// Gets the failed request message that generated this exception.
		/// </summary>
		public FedRequestMessage FedRequest { get; protected set; }

		/// <summary>
		/// The most recent response, taken as the last entry of Responses; throws if Responses is
		/// null or empty.
		/// </summary>
		public HttpResponseMessage Response
		{
			get
			{
				return this.Responses[this.Responses.Count - 1];
			}
		}

		/// <summary>
		/// Gets the reason for throwing this exception (provided by JSON response).
		/// </summary>
		public string Reason { get; protected set; }
	}
}
