/*
 * Four fixed clan visibility levels, created in the static constructor with "open", "owner",
 * "member" and "restricted" under the JSON name "visibility"; private constructors allow no
 * others, and Open shares its string with ClanMembership.Open but is a separate type.
 */
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// List possble visibility levels for Clans.
    /// </summary>
    public class ClanVisibility {
        public static ClanVisibility Open;
        public static ClanVisibility Owner;
        public static ClanVisibility Member;
        public static ClanVisibility Restricted;

        [JsonProperty(PropertyName = "visibility")]
        public string Visibility {
            get;
            private set;
        }

        private ClanVisibility() { }

        static ClanVisibility() {
            Open = new ClanVisibility("open");
            Owner = new ClanVisibility("owner");
            Member = new ClanVisibility("member");
            Restricted = new ClanVisibility("restricted");
        }

        private ClanVisibility(string visibility) {
            Visibility = visibility;
        }
    }
}
