// The analytics SDK's collect service that the DeltaDNA stand-in (stubs/deltadna) sends each recorded
// event to. Part of the services stand-in (see ServicesServer.cs); it keeps what it is sent.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace StandIn.Services
{
    public partial class ServicesServer
    {
        /// <summary>
        /// The analytics events collected (eventName, userID, eventTimestamp, eventParams), in order.
        /// </summary>
        public List<JObject> Collected { get; } = new List<JObject>();

        private void AddTrackingRoutes()
        {
            On("POST", "/ddna/collect", call =>
            {
                var received = call.Json as JObject;
                if (received == null || received["eventName"] == null)
                    return Reply.Error(400, "no event");
                Collected.Add(received);
                return Reply.Json(new JObject { { "received", Collected.Count } });
            });
        }
    }
}
