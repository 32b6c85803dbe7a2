using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The session's client of the lobby's REST API: a request to a path under the lobby service,
    /// its reply read as JSON.
    /// </summary>
    public class RestApiClient : Service
    {
        public RestApiClient()
            : base("lobby")
        {
        }

        /// <summary>
        /// Sends method to path with body (none when null) as JSON; a reply outside 200–299 throws
        /// a RequestException, else its body is given when it is a JSON object (null otherwise).
        /// </summary>
        public async Task<JObject> Request(string method, string path, JObject body, CancellationToken ct)
        {
            var request = new FedRequestMessage(new HttpMethod(method), this, path);
            request.content = body;
            return (await SocialSendAsync(request, ct)).ContentAsJObject;
        }
    }
}
