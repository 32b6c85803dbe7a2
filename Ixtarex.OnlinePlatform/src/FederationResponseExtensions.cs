using System;
using System.Collections.Generic;

using System.Net.Http;
using System.Threading.Tasks;

using SCG = System.Collections.Generic;

using System.Runtime.CompilerServices;
using System.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Represents an exception thrown in response of an awaited task being canceled
	/// </summary>
	public class OnlineRequestCanceledException
		: OperationCanceledException, IOnlineRequestException
	{
		/// <summary>
		/// Gets the sequence of responses that lead to the reason for this exception.
		/// </summary>
		public List<HttpResponseMessage> Responses { get; private set; }
		/// <summary>
		/// Gets the failed request message that generated this exception.
		/// </summary>
		public FedRequestMessage FedRequest { get; private set; }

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
		public string Reason { get; private set; }
	}

	/// <summary>
	/// Provides extension methods for an HttpResponseMessage
	/// </summary>
	public static class FederationResponseExtensions
	{
		/// <summary>
		/// Extracts the text from an HTTP content entity as string
		/// </summary>
		/// <returns>The string that represents the content of the HTTP response</returns>
		/// <param name="content">The source content</param>
		public static async Task<string> AsString(this HttpContent content)
		{
			// Decodes with Federation.Encoding, whatever charset the Content-Type header names.
			var arr = await content.ReadAsByteArrayAsync();
			return Federation.Encoding.GetString(arr, 0, arr.Length);
		}
	}
}
