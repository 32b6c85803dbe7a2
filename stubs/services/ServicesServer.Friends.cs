// The friends' connections and requests of the social service (NP_SOCIAL_PROFILE_SERVICE_URL) that
// the online platform's SocialService calls, and the profiles search that its SocialProfileService calls. Part of the services stand-in (see ServicesServer.cs); every reply is
// computed from the requests it got.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace StandIn.Services
{
    public partial class ServicesServer
    {
        private readonly Dictionary<string, JObject> socialRequests = new Dictionary<string, JObject>();
        private readonly Dictionary<string, HashSet<string>> connections = new Dictionary<string, HashSet<string>>();

        private HashSet<string> Connections(string fedId)
        {
            if (!connections.TryGetValue(fedId, out var set))
                connections[fedId] = set = new HashSet<string>();
            return set;
        }

        private void AddFriendRoutes()
        {
            // Social connections (NP_SOCIAL_PROFILE_SERVICE_URL), by federation id: an invite is kept pending
            // until its receiver confirms it (both are then connected) or rejects it; one to a connection is refused.
            On("POST", "/api/v1/connections/invites", call =>
            {
                var request = (JObject)call.Json;
                string owner = request["request_owner_type"] + ":" + request["request_owner_user_id"], receiver = request["receiver_type"] + ":" + request["receiver_user_id"];
                if (Connections(owner).Contains(receiver))
                    return Reply.Error(400, "already connected");
                request["id"] = NextId("request-");
                request["status"] = "pending";
                socialRequests[(string)request["id"]] = request;
                return Reply.Json(new JObject { { "request_id", request["id"] } });
            });
            On("GET", "/api/v1/connections/invites/(?<id>[^/]+)", call => socialRequests.TryGetValue(call["id"], out var found) ? Reply.Json(found) : Reply.Error(404, "no request " + call["id"]));
            On("POST", "/api/v1/requests/(?<id>[^/]+)/(?<op>accept|reject)", call =>
            {
                if (!socialRequests.TryGetValue(call["id"], out var request) || (string)request["status"] != "pending")
                    return Reply.Error(404, "no pending request " + call["id"]);
                string owner = request["request_owner_type"] + ":" + request["request_owner_user_id"], receiver = request["receiver_type"] + ":" + request["receiver_user_id"];
                if (FedIdOf(UserOf(call) ?? string.Empty) != receiver)
                    return Reply.Error(403, "not the request's receiver");
                request["status"] = call["op"] == "accept" ? "accepted" : "rejected";
                if (call["op"] == "accept")
                {
                    Connections(owner).Add(receiver);
                    Connections(receiver).Add(owner);
                }
                return Reply.Json(request);
            });
            // The invites the caller received that wait for its answer.
            On("GET", "/api/v1/requests/received", call => Reply.Json(new JObject
            {
                { "request_list", new JArray(socialRequests.Values.Where(r => (string)r["status"] == "pending" && r["receiver_type"] + ":" + r["receiver_user_id"] == FedIdOf(UserOf(call) ?? string.Empty))) },
            }));

            // The profiles search (NP_SOCIAL_PROFILE_SERVICE_URL): the matcher's alias is a regex (unanchored, as
            // the search's own) on the player's name, which the player sets on its social profile; each profile found
            // is answered as the game reads it (ExtraSocialData), at most the request's limit of them.
            On("POST", "/api/v1/profiles/search", call =>
            {
                var request = (JObject)call.Json;
                var matcher = JObject.Parse((string)request["matcher"]);
                if (matcher["_dhc.ArenaDefense"] != null || matcher["_dhc.ArenaRevenge"] != null)
                    return Reply.Json(ArenaRecords(call, matcher, request.Value<int>("limit")));
                var alias = (string)matcher["alias"]?["$regex"];
                if (alias == null)
                    return Reply.Json(new JArray());
                var found = socialProfiles.Where(p => (string)p.Value["name"] != null && Regex.IsMatch((string)p.Value["name"], alias)).Take(request.Value<int>("limit")).Select(p =>
                {
                    var user = ProfileUser(p.Key);
                    return new JObject { { "PlayerName", p.Value["name"] }, { "Alias", p.Value["name"] }, { "Credential", user }, { "FedId", FedIdOf(user) } };
                });
                return Reply.Json(new JArray(found));
            });
            // The caller's connections, each with the name its player set on its social profile (the game's row name).
            On("GET", "/api/v1/connections", call => Reply.Json(new JObject
            {
                { "connection", new JArray(Connections(FedIdOf(UserOf(call) ?? string.Empty)).Select(c => new JObject { { "credential", c }, { "fed_id", c }, { "primary_search_string", ProfileName(c) } })) }, { "restricted", new JArray() },
            }));
        }

        /// <summary>
        /// The player whose social profile is kept under that key (the player's name, base64url).
        /// </summary>
        private static string ProfileUser(string key)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(key.Replace('-', '+').Replace('_', '/').PadRight((key.Length + 3) / 4 * 4, '=')));
        }

        /// <summary>
        /// The name the player of that federation id set on its social profile (null before it sets one).
        /// </summary>
        private string ProfileName(string fedId)
        {
            return (string)socialProfiles.FirstOrDefault(p => FedIdOf(ProfileUser(p.Key)) == fedId).Value?["name"];
        }
    }
}
