/*
 * Two fixed clan membership models, built once by the static constructor with the wire values
 * "open" and "owner_approved"; the private constructors stop any other instance from being made,
 * so callers use these fields.
 */
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// List possble membership models for Clans.
    /// </summary>
    public class ClanMembership {
        public static ClanMembership Open;
        public static ClanMembership OwnerApproved;

        [JsonProperty(PropertyName = "membership")]
        public string Membership {
            get;
            private set;
        }

        private ClanMembership() { }

        static ClanMembership() {
            Open = new ClanMembership("open");
            OwnerApproved = new ClanMembership("owner_approved");
        }

        private ClanMembership(string membership) {
            Membership = membership;
        }
    }
}
