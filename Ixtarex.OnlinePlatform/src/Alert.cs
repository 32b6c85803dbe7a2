using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// Base of all stream alerts. Type binds to the JSON "type" member and can only be set inside
    /// this class.
    /// </summary>
    public class Alert {
        [JsonProperty("type")]
        public AlertType Type {
            get;
            private set;
        }

        /// <summary>
        /// The command the alert carries for the game (a URL, such as "capprefresh://..."), null
        /// when it carries none.
        /// </summary>
        [JsonProperty("url_command")]
        public string UrlCommand {
            get;
            private set;
        }

        /// <summary>
        /// The users the alert is addressed to, as the alert's "targets" name them.
        /// </summary>
        [JsonIgnore]
        public List<object> targets = new List<object>();

        /// <summary>
        /// The users the alert comes from, as the alert's "source" names them.
        /// </summary>
        [JsonIgnore]
        public List<object> source = new List<object>();

        /// <summary>
        /// The messages a message alert brings (its "data": the update's date, the last message's
        /// id and the updated messages); null for an alert that brings none.
        /// </summary>
        [JsonIgnore]
        public Messaging.MessageList data;

        /// <summary>
        /// Initializes a new instance of the <see cref="Alert"/> class.
        /// </summary>
        /// <param name="obj">Deserialized JSON alert payload containing a "type" member.</param>
        public Alert(JObject obj) {
            Type = AlertType.FromName((string)obj["type"]);
            UrlCommand = (string)obj["url_command"];
            if (obj["targets"] is JArray array)
                foreach (var target in array)
                    targets.Add((string)target);
            if (obj["source"] is JArray sources)
                foreach (var from in sources)
                    source.Add((string)from);
            if (AlertType.Message.Equals(Type) && obj["data"] is JObject messages)
                data = new Messaging.MessageList(null, messages);
        }
    }
}
