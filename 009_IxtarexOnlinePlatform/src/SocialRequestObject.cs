using System;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
        /// <summary>
        /// Read-only outside this assembly. The JsonProperty attributes let Json.NET fill the
        /// internal setters and map each property to the JSON key shown.
        /// </summary>
        public class SocialRequestObject
        {
        [JsonProperty(PropertyName = "id")]
            public string Id { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            [JsonProperty(PropertyName = "creation")]
            public DateTime Creation { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            [JsonProperty(PropertyName = "type")]
            public RequestObjectType Type { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            [JsonProperty(PropertyName = "requester")]
            public SocialConnection Requester { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            [JsonProperty(PropertyName = "game")]
            public string Game { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            [JsonProperty(PropertyName = "connection_type")]
            public RequestObjectConnectionType ConnectionType { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            [JsonProperty(PropertyName = "connector")]
            public SocialConnection Connector { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            /// <summary>
            /// The JSON key "group" binds to Clan, so renaming the property leaves binding intact
            /// but changing the key breaks it.
            /// </summary>
            [JsonProperty(PropertyName = "group")]
            public Clan Clan { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            [JsonProperty(PropertyName = "recipient")]
            public SocialConnection Recipient { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            /// <summary>
            /// Internal, so outside this assembly only the deserializer creates instances.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal SocialRequestObject() { }
        }

}
