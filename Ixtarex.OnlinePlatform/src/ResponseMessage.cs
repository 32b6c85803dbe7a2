using System.Net;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// A reply a FederationHandler waited for.
    /// </summary>
    public class ResponseMessage
    {
        public HttpStatusCode code;

        /// <summary>
        /// A success when the code is a 2xx one.
        /// </summary>
        public Request.Status status
        {
            get { return (int)code >= 200 && (int)code <= 299 ? Request.Status.SUCCESS : Request.Status.FAILURE; }
        }

        public FederationTransferMessage response;
    }
}
