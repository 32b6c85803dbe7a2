using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// Lists possble types for Clans.
    /// </summary>
    public class ClanType {
        /// <summary>
        /// Clan types exposed as static instances. Type maps to the JSON "type" member.
        /// </summary>
        public static ClanType Group;
        public static ClanType Clan;
        public static ClanType GUILDWAR;

        [JsonProperty(PropertyName = "type")]
        public string Type {
            get;
            private set;
        }

        private ClanType() { }

        static ClanType() {
            Group = new ClanType("group");
            Clan = new ClanType("clan");
            GUILDWAR = new ClanType("guildwar");
        }

        /// <summary>
        /// The static instance a clan's clanType names: its "type" (an object, or that object as
        /// JSON text, as a form field sends it) or the bare type name; null when none matches.
        /// </summary>
        internal static ClanType Of(JToken token) {
            if (token == null || token.Type == JTokenType.Null) {
                return null;
            }
            string name = token.Type == JTokenType.Object ? (string)token["type"] : (string)token;
            if (name != null && name.TrimStart().StartsWith("{")) {
                name = (string)JObject.Parse(name)["type"];
            }
            foreach (ClanType type in new[] { Group, Clan, GUILDWAR }) {
                if (type.Type == name) {
                    return type;
                }
            }
            return null;
        }

        private ClanType(string type) {
            Type = type;
        }
    }
}
