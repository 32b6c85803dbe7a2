/*
 * Maps the alert stream's type names to AlertType values. The static constructor builds one value
 * per known name and collects them in All, and FromName looks a name up there. Equality and
 * hashing both ignore case, so any two values with the same name match, whether or not they come
 * from All.
 */
using System;
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// The alert types by the names the alert stream sends in "type".
    /// </summary>
    public partial struct AlertType {
        static AlertType() {
            Message = new AlertType("message");
            Connection = new AlertType("connection");
            ConnectionRequest = new AlertType("connection_request");
            ConnectionRequestAccepted = new AlertType("connection_request_accepted");
            Invitation = new AlertType("invitation");
            WallPost = new AlertType("wall_post");
            JoinRoom = new AlertType("join_room");
            LeftRoom = new AlertType("left_room");
            OnlineStatus = new AlertType("online_status");
            GroupRequest = new AlertType("group_request");
            SetProfile = new AlertType("set_profile");
            HolosSession = new AlertType("holos_session");
            RelationshipStatus = new AlertType("relationship_status");
            // All holds the thirteen values in the order they are built here. FromName searches
            // only this list, so a type built above but left out of it would never be returned by
            // FromName.
            All = new List<AlertType> { Message, Connection, ConnectionRequest, ConnectionRequestAccepted, Invitation, WallPost, JoinRoom, LeftRoom, OnlineStatus, GroupRequest, SetProfile, HolosSession, RelationshipStatus };
        }

        /// <summary>
        /// The type named so; a name no type has gives a type of that name, not one of All.
        /// </summary>
        public static AlertType FromName(string name) {
            foreach (var type in All) {
                // The comparison is ordinal and ignores case, so "Wall_Post" or "WALL_POST"
                // returns WallPost.
                if (string.Equals(type.alertType, name, StringComparison.OrdinalIgnoreCase)) {
                    return type;
                }
            }
            // An unknown name such as "custom" still yields a value, and it equals
            // FromName("Custom") because == ignores case.
            return new AlertType(name);
        }

        public override string ToString() {
            return alertType;
        }

        public static bool operator ==(AlertType a, AlertType b) {
            return string.Equals(a.alertType, b.alertType, StringComparison.OrdinalIgnoreCase);
        }

        public static bool operator !=(AlertType a, AlertType b) {
            return !(a == b);
        }

        public override bool Equals(object obj) {
            return obj is AlertType && this == (AlertType)obj;
        }

        public override int GetHashCode() {
            // The hash uses the same ordinal ignore-case comparer as ==, so equal values hash
            // alike, for example as dictionary keys. A value with a null name hashes to 0.
            return alertType == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(alertType);
        }
    }
}
