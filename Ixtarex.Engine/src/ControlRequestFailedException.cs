using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The request failed.
    /// 
    /// Depending on your context your issue could be concurrency or could be that the controled process could not satisfy your request.
    /// For concurrency issues you could retry calling Method b until b do not throw ControlRequestFailedException or be canceled.
    /// Typical errors are: connection with worker is lost or the action requested to the worker failed, like trying to load a level in London in Tokyo
    /// because the information was not replicated yet.
    /// </summary>
    public class ControlRequestFailedException
        : System.Exception, IControlRequestException
    {
        /// <summary>Failed</summary>
        public JObject Request { get; private set; }
        /// <summary>Failed</summary>
        public JObject Response { get; private set; }
        /// <summary>Failed</summary>
        public string Reason { get; private set; }

        /// <summary>
        /// Creates an instance of «ControlRequestFailedException».
        /// </summary>
        /// <param name="message">Failure long description.</param>
        /// <param name="response">Response JSON</param>
        /// <param name="request">Request JSON</param>
        /// <param name="innerException"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        // For request failure
        public ControlRequestFailedException(
            string message,
            JObject response=null,
            JObject request=null,
            System.Exception innerException = null)
                : base(message, innerException)
        {
            // The caller's JObjects are kept by reference, and Request and Response are null when
            // omitted. This type derives directly from Exception, so handlers written for
            // OperationCanceledException or TimeoutException will not catch it. Catch it or
            // IControlRequestException explicitly.
            Response = response;
            Request = request;
        }
    }
}
