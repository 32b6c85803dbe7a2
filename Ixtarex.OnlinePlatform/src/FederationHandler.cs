using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Sends a request through its session's federation and waits for the reply; disposing the
    /// handler cancels the request.
    /// </summary>
    public class FederationHandler : IDisposable
    {
        private readonly FedRequestMessage request;

        public FederationHandler(FedRequestMessage request)
        {
            this.request = request;
        }

        /// <summary>
        /// The reply's status code and its JSON body (null when it has none).
        /// </summary>
        public async Task<ResponseMessage> WaitForResponseAsync()
        {
            // A session-less request goes through the Federation created last.
            var federation = request.Session != null ? request.Session.Federation : IxtarexOnline.CurrentSession.Federation;
            HttpResponseMessage reply = await federation.SendRequestAsync(request, request.CancellationToken);
            string body = reply.Content != null ? await reply.Content.ReadAsStringAsync() : null;
            return new ResponseMessage
            {
                code = reply.StatusCode,
                response = string.IsNullOrWhiteSpace(body) ? null : JsonConvert.DeserializeObject<FederationTransferMessage>(body),
            };
        }

        public void Dispose()
        {
            request.Cancel();
        }
    }
}
