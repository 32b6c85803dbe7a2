using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// The messages the lobby pushes to the users of a room, each written as one JSON object.
    /// </summary>
    public static class LobbyMessages
    {
        /// <summary>
        /// The users an automatch put together.
        /// </summary>
        public class AutomatchData
        {
            public List<JObject> RequestUsers { get; set; }
            public JArray ResponseUsers { get; set; }
            public bool Success { get; set; }

            public JObject ToJObject()
            {
                return new JObject
                {
                    { "automatch", new JObject
                        {
                            { "success", Success },
                            { "requestUsers", new JArray(RequestUsers ?? new List<JObject>()) },
                            { "responseUsers", ResponseUsers ?? new JArray() },
                        }
                    }
                };
            }
        }

        /// <summary>
        /// A control message: {"type":"request","body":{"controlData":data}}.
        /// </summary>
        public class ControlMessage
        {
            private readonly AutomatchData data;

            public ControlMessage(AutomatchData data)
            {
                this.data = data;
            }

            public JObject ToJObject()
            {
                return new JObject
                {
                    { "type", "request" },
                    { "body", new JObject { { "controlData", data.ToJObject() } } },
                };
            }
        }

        /// <summary>
        /// Tells a user of a client-hosted room to launch the game, as its host or as a client of the host.
        /// </summary>
        public class LaunchClientServerData
        {
            public bool Host { get; set; }
            public JObject ServerSettings { get; set; }

            public JObject ToJObject()
            {
                return new JObject
                {
                    { "type", "request" },
                    { "body", new JObject
                        {
                            { "procedure", "LAUNCH_CLIENT_SERVER" },
                            { "host", Host },
                            { "serverSettings", ServerSettings ?? new JObject() },
                        }
                    },
                };
            }
        }
    }
}
