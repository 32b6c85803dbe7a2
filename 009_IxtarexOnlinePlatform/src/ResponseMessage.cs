using System.Net;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// A reply a FederationHandler waited for.
    /// </summary>
    public class ResponseMessage
    {
        public HttpStatusCode code;

        public Request.Status status;

        public FederationTransferMessage response;
    }
}
