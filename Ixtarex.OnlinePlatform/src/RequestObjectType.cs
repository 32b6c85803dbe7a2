/*
 * Named string constants for kinds of request object and of connection, each wrapped in an object
 * whose Type serializes under the JSON key "type". Both constructors of each class are private, so
 * other code gets instances only through the static fields.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    public class RequestObjectType
    {
        public static RequestObjectType ConnectionApproval = new RequestObjectType("connection_approval");
        public static RequestObjectType MembershipApproval = new RequestObjectType("membership_approval");
        public static RequestObjectType GroupInvitation = new RequestObjectType("group_invitation");

        [JsonProperty(PropertyName = "type")]
        public string Type { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// The parameterless constructor leaves Type null. Only the string constructor below sets
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private RequestObjectType() { }
        [MethodImpl(MethodImplOptions.NoInlining)] private RequestObjectType(string type) { Type = type; }
    }

    public class RequestObjectConnectionType
    {
        /// <summary>
        /// Friend is the only connection kind defined here.
        /// </summary>
        public static RequestObjectConnectionType Friend = new RequestObjectConnectionType("friend");

        [JsonProperty(PropertyName = "type")]
        public string Type { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
        [MethodImpl(MethodImplOptions.NoInlining)] private RequestObjectConnectionType() { }
        [MethodImpl(MethodImplOptions.NoInlining)] private RequestObjectConnectionType(string type) { Type = type; }
    }
}
