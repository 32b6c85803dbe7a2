using Ixtarex.OnlinePlatform;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// GDID, AnonId and Token are write-only. Events can be added one at a time or from any
    /// enumerable.
    /// </summary>
    public class EtsRequestMessage : Ixtarex.OnlinePlatform.FedRequestMessage
    {
        /// <summary>
        /// A package of tracking events for the session's player, posted to the tracking service.
        /// </summary>
        public EtsRequestMessage(Session session) : base(OnlineService.Tracking, "events", session)
        {
            Method = System.Net.Http.HttpMethod.Post;
        }

        private readonly List<TrackingEvent> events = new List<TrackingEvent>();
        private string gdid;
        private string anonId;
        private uint token;

        /// <summary>
        /// The events of this package, in order.
        /// </summary>
        public IReadOnlyList<TrackingEvent> Events
        {
            get { return events; }
        }

        public string GDID
        {
            get { return gdid; }
            set
            {
                gdid = value;
                UpdateContent();
            }
        }

        public string AnonId
        {
            get { return anonId; }
            set
            {
                anonId = value;
                UpdateContent();
            }
        }

        public uint Token
        {
            get { return token; }
            set
            {
                token = value;
                UpdateContent();
            }
        }

        /// <summary>
        /// The package's checksum: the SHA-1 of its events, as the tracking server checks it.
        /// </summary>
        public string SHA1 { get; private set; }

        protected void ComputeSHA1()
        {
            var text = new Newtonsoft.Json.Linq.JArray(events.Select(e => e.ToJson())).ToString(Newtonsoft.Json.Formatting.None);
            using (var sha = System.Security.Cryptography.SHA1.Create())
                SHA1 = string.Concat(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        public void AddTrackingEvent(Ixtarex.Engine.EtsRequestMessage.TrackingEvent evt)
        {
            events.Add(evt);
            UpdateContent();
        }

        public void AddTrackingEvents(System.Collections.Generic.IEnumerable<Ixtarex.Engine.EtsRequestMessage.TrackingEvent> evts)
        {
            events.AddRange(evts);
            UpdateContent();
        }

        /// <summary>
        /// The body: the device, the token, the checksum and the events.
        /// </summary>
        private void UpdateContent()
        {
            ComputeSHA1();
            AddJson(new Newtonsoft.Json.Linq.JObject
            {
                { "gdid", gdid }, { "anon_id", anonId }, { "token", token }, { "sha1", SHA1 },
                { "events", new Newtonsoft.Json.Linq.JArray(events.Select(e => e.ToJson())) },
            });
        }

        /// <summary>
        /// Timestamp is private, so callers can set only Id and Data.
        /// </summary>
        public class TrackingEvent
        {
            private uint id;
            private object data;
            private long timestamp;

            public TrackingEvent()
            {
                Timestamp = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            }

            public uint Id
            {
                get { return id; }
                set
                {
                    id = value;
                }
            }

            /// <summary>
            /// Typed as object, so this accepts a value of any type.
            /// </summary>
            public object Data
            {
                get { return data; }
                set
                {
                    data = value;
                }
            }

            private long Timestamp
            {
                get { return timestamp; }
                set
                {
                    timestamp = value;
                }
            }

            internal Newtonsoft.Json.Linq.JObject ToJson()
            {
                return new Newtonsoft.Json.Linq.JObject
                {
                    { "id", Id }, { "ts", Timestamp },
                    { "data", Data == null ? null : Newtonsoft.Json.Linq.JToken.FromObject(Data) },
                };
            }
        }
    }
}
