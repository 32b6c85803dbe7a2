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
        };

        public HolosSessionAction SessionAction {
            get;
            private set;
        }

        public Credential Credential {
            get;
            private set;
        }

        public HolosSessionAlert(JObject obj) : base(obj) {
        }
    }
}
