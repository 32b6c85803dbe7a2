/*
 * Exposes the standard section of a player profile as typed properties over the base class's data
 * store, each property reading or writing one key. Most members are setters that hand a value to
 * data.Set. A few getters read back dates, the entity tag and transport details. AddTransport
 * appends to the transports list only when the value is absent. The nested types are payloads that
 * some keys hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;

using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Ixtarex.Util;
using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform
{
    public class StandardProfile : ProfileSection
    {
        /// <summary>
        /// This selector is handed to ProfileSection's constructor for every instance.
        /// </summary>
        public const string SectionSelector = "standard";

        internal StandardProfile(Profile profile, string scope)
            : base(profile, SectionSelector)
        {
        }

        public struct Device
        {
            /// <summary>
            /// All five keys must be present, because a missing key makes the indexer return null
            /// and ToString then throws.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal Device(JToken token)
            {
                Carrier = token["carrier"].ToString();
                DownloadCode = token["download_code"].ToString();
                Firmware = token["firmware"].ToString();
                Id = token["id"].ToString();
                Model = token["model"].ToString();
            }

            public string Carrier { [MethodImpl(MethodImplOptions.NoInlining)] get; }
            public string DownloadCode { [MethodImpl(MethodImplOptions.NoInlining)] get; }
            public string Firmware { [MethodImpl(MethodImplOptions.NoInlining)] get; }
            public string Id { [MethodImpl(MethodImplOptions.NoInlining)] get; }
            public string Model { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        }

        /// <summary>
        /// Json.NET can build it through the parameterless constructor and fill the internal
        /// setters, because they carry JsonProperty.
        /// </summary>
        public class RequestedClan
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public RequestedClan() {}

            [MethodImpl(MethodImplOptions.NoInlining)]
            public RequestedClan(string id, string requestId) { Id = id; RequestId = requestId; }

            [JsonProperty (PropertyName = "id")]
            public string Id { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }

            [JsonProperty (PropertyName = "request_id")]
            public string RequestId { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }

            [JsonProperty (PropertyName = "created")]
            public DateTime Created { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
        };

        /// <summary>
        /// There is no parameterless constructor, so Json.NET builds it by matching the lat and lon
        /// constructor arguments by name.
        /// </summary>
        public class Geolocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Geolocation(double lat, double lon) { Lat = lat; Lon = lon; }

            [JsonProperty (PropertyName = "lat")]
            public double Lat { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }

            [JsonProperty (PropertyName = "lon")]
            public double Lon { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
        }

        /// <summary>
        /// The entity tag is read from the "tag" key in the same store as the section's values.
        /// </summary>
        protected override EntityTagHeaderValue Etag { [MethodImpl(MethodImplOptions.NoInlining)] get { return data.Get<EntityTagHeaderValue>("tag"); } }

        public DateTime Created { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("created", value); } }
        public DateTime Modified { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("modified", value); } }
        /// <summary>
        /// LastSession and LastPurchase have no setter here, so they reflect only what the store
        /// already holds.
        /// </summary>
        public DateTime LastSession { [MethodImpl(MethodImplOptions.NoInlining)] get { return data.Get<DateTime>("last_session"); } }
        public DateTime LastPurchase { [MethodImpl(MethodImplOptions.NoInlining)] get { return data.Get<DateTime>("last_purchase"); } }
        public TimeSpan TotalPlaytime { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("total_playtime", value); } }
        public DateTime? Birthdate { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("birthdate", value); } }
        public string Datacenter { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("datacenter", value); } }
        public Credential ProfileCredential { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("credential", value); } }
        public Geolocation Location { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("location", value); } }
        public int TotalSpent { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("total_spent", value); } }
        public int TotalTransactions { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("total_transactions", value); } }
        public int Level { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("level", value); } }
        public int Xp { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("xp", value); } }
        public string Language { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("language", value); } }
        public string Country { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("location.country", value); } }
        public string Gender { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("gender", value); } }
        public string Clan { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("clan", value); } }
        public RequestedClan PendingClan { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("pending_clan", value); } }
        public string Carrier { [MethodImpl(MethodImplOptions.NoInlining)] set { data.Set("carrier", value); } }

        /// <summary>
        /// Returns null when the store has no transports token; otherwise it returns a new array
        /// built from the list.
        /// </summary>
        public string [] AvailableTransports { [MethodImpl(MethodImplOptions.NoInlining)] get { JToken ts = data.Get<JToken>("transports"); return ts == null ? null : GetEnumerable<string>("transports").ToArray(); } }
        /// <summary>
        /// The Contains check comes first, so repeated calls with the same string add it only once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public void AddTransport(string transport) { if (Contains("transports", transport)) return; AddRange<string>("transports", transport); } 
        /// <summary>
        /// CurrentClientId, CurrentDeviceId and CurrentDevice all read through the same
        /// transports[-1] path prefix.
        /// </summary>
        public string CurrentClientId { [MethodImpl(MethodImplOptions.NoInlining)] get { return data.Get<string>("transports[-1]/client_id"); } }
        public string CurrentDeviceId { [MethodImpl(MethodImplOptions.NoInlining)] get { return data.Get<string>("transports[-1]/device_id"); } }
        public JObject BannedFrom { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Builds a Device from the token, so the same five-key requirement applies here.
        /// </summary>
        public Device CurrentDevice { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Device(data.Get<JToken>("transports[-1]/device")); } }
        /// <summary>
        /// This is a lazy iterator: each Device is built only as enumeration reaches it, so a bad
        /// entry throws partway through the loop.
        /// </summary>
        public IEnumerable <Device> Devices { [MethodImpl(MethodImplOptions.NoInlining)] get { foreach (JToken x in data.Enumerable("devices")) { yield return new Device(x); } } }
    }
}
