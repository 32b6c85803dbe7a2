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

        [JsonProperty(PropertyName = "type")]
        public string Type {
            get;
            private set;
        }

        private ClanType() { }

        static ClanType() {
            Group = new ClanType("group");
            Clan = new ClanType("clan");
        }

        private ClanType(string type) {
            Type = type;
        }
    }
}
