/*
 * A user's participation in an event: its id, when the user joined and when it ends, read from
 * snake_case JSON keys; Json.NET can fill the private setters because each property carries
 * JsonProperty.
 */
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// Represents the user's participation to an event.
    /// </summary>
    public class Participation {

        [JsonProperty(PropertyName = "end_date")]
        public DateTime EndDate {
            get;
            private set;
        }

        [JsonProperty(PropertyName = "event_id")]
        public string EventId {
            get;
            private set;
        }

        [JsonProperty(PropertyName = "participate_date")]
        public DateTime ParticipateDate {
            get;
            private set;
        }
    }
}
