using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// A clan as the clan service sends it (POST clan, GET clan/{id}, the clan lists).
    /// </summary>
    public class Clan
    {
        [JsonProperty(PropertyName = "clanId")]
        public string Id { get; private set; }

        [JsonProperty(PropertyName = "clanName")]
        public string Name { get; private set; }

        [JsonProperty(PropertyName = "clanCategory")]
        public string Category { get; private set; }

        [JsonProperty(PropertyName = "clanDescription")]
        public string Description { get; private set; }

        [JsonProperty(PropertyName = "clanMaxSize")]
        public int? MaxSize { get; private set; }

        [JsonProperty(PropertyName = "memberCount")]
        public int MemberCount { get; private set; }

        [JsonProperty(PropertyName = "score")]
        public int? Score { get; private set; }

        [JsonProperty(PropertyName = "clanType")]
        private Newtonsoft.Json.Linq.JToken clanType;

        /// <summary>
        /// The clan's type (ClanType.Group, Clan or GUILDWAR); null when the service sent none.
        /// </summary>
        public ClanType Type { get { return ClanType.Of(clanType); } }

        [JsonProperty(PropertyName = "clanAvatarUrl")]
        public string AvatarUrl { get; private set; }
    }
}
