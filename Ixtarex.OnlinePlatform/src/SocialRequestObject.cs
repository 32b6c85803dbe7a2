/*
 * Carries a social request through Json.NET in two shapes on one class. The received fields have
 * internal setters, which Json.NET still fills because each carries JsonProperty. The snake_case
 * fields are the ones a sender fills, and each is dropped from the JSON when null. So one instance
 * can either be read from a response or be built and written for a request.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
        /// <summary>
        /// The read-side properties set no NullValueHandling, so unless the serializer settings say
        /// otherwise, writing an instance emits their keys with null values beside the send-side
        /// keys that are skipped.
        /// </summary>
        public class SocialRequestObject
        {
        [JsonProperty(PropertyName = "id")]
            public string Id { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            [JsonProperty(PropertyName = "creation")]
            public DateTime Creation { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            /// <summary>
            /// With no converter attribute, Json.NET reads this enum from either its number or its
            /// member name.
            /// </summary>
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
            /// The JSON key is "group" while the property is Clan, so renaming either side breaks
            /// the mapping.
            /// </summary>
            [JsonProperty(PropertyName = "group")]
            public Clan Clan { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            [JsonProperty(PropertyName = "recipient")]
            public SocialConnection Recipient { [MethodImpl(MethodImplOptions.NoInlining)] internal set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            /// <summary>
            /// The form of a request being sent: who asks (owner), whom (receiver), for which
            /// connection type, with the game's extra data; sub_status tells how far a sent invite
            /// has gone ("confirming", "waiting_for_result", ...).
            /// </summary>
            [JsonProperty(PropertyName = "request_owner_type", NullValueHandling = NullValueHandling.Ignore)]
            [JsonConverter(typeof(CredentialTypeNameConverter))]
            public CredentialType? request_owner_type { get; set; }

            /// <summary>
            /// A null id leaves the key out entirely rather than writing null, as it does for every
            /// send-side property.
            /// </summary>
            [JsonProperty(PropertyName = "request_owner_user_id", NullValueHandling = NullValueHandling.Ignore)]
            public string request_owner_user_id { get; set; }

            /// <summary>
            /// It is nullable so that an unset type is dropped by NullValueHandling.Ignore; a set
            /// value goes through CredentialTypeNameConverter, the same converter
            /// request_owner_type uses.
            /// </summary>
            [JsonProperty(PropertyName = "receiver_type", NullValueHandling = NullValueHandling.Ignore)]
            [JsonConverter(typeof(CredentialTypeNameConverter))]
            public CredentialType? receiver_type { get; set; }

            [JsonProperty(PropertyName = "receiver_user_id", NullValueHandling = NullValueHandling.Ignore)]
            public string receiver_user_id { get; set; }

            // Sent under its own key: "connection_type" is ConnectionType's, read from a received request.
            [JsonProperty(PropertyName = "connection_type_name", NullValueHandling = NullValueHandling.Ignore)]
            public string connection_type { get; set; }

            /// <summary>
            /// A null dictionary drops the key, while an empty one is still written as {}; keys and
            /// values are both strings.
            /// </summary>
            [JsonProperty(PropertyName = "extra_data", NullValueHandling = NullValueHandling.Ignore)]
            public System.Collections.Generic.Dictionary<string, string> extra_data { get; set; }

            [JsonProperty(PropertyName = "sub_status", NullValueHandling = NullValueHandling.Ignore)]
            public string sub_status { get; set; }

            // Why a sent invite's outcome failed ("ERR_USER_MAX_REQUEST_REACHED", ...).
            [JsonProperty(PropertyName = "error_code", NullValueHandling = NullValueHandling.Ignore)]
            public string error_code { get; set; }

            /// <summary>
            /// Made by the deserializer for a received request, by the game for one it sends.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public SocialRequestObject() { }
        }

}
