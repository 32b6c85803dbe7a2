using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	///<summary>The request not failed or canceled, but was not answered in the expected time.</summary>
	public class ControlRequestTimeoutException
		: System.TimeoutException, IControlRequestException
	{
		/// <summary>Failed.</summary>
		public JObject Request { get; private set; }

		/// <summary>Failed</summary>
		public JObject Response { get; private set; }

		/// <summary>Short error description.</summary>
		public string Reason { get; }

        /// <summary>
        /// Creates an instance of «ControlRequestTimeoutException».
        /// </summary>
        /// <param name="message">Failure long description.</param>
        /// <param name="response">Response JSON</param>
        /// <param name="request">Request JSON</param>
        /// <param name="innerException"></param>
        // For request timeout
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ControlRequestTimeoutException(
            string message,
            JObject response = null,
            JObject request = null,
            System.Exception innerException = null)
            : base(message, innerException)
        {
            // The base is TimeoutException, so existing TimeoutException handlers also catch it.
            // The caller's JObjects are kept by reference, and both stay null when omitted.
            Response = response;
            Request = request;
        }
    }
} 
