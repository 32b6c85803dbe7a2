/*
 * Holds one social connection as Json.NET fills it from snake_case JSON keys through private
 * setters: the credential, name, presence, status line, game and game-specific attributes. Once
 * deserialization finishes, the OnDeserialized hook derives From from the credential, using the
 * entry in CredentialTypeList whose Type is "gl". The avatar URL properties build size variants by
 * appending a query string to one stored URL. The local file name strips a fixed path prefix from
 * that URL.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    public class SocialConnection
    {
        Credential credential;
        string name;
        string avatar;
        bool online;
        int secondsSinceLastStatusChange;
        string statusLine;
        string gameProductId;
        List<Credential> credentials;
        string mFedId;
        string currentAvatarPath;
        string facebookAvatarUrl;
        /// <summary>
        /// This value is derived, not deserialized. Only the constructor and OnDeserialized write
        /// it, and it is read back through From.
        /// </summary>
        CredentialType from;

        [JsonProperty(PropertyName = "credential")]
        public Credential Credential { [MethodImpl(MethodImplOptions.NoInlining)] get { return credential; } [MethodImpl(MethodImplOptions.NoInlining)] private set { credential = value; } }
        [JsonProperty(PropertyName = "name")]
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get { return name; } [MethodImpl(MethodImplOptions.NoInlining)] private set { name = value; } }
        [JsonProperty(PropertyName = "avatar")]
        public string Avatar { [MethodImpl(MethodImplOptions.NoInlining)] get { return avatar; } [MethodImpl(MethodImplOptions.NoInlining)] private set { avatar = value; } }
        [JsonProperty(PropertyName = "online")]
        public bool Online { [MethodImpl(MethodImplOptions.NoInlining)] get { return online; } [MethodImpl(MethodImplOptions.NoInlining)] private set { online = value; } }
        /// <summary>
        /// NullValueHandling.Ignore makes Json.NET skip a JSON null here instead of failing to
        /// convert it to int, so the value stays 0.
        /// </summary>
        [JsonProperty (PropertyName = "seconds_since_last_status_change", NullValueHandling = NullValueHandling.Ignore)]
        public int SecondsSinceLastStatusChange { [MethodImpl(MethodImplOptions.NoInlining)] get { return secondsSinceLastStatusChange; } [MethodImpl(MethodImplOptions.NoInlining)] private set { secondsSinceLastStatusChange = value; } }
        [JsonProperty (PropertyName = "status_line")]
        public string StatusLine { [MethodImpl(MethodImplOptions.NoInlining)] get { return statusLine; } [MethodImpl(MethodImplOptions.NoInlining)] private set { statusLine = value; } }
        [JsonProperty (PropertyName = "game")]
        public string GameProductId { [MethodImpl(MethodImplOptions.NoInlining)] get { return gameProductId; } [MethodImpl(MethodImplOptions.NoInlining)] private set { gameProductId = value; } }
        [JsonProperty (PropertyName = "credentials")]
        public List<Credential> Credentials { [MethodImpl(MethodImplOptions.NoInlining)] get { return credentials; } [MethodImpl(MethodImplOptions.NoInlining)] private set { credentials = value; } }
        [JsonProperty (PropertyName = "fed_id")]
        public string FedId { [MethodImpl(MethodImplOptions.NoInlining)] get { return mFedId; } [MethodImpl(MethodImplOptions.NoInlining)] private set { mFedId = value; } }
        /// <summary>
        /// It is write-only and excluded from JSON by JsonIgnore, so its value comes only from code
        /// that assigns it.
        /// </summary>
        [JsonIgnore]
        public string CurrentAvatarPath { [MethodImpl(MethodImplOptions.NoInlining)] set { currentAvatarPath = value; } }
        public string FacebookAvatarUrl { [MethodImpl(MethodImplOptions.NoInlining)] get { return facebookAvatarUrl; } }

        /// <summary>
        /// Each size variant appends a query to the avatar URL, so a URL u yields u +
        /// "?type=small". A null URL gives just the query string, because string concatenation
        /// treats null as empty.
        /// </summary>
        public string FacebookAvatarUrlSmall50x50 { [MethodImpl(MethodImplOptions.NoInlining)] get { return FacebookAvatarUrl + "?type=small"; } }
        public string FacebookAvatarUrlNormal100x100 { [MethodImpl(MethodImplOptions.NoInlining)] get { return FacebookAvatarUrl + "?type=normal"; } }
        public string FacebookAvatarUrlLarge200x200 { [MethodImpl(MethodImplOptions.NoInlining)] get { return FacebookAvatarUrl + "?type=large"; } }
        /// <summary>
        /// Cuts off as many leading characters as "/loggio/connect/image/" has, without checking
        /// that they match. For "/loggio/connect/image/a.png" it gives "a.png". Substring throws
        /// when the URL is null or shorter than the prefix.
        /// </summary>
        public string FacebookAvatarLocalFileName { [MethodImpl(MethodImplOptions.NoInlining)] get { return facebookAvatarUrl.Substring("/loggio/connect/image/".Length); } }

        public CredentialType From { [MethodImpl(MethodImplOptions.NoInlining)] get { return from; } }

        /// <summary>
        /// The game's kind of this connection (the game's subtype number), its searchable
        /// primary name and the attributes the game stored on it (Avatar, Level, scores, FedId,
        /// LastLogin...); the attributes are null when the service sent none.
        /// </summary>
        [JsonProperty(PropertyName = "subtype")]
        public int Subtype { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        [JsonProperty(PropertyName = "primary_search_string")]
        public string ConnectionPrimarySearchString { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        [JsonProperty(PropertyName = "attributes")]
        public Dictionary<string, string> Attributes { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// From is computed here and again once deserialization completes, from credential's
        /// value at that time. Later assignments to Credential do not update it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] internal SocialConnection() { from = CredentialTypeList.List.Value.FirstOrDefault(y => y.Type == "gl").From(credential); }
        /// <summary>
        /// Json.NET calls this after filling the properties, so credential holds the deserialized
        /// value here. The list must contain an entry of type "gl"; otherwise FirstOrDefault
        /// returns null and the From call throws.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) { from = CredentialTypeList.List.Value.FirstOrDefault(y => y.Type == "gl").From(credential); }
    }
}
