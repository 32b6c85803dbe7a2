/*
 * Alert subtype adding a privately set Transport; the JSON object is parsed in Alert's
 * constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform {
    public class MessageAlert : Alert {
        public string Transport {
            get;
            private set;
        }

        public MessageAlert(JObject obj) : base(obj) {
        }
    }
}
