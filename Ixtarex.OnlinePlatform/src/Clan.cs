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

        [JsonProperty(PropertyName = "customParams")]
        private Newtonsoft.Json.Linq.JToken customParams;

        private CustomProperties customProperties;

        /// <summary>
        /// The clan's custom properties, from the customParams it was created or updated with (an
        /// object, or that object as JSON text, as a form field sends it); empty when none.
        /// </summary>
        public CustomProperties CustomProperties
        {
            get
            {
                if (customProperties == null)
                {
                    customProperties = new CustomProperties();
                    Newtonsoft.Json.Linq.JToken values = customParams;
                    if (values != null && values.Type == Newtonsoft.Json.Linq.JTokenType.String && ((string)values).TrimStart().StartsWith("{"))
                        values = Newtonsoft.Json.Linq.JObject.Parse((string)values);
                    if (values is Newtonsoft.Json.Linq.JObject)
                    {
                        foreach (var property in (Newtonsoft.Json.Linq.JObject)values)
                        {
                            if (property.Value != null && property.Value.Type != Newtonsoft.Json.Linq.JTokenType.Null)
                                customProperties.SetValue(property.Key, property.Value.Type == Newtonsoft.Json.Linq.JTokenType.String ? (string)property.Value : property.Value.ToString(Newtonsoft.Json.Formatting.None));
                        }
                    }
                }
                return customProperties;
            }
        }

        /// <summary>
        /// The custom property of that key (as "level"); null when the clan has none.
        /// </summary>
        public object GetExtraData(string key)
        {
            object value;
            return CustomProperties.GetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// The clan's alias (its "alias" custom property); null when it has none.
        /// </summary>
        public string Alias
        {
            get { return GetExtraData("alias") as string; }
        }

        [JsonProperty(PropertyName = "clanAvatarUrl")]
        public string AvatarUrl { get; private set; }

        [JsonProperty(PropertyName = "members")]
        private Newtonsoft.Json.Linq.JToken members;

        private System.Collections.Generic.List<ClanMember> memberList;

        /// <summary>
        /// The clan's members as the service sent them (a clan read with its members); a member
        /// sent as a bare id is a member of that federation id. Empty when none were sent.
        /// </summary>
        public System.Collections.Generic.List<ClanMember> Members
        {
            get
            {
                if (memberList == null)
                {
                    memberList = new System.Collections.Generic.List<ClanMember>();
                    if (members is Newtonsoft.Json.Linq.JArray)
                    {
                        foreach (var member in (Newtonsoft.Json.Linq.JArray)members)
                        {
                            if (member.Type == Newtonsoft.Json.Linq.JTokenType.String)
                                memberList.Add(new ClanMember((string)member));
                            else if (member is Newtonsoft.Json.Linq.JObject)
                                memberList.Add(member.ToObject<ClanMember>());
                        }
                    }
                    foreach (var member in memberList)
                    {
                        if (member.CustomProperties == null)
                            member.CustomProperties = new CustomProperties();
                    }
                }
                return memberList;
            }
        }

        /// <summary>
        /// A clan the service gave: it has an id.
        /// </summary>
        public bool IsValid()
        {
            return !string.IsNullOrEmpty(Id);
        }
    }
}
