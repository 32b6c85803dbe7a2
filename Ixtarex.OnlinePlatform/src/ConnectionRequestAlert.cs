/*
 * Alert subtype; the base constructor parses the type, the command, the targets and the source
 * from the given JSON object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform {
    public class ConnectionRequestAlert : Alert {
        public string ConnectionType {
            get;
            private set;
        }

        public ConnectionRequestAlert(JObject obj) : base(obj) {
        }
    }
}
