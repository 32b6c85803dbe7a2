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

        /// <summary>
        /// Asks the launcher service to start a shared game server for a room: the room, its users'
        /// addresses and the settings of its game config.
        /// </summary>
        public class LaunchSharedServerData
        {
            public string OnlineId { get; set; }
            public string RoomName { get; set; }
            public int MaxUsers { get; set; }
            public int CurrentUsers { get; set; }
            public string GameModeId { get; set; }
            public bool IsPrivate { get; set; }
            public string[] ParticipantInfo { get; set; }
            public JObject ServerSettings { get; set; }

            public JObject ToJObject()
            {
                return new JObject
                {
                    { "type", "request" },
                    { "body", new JObject
                        {
                            { "procedure", "LAUNCH_SHARED_SERVER" },
                            { "onlineId", OnlineId },
                            { "roomName", RoomName },
                            { "maxUsers", MaxUsers },
                            { "currentUsers", CurrentUsers },
                            { "gameModeId", GameModeId },
                            { "isPrivate", IsPrivate },
                            { "participantInfo", new JArray(ParticipantInfo ?? new string[0]) },
                            { "serverSettings", ServerSettings ?? new JObject() },
                        }
                    },
                };
            }
        }

        /// <summary>
        /// The status a server's reply reports for a request that did not succeed (its error code,
        /// else its result); null when its body's result is "success".
        /// </summary>
        public static string GetLocalStatus(JObject reply)
        {
            var body = reply == null ? null : reply["body"] as JObject;
            var result = body == null ? null : (string)body["result"];
            if (result == "success")
            {
                return null;
            }
            var error = body == null ? null : body["error"] as JObject;
            return (error != null ? (string)error["code"] : null) ?? result ?? "noResult";
        }
    }
}
