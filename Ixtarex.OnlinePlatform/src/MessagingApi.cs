using System.Net.Http;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Ixtarex.Util;
using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// Static entry point for messaging calls, including the alert stream request AlertListener
    /// makes.
    /// </summary>
    public static class MessagingApi {
        /// <summary>
        /// GET {alert}/alerts: the alerts of the given types (all when none) for the given targets
        /// (the session's user when none), as newline-delimited JSON that stays open while alerts
        /// come. Only the headers are awaited; the body is read as it arrives.
        /// </summary>
        public static async System.Threading.Tasks.Task<HttpResponseMessage> GetAlert(Session session, System.Collections.Generic.IEnumerable<AlertType> types,
            System.Collections.Generic.IEnumerable<Credential> targets, System.Threading.CancellationToken ct) {
            var request = new FedRequestMessage(OnlineService.Alert, "alerts", session);
            foreach (var type in types) {
                request.AddQueryParameterString("type", type.ToString());
            }
            foreach (var target in targets) {
                request.AddQueryParameterString("target", target.FormattedCredential);
            }
            var response = await session.Federation.SendStreamingAsync(request, ct);
            response.EnsureSuccessStatusCode();
            return response;
        }
    }
}
