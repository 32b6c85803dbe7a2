using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// Single alerts of the platform, looked up in a session's alert stream.
    /// </summary>
    public static class PlatformApi {
        /// <summary>
        /// The alert with that id ("id") in the alert stream of the session opened last; null when the
        /// stream ends or fails first.
        /// </summary>
        public static async Task<Alert> GetAlert(string alertId) {
            var found = await FindAlert(IxtarexOnline.CurrentSession.Session, new AlertType[0], alert => (string)alert["id"] == alertId);
            return found == null ? null : new Alert(found);
        }

        /// <summary>
        /// The first alert of the given types in the session's alert stream that the test accepts;
        /// null when the stream ends or fails first.
        /// </summary>
        internal static async Task<JObject> FindAlert(Session session, IEnumerable<AlertType> types, Func<JObject, bool> accept) {
            try {
                using (var response = await MessagingApi.GetAlert(session, types, new Credential[0], CancellationToken.None))
                using (var reader = new StreamReader(await response.Content.ReadAsStreamAsync())) {
                    string line;
                    while ((line = await reader.ReadLineAsyncD(CancellationToken.None)) != null) {
                        if (line.Trim().Length == 0)
                            continue;
                        var alert = JsonConvert.DeserializeObject(line) as JObject;
                        if (alert != null && accept(alert))
                            return alert;
                    }
                }
            } catch (Exception e) {
                System.Diagnostics.Debug.WriteLine("PlatformApi error: " + e.Message, "DebugOut");
            }
            return null;
        }
    }
}
