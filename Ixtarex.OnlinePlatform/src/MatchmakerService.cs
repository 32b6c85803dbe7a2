/*
 * Wraps the matchmaker HTTP endpoints. Each method builds a JSON body or query from its arguments
 * and wraps it in a FedRequestMessage. It sends the request through the session's Federation with
 * the caller's cancellation token, then unpacks a Room, a list of rooms or the raw payload from
 * the reply. Apart from the inherited Session, no state is kept between calls. Session must be set
 * before any call, because Federation is null without it.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace Ixtarex.OnlinePlatform
{
    public class MatchmakerService : Service
    {
        //Matchmaker APIs
        public async Task<Room> CreateRoom(string serverType, string host = null, int? port = null, CancellationToken ct = default(CancellationToken))
        {
            // Posts to the server-room endpoint; the body carries the match type plus the optional
            // host and port.
            var req = new FedRequestMessage(HttpMethod.Post, "/matchmaker/rooms/server");
            var body = new JObject() { { "match_type", serverType } };
            if (host != null) body["host_name"] = host;
            // Optional fields are added only when supplied, so CreateRoom("duel", port: 7777)
            // sends {"match_type":"duel","port":7777} with no host_name key.
            if (port != null) body["port"] = port;
            req.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");

            var res = await Federation.SendAsync(Session, req, ct);
            // The created room is read from the reply's "room" field.
            return res.GetObject<Room>("room");

        }

        /// <summary>
        /// Asks the matchmaker to find a matching client-hosted room or create one. The caller is
        /// sent as the room user, and any optional matching settings go through a typed request
        /// object.
        /// </summary>
        public async Task<Room> CreateClientHostedRoom(string serverType, string automatcher, RoomUser user, int? timeout = default(int?), Dictionary<string, object> filters = null, int? score = null, int? scoreMinRange = null, int? scoreMaxRange = null, bool? scoreAutomatchEnabled = null, int? fill = null, bool? midgameJoin = null, int? joins = null, bool? instant = null, string country = null, bool? country_geolocation = null, string team_room_id = null, int? maxTags = null, string host = null, int? port = null, JObject defaultRoomArgs = null, CancellationToken ct = default(CancellationToken))
        {
            // Match type, automatcher and user are always set. Every other argument is copied only
            // when non-null, so omitted options keep whatever default
            // CreateClientHostedMatchRequest gives them.
            var body = new CreateClientHostedMatchRequest();
            body.MatchType = serverType;
            body.Automatcher = automatcher;
            body.User = user;
            if (timeout != null) body.Timeout = timeout;
            // The filters dictionary becomes a JSON object whose property names are the dictionary
            // keys.
            if (filters != null) body.Filters = JObject.FromObject(filters);
            if (score != null) body.Score = score;
            if (scoreMinRange != null) body.ScoreMinRange = scoreMinRange;
            if (scoreMaxRange != null) body.ScoreMaxRange = scoreMaxRange;
            if (scoreAutomatchEnabled != null) body.ScoreAutomatchEnabled = scoreAutomatchEnabled;
            if (fill != null) body.Fill = fill;
            if (midgameJoin != null) body.MidGameJoin = midgameJoin;
            if (joins != null) body.joins = joins;
            if (instant != null) body.Instant = instant;
            if (country != null) body.Country = country;
            if (country_geolocation != null) body.Country_Geolocation = country_geolocation;
            if (team_room_id != null) body.TeamRoomId = team_room_id;
            if (maxTags != null) body.MaxTags = maxTags;
            if (host != null) body.HostName = host;
            if (port != null) body.Port = port;
            if (defaultRoomArgs != null) body.DefaultRoomArgs = defaultRoomArgs;

            var req = new FedRequestMessage(HttpMethod.Post, "/matchmaker/findorcreate");
            // The typed request is turned into JSON by JsonHelper rather than by building a
            // JObject by hand as the other methods do.
            req.Content = new StringContent(JsonHelper.SerializeJsonObject(body).ToString(), Encoding.UTF8, "application/json");

            var res = await Federation.SendAsync(Session, req, ct);
            return res.GetObject<Room>("room");

        }

        /// <summary>
        /// Builds exactly the same body as CreateClientHostedRoom but posts it to the update
        /// endpoint, so both methods must be changed together when a matching option is added.
        /// </summary>
        public async Task<Room> UpdateClientHostedRoom(string serverType, string automatcher, RoomUser user, int? timeout = default(int?), Dictionary<string, object> filters = null, int? score = null, int? scoreMinRange = null, int? scoreMaxRange = null, bool? scoreAutomatchEnabled = null, int? fill = null, bool? midgameJoin = null, int? joins = null, bool? instant = null, string country = null, bool? country_geolocation = null, string team_room_id = null, int? maxTags = null, string host = null, int? port = null, JObject defaultRoomArgs = null, CancellationToken ct = default(CancellationToken))
        {
            var body = new CreateClientHostedMatchRequest();
            body.MatchType = serverType;
            body.Automatcher = automatcher;
            body.User = user;
            if (timeout != null) body.Timeout = timeout;
            if (filters != null) body.Filters = JObject.FromObject(filters);
            if (score != null) body.Score = score;
            if (scoreMinRange != null) body.ScoreMinRange = scoreMinRange;
            if (scoreMaxRange != null) body.ScoreMaxRange = scoreMaxRange;
            if (scoreAutomatchEnabled != null) body.ScoreAutomatchEnabled = scoreAutomatchEnabled;
            if (fill != null) body.Fill = fill;
            if (midgameJoin != null) body.MidGameJoin = midgameJoin;
            if (joins != null) body.joins = joins;
            if (instant != null) body.Instant = instant;
            if (country != null) body.Country = country;
            if (country_geolocation != null) body.Country_Geolocation = country_geolocation;
            if (team_room_id != null) body.TeamRoomId = team_room_id;
            if (maxTags != null) body.MaxTags = maxTags;
            if (host != null) body.HostName = host;
            if (port != null) body.Port = port;
            if (defaultRoomArgs != null) body.DefaultRoomArgs = defaultRoomArgs;

            var req = new FedRequestMessage(HttpMethod.Post, "/matchmaker/update");
            req.Content = new StringContent(JsonHelper.SerializeJsonObject(body).ToString(), Encoding.UTF8, "application/json");

            var res = await Federation.SendAsync(Session, req, ct);
            // The room is read from the reply's "room" field, as in the find-or-create call.
            return res.GetObject<Room>("room");

        }

        /// <summary>
        /// Lists rooms of one match type, optionally narrowed by filters and by host and port.
        /// </summary>
        public async Task<List<Room>> GetRooms(string serverType, Dictionary<string, object> filters = null, int limit = 10, string host = null, int? port = null, CancellationToken ct = default(CancellationToken))
        {
            var body = new JObject();
            body["match_type"] = serverType;
            // The limit is always sent, defaulting to 10 when the caller gives none.
            body["limit"] = limit;
            if (host != null) body["host_name"] = host;
            if (port != null) body["port"] = port;

            if (filters != null) body["filters"] = JObject.FromObject(filters);

            var req = new FedRequestMessage(HttpMethod.Post, "/matchmaker/rooms/list");
            req.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");

            var res = await Federation.SendAsync(Session, req, ct);
            // Rooms are mapped from the reply's "rooms" array.
            return res.GetObjects<Room>("rooms");

        }

        /// <summary>
        /// Fetches matchmaker status for one match type and returns the reply payload as raw JSON,
        /// without mapping it to a type.
        /// </summary>
        public async Task<JObject> GetStatus(string serverType, CancellationToken ct = default(CancellationToken))
        {
            var req = new FedRequestMessage(HttpMethod.Get, "search/status");
            // The match type travels as a query parameter, since this GET request carries no body.
            req.AddQuery("match_type", serverType);
            var res = await Federation.SendAsync(Session, req, ct);
            return res.GetPayloadAsJson();
        }
    }
}
