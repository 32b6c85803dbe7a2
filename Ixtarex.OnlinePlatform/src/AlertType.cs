using Newtonsoft.Json;
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// Defines the possible filter values when using the alert stream.
    /// </summary>
    public partial struct AlertType {
        /// <summary>
        /// Filter values for the alert stream. Each instance wraps one name string in alertType.
        /// </summary>
        public static readonly AlertType Message;
        public static readonly AlertType Connection;
        public static readonly AlertType ConnectionRequest;
        public static readonly AlertType ConnectionRequestAccepted;
        public static readonly AlertType Invitation;
        public static readonly AlertType WallPost;
        public static readonly AlertType JoinRoom;
        public static readonly AlertType LeftRoom;
        public static readonly AlertType OnlineStatus;
        public static readonly AlertType GroupRequest;
        public static readonly AlertType SetProfile;
        /// <summary>
        /// Use this to get alerts when a holos-session is created or deleted
        /// </summary>
        public static readonly AlertType HolosSession;
        /// <summary>
        /// Use this to get alerts when a relationship (a shared session) with another player changes
        /// </summary>
        public static readonly AlertType RelationshipStatus;
        public static readonly List<AlertType> All;

        private readonly string alertType;

        /// <summary>
        /// The constructor is private, so only this struct creates named values. default(AlertType)
        /// still exists and holds a null name.
        /// </summary>
        private AlertType(string alertType) {
            this.alertType = alertType;
        }
    }
}
