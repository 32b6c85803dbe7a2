using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// Alert subtype for a holos-session being created or deleted. SessionAction tells which.
    /// </summary>
    public class HolosSessionAlert: Alert {
        public enum HolosSessionAction {
            SessionCreated,
            SessionDeleted,
            Invite,
            Unknown,
        };

        public HolosSessionAction SessionAction {
            get;
            private set;
        }

        public Credential Credential {
            get;
            private set;
        }

        /// <summary>
        /// The id of the platform alert an invite was sent as.
        /// </summary>
        public string AlertId {
            get;
            private set;
        }

        /// <summary>
        /// The relationship alert this session alert stands for; its first source is the sender.
        /// </summary>
        public Alert EquivalentAlert {
            get;
            private set;
        }

        public HolosSessionAlert(JObject obj) : base(obj) {
        }
    }
}
