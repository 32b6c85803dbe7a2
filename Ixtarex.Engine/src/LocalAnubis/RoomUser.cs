using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// A user of the local lobby: its room, its lobby connection and the transports it can be reached by.
    /// </summary>
    public class RoomUser
    {
        /// <summary>
        /// Fires once the user has been told its room is gone.
        /// </summary>
        public const string RoomDestroyedTrigger = "roomDestroyed";

        private readonly HashSet<string> triggered = new HashSet<string>();

        public RoomUser(string id)
        {
            Id = id;
            DisplayName = id;
        }

        public string Id { get; }
        public string DisplayName { get; set; }
        public Room Room { get; set; }
        /// <summary>
        /// The user's lobby connection; null when it has none.
        /// </summary>
        public BaseServer.ConnectionContext CurrentConnection { get; set; }
        public Dictionary<TransportType, BaseServer.ConnectionContext> CapableIncomingTransports { get; } = new Dictionary<TransportType, BaseServer.ConnectionContext>();

        /// <summary>
        /// Fires the named trigger: true the first time only.
        /// </summary>
        public bool Trigger(string trigger)
        {
            return triggered.Add(trigger);
        }

        public JObject ToJObject()
        {
            return new JObject { { "id", Id }, { "name", DisplayName }, { "roomId", Room != null ? Room.Id : null } };
        }

        public override string ToString()
        {
            return ToJObject().ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
