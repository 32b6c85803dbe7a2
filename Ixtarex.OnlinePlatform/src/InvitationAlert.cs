/*
 * Alert subtype with privately set Room and Credential properties; the JSON object goes straight
 * to the base Alert constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform {
    public class InvitationAlert : Alert {
        public string Room {
            get;
            private set;
        }

        public Credential Credential {
            get;
            private set;
        }

        public InvitationAlert(JObject obj) : base(obj) {
        }
    }
}
