using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// Alert subtype for a relationship (a shared session) with another player that changed; source
    /// is the session it is about.
    /// </summary>
    public class RelationshipStatusAlert : Alert {
        public new Session source;

        public RelationshipStatusAlert(JObject obj, Session source) : base(obj) {
            this.source = source;
        }
    }
}
