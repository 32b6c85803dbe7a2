/*
 * Keeps a room's description as one JSON object, merged from each update, and derives typed
 * properties from it. The JObject constructor starts from an empty object and empty member and
 * reservation lists, then hands the data to Update. Update merges it and reads back id, name,
 * server type, counts, controller port, slots and members. The string and JToken constructors
 * parse or cast their input and forward to it. The attribute getters walk the same JSON's
 * top-level properties by position, and ClientConnectionData holds the fields that identify one
 * client's connection to a room.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Ixtarex.Collections;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public class Room
    {
        /// <summary>
        /// Update merges into this, so a key absent from a later update keeps its earlier value.
        /// </summary>
        private JObject json = new JObject();
        private DateTime lastActivityTime;

        /// <summary>
        /// Browsable(false) hides the property from property grids; the Browsable(true) members are
        /// shown.
        /// </summary>
        [Browsable(false)]
        public bool IsValid { get; }
        [Browsable(false)]
        public DateTime LastActivityTime { set { this.lastActivityTime = value; } }
        [Browsable(true)]
        public string LobbyHost { get; protected set; }
        [Browsable(true)]
        public int LobbyTcpPort { get; protected set; }
        [Browsable(true)]
        public int LobbyHttpPort { get; protected set; }
        [Browsable(true)]
        public int LobbyPort { get; protected set; }
        /// <summary>
        /// Read from controller_host only once, after the first merge in the JObject constructor;
        /// later calls to Update do not refresh it.
        /// </summary>
        [Browsable(true)]
        public string ControllerHost { get; }
        [Browsable(true)]
        public string ControllerPublicHost { get; protected set; }
        [Browsable(true)]
        public string ControllerPrivateHost { get; protected set; }
        [Browsable(true)]
        public int ControllerTcpPort { get; protected set; }
        [Browsable(true)]
        public int ControllerHttpPort { get; protected set; }
        [Browsable(true)]
        public int ControllerHttpsPort { get; protected set; }
        [Browsable(true)]
        public int ControllerPort { get; protected set; }
        [Browsable(true)]
        public string Id { get; protected set; }
        [Browsable(true)]
        public string Name { get; protected set; }
        [Browsable(true)]
        public List<RoomUser> Members { get; }
        [Browsable(true)]
        public List<string> Reservations { get; }
        [Browsable(true)]
        public RoomUser Owner { get; protected set; }
        [Browsable(true)]
        public bool GameStarted { get; protected set; }
        [Browsable(true)]
        public bool Full { get; protected set; }
        [Browsable(true)]
        public bool Empty { get; protected set; }
        [Browsable(true)]
        public int Capacity { get; protected set; }
        [Browsable(false)]
        public string LaunchDate { get; protected set; }
        [Browsable(false)]
        public string Created { get; protected set; }
        [Browsable(true)]
        public string ServerType { get; protected set; }
        [Browsable(false)]
        public int? Pid { get; protected set; }
        [Browsable(true)]
        public int AvailableSlots { get; protected set; }
        [Browsable(true)]
        public int MemberCount { get; protected set; }
        [Browsable(true)]
        public string PreferredRegion { get; protected set; }
        [Browsable(true)]
        public string ClientId { get; protected set; }
        [Browsable(true)]
        public int MatchmakeScore { get; protected set; }

        public int Timeout { get; protected set; }

        public int LaunchTimeout { get; protected set; }

        public bool HasLaunchTimeout { get; }

        public bool IsLocal { get; }

        /// <summary>
        /// Write-only: the value is wrapped in a JValue and replaces any attribute under the key.
        /// The typed properties are not recomputed until the next Update reads them from the JSON.
        /// </summary>
        public object this[string key]
        { 
            [DebuggerStepThrough]
            set
            {
                this.json[key] = new JValue(value);
            }
        }

        /// <summary>
        /// JObject.Parse throws when the text is not a JSON object.
        /// </summary>
        [DebuggerStepThrough]
        public Room(String roomObj) : this(JObject.Parse(roomObj)) {
        }

        [DebuggerStepThrough]
        public Room(JObject roomObj) {
            this.json = new JObject();
            this.Members = new List<RoomUser>();
            this.Reservations = new List<string>();
            // A null object is merged as an empty one, so the room gets zero counts, a null Id and
            // IsValid false.
            Update(roomObj ?? new JObject());
            this.ControllerHost = (string)this.json["controller_host"];
            // Set here only, so it reflects the first data given and no later Update changes it.
            this.IsValid = !string.IsNullOrEmpty(this.Id);
        }

        /// <summary>
        /// A token that is not an object casts to null, which gives an empty, invalid room.
        /// </summary>
        [DebuggerStepThrough]
        public Room(JToken roomObj) : this(roomObj as JObject) {
        }

        [DebuggerStepThrough]
        public Room() {
        }

        [DebuggerStepThrough]
        public Room(String controllerHost = "", int controllerPort = -1, String id = "", String name = "") {
        }

        [DebuggerStepThrough]
        public Room(String id, String serverType, int capacity, RoomUser owner, String lobbyHost, int lobbyTcpPort, int lobbyHttpPort) {
        }

        [DebuggerStepThrough]
        protected void DefaultInit() {
        }

        [DebuggerStepThrough]
        protected void UpdateSlotCount() {
        }

        [DebuggerStepThrough]
        public void AddMember(RoomUser user) {
        }

        [DebuggerStepThrough]
        public void UpdateMember(RoomUser user) {
        }

        [DebuggerStepThrough]
        public void Leave(RoomUser user) {
        }

        [DebuggerStepThrough]
        private void RemoveMember(RoomUser user) {
        }

        [DebuggerStepThrough]
        public void Leave(Credential credential) {
        }

        [DebuggerStepThrough]
        private void RemoveMember(Credential credential) {
        }

        [DebuggerStepThrough]
        public void AddReservations(List<string> reservationCodes) {
        }

        [DebuggerStepThrough]
        public void AddReservations(String reservation, int count) {
        }

        [DebuggerStepThrough]
        public void RemoveReservations(List<string> reservationCodes) {
        }

        [DebuggerStepThrough]
        public void RemoveReservations(String reservation, int count) {
        }

        [DebuggerStepThrough]
        public void Tag(String tag) {
        }

        [DebuggerStepThrough]
        public void Update(Dictionary<String, Object> roomInfo) {
        }

        [DebuggerStepThrough]
        public void Update(JObject roomInfo) {
            // Later values replace earlier ones key by key; the counts are read again each time.
            this.json.Merge(roomInfo, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            // The id comes from id when that key is present, else from roomId.
            this.Id = (string)(this.json["id"] ?? this.json["roomId"]);
            this.Name = (string)this.json["name"];
            this.ServerType = (string)this.json["server_type"];
            // A missing or null count reads as 0 through the nullable value.
            this.Capacity = this.json.Value<int?>("capacity") ?? 0;
            this.MemberCount = this.json.Value<int?>("member_count") ?? 0;
            this.MatchmakeScore = this.json.Value<int?>("matchmake_score") ?? 0;
            this.ControllerPort = this.json.Value<int?>("controller_port") ?? 0;
            // Slots never go below zero: capacity 8 with 3 members gives 5, and capacity 4 with 6
            // members gives 0 rather than -2.
            this.AvailableSlots = Math.Max(0, this.Capacity - this.MemberCount);
            // A room with capacity 0 is never reported full, even though its AvailableSlots is 0.
            this.Full = this.Capacity > 0 && this.AvailableSlots == 0;
            // Empty follows member_count alone, not the Members list.
            this.Empty = this.MemberCount == 0;
            // The lobby lists the room's users in the order they joined, its maker first: that one owns it.
            if (roomInfo["users"] is JArray users)
            {
                // The check is on roomInfo, not the merged JSON, so only an update that itself
                // carries a users array rebuilds Members and Owner; any other keeps the earlier
                // list.
                this.Members.Clear();
                foreach (JToken user in users)
                    this.Members.Add(new RoomUser(user));
                // An empty users array leaves Owner null.
                this.Owner = this.Members.Count > 0 ? this.Members[0] : null;
            }
        }

        [DebuggerStepThrough]
        public void SetAttribute(String key, Object value) {
        }

        /// <summary>
        /// How many attributes the room holds under the key: the entries of an object or array, one
        /// for a plain value, none when the key is absent.
        /// </summary>
        [DebuggerStepThrough]
        public uint GetAttributeCountFrom(String key) {
            var value = this.json[key];
            // Example: an object holding two keys gives 2, and a string gives 1. An empty array or
            // object has no values and so also gives 1.
            return value == null ? 0u : value.HasValues ? (uint)value.Count() : 1u;
        }

        /// <summary>
        /// The name of the room's attribute at the index, in the order they were given.
        /// </summary>
        [DebuggerStepThrough]
        public String GetKeyFromIndex(uint index) {
            // Properties are in insertion order, and a merge appends new keys at the end.
            // ElementAt throws for an index past the last property, and an index above
            // int.MaxValue turns negative in the cast and throws as well.
            return ((JProperty)this.json.Children().ElementAt((int)index)).Name;
        }

        /// <summary>
        /// The value, as text, of the room's attribute at the index.
        /// </summary>
        [DebuggerStepThrough]
        public String GetValueFromIndex(uint index) {
            // A string value comes back without quotes, while an object or array comes back as its
            // JSON text.
            return ((JProperty)this.json.Children().ElementAt((int)index)).Value.ToString();
        }
    }

    /// <summary>
    /// Connection details of one client for a room: its credential, slot and room id, plus a second
    /// credential named FedId.
    /// </summary>
    public struct ClientConnectionData
    {
        public Credential Credential;
        public String Slot;
        public String RoomId;
        public Credential FedId;
        
        [DebuggerStepThrough]
        public ClientConnectionData(String data) : this() {
        }

        [DebuggerStepThrough]
        public ClientConnectionData(JToken json) : this() {
        }
    }
}
