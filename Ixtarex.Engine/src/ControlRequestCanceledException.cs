using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    /// <summary>The request failed because was cancelled.</summary>
    public class ControlRequestCanceledException
        : System.OperationCanceledException, IControlRequestException
    {
        /// <summary>Failed.</summary>
        public JObject Request { get; private set; }

        /// <summary>Failed.</summary>
        public JObject Response { get; private set; }

        /// <summary>Short error description.</summary>
        public string Reason { get; }

        /// <summary>
        /// Creates an instance of «ControlRequestCanceledException».
        /// </summary>
        /// <param name="message">Failure long description.</param>
        /// <param name="response">Response JSON</param>
        /// <param name="request">Request JSON</param>
        /// <param name="innerException"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        // For request cancellation
        public ControlRequestCanceledException(
            string message,
            JObject response = null,
            JObject request = null,
            System.Exception innerException = null)
            : base(message, innerException)
        {
            // The caller's JObjects are kept by reference, and both stay null when omitted.
            // Because the base is OperationCanceledException, handlers for ordinary cancellation
            // also catch this type.
            Response = response;
            Request = request;
        }
    }
}
