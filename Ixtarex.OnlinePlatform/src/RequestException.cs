using System;
using System.Net;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A service answered with a status outside 200–299; carries that status, its reason phrase
	/// and the message of the reply's body.
	/// </summary>
	public class RequestException : Exception
	{
		public RequestException(HttpStatusCode statusCode, string statusText, string message)
			: base(string.Format("{0} {1}: {2}", (int)statusCode, statusText, message))
		{
			this.StatusCode = statusCode;
			this.StatusText = statusText;
			this.ResponseMessage = message;
		}

		public HttpStatusCode StatusCode { get; private set; }

		public string StatusText { get; private set; }

		public string ResponseMessage { get; private set; }
	}
}
