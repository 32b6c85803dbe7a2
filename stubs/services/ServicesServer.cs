// Stand-in for the game's online services (the federation's config and datacenters, login, clans,
// chat (rooms relaying their messages to their listeners), matchmaker, lobby, holos-sessions, wall, storage, the game portal's customer care tickets, the BanTool and the analytics SDK's collect). A small HTTP server on
// 127.0.0.1 that keeps its state in memory, starting from a JSON data file (services.json beside
// it: datacenters, CRM sections by name, social events), and computes every reply from that state
// and the requests it got; each reply carries a Date header, as the real services' did. It answers the paths that Ixtarex.OnlinePlatform builds; the program
// reaches it through the environment switcher URL given to Federation (the config's services map
// points every service here), the NP_*_SERVICE_URL variables and BanToolApi.BanToolUrl.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace StandIn.Services
{
    public partial class ServicesServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<Route> routes = new List<Route>();
        private readonly object state = new object();

        private readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
        private readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        private readonly Dictionary<string, JObject> clans = new Dictionary<string, JObject>();
        private readonly Dictionary<string, int> channels = new Dictionary<string, int>();
        private readonly Dictionary<string, JObject> rooms = new Dictionary<string, JObject>();
        private readonly Dictionary<string, Dictionary<string, List<JObject>>> chatListeners = new Dictionary<string, Dictionary<string, List<JObject>>>();
        private readonly Dictionary<string, byte[]> storage = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, JObject> campaigns = new Dictionary<string, JObject>();
        private readonly Dictionary<string, List<string>> sessions = new Dictionary<string, List<string>>();
        private readonly List<JObject> wall = new List<JObject>();
        private readonly Dictionary<string, JObject> lobbyRooms = new Dictionary<string, JObject>();
        private readonly Dictionary<string, Dictionary<string, JObject>> leaderboards = new Dictionary<string, Dictionary<string, JObject>>();
        private readonly Dictionary<string, HashSet<string>> badWords = new Dictionary<string, HashSet<string>>();
        private int lastId;

        /// <summary>
        /// Port 0 takes a free one; the data file (services.json) gives the starting state.
        /// </summary>
        public ServicesServer(int port = 0, string dataFile = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            BaseUrl = "http://127.0.0.1:" + port;
            ConfigStatus = "none";
            Banned = new HashSet<string>();
            Requests = new List<string>();
            Alerts = new List<JObject>();
            var data = dataFile == null ? new JObject() : JObject.Parse(File.ReadAllText(dataFile));
            AddProfileRoutes(data);
            Datacenters = (JArray)data["datacenters"] ?? new JArray();
            CrmSections = (JObject)data["crm"] ?? new JObject();
            ClientConfig = (JObject)data["client_config"] ?? new JObject();
            SocialEvents = (JArray)data["events"] ?? new JArray();
            AddOnlineRoutes(data);
            AddFriendRoutes();
            AddTrackingRoutes();
            AddGameCmdRoutes(data);
            AddArenaRoutes(data);
            AddRoutes();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public int Port { get; private set; }

        public string BaseUrl { get; private set; }

        /// <summary>
        /// The "status" the config reports (none, maintenance_block, instance_closed, …).
        /// </summary>
        public string ConfigStatus { get; set; }

        /// <summary>
        /// Usernames ("type:user") whose login reports a ban from everything.
        /// </summary>
        public HashSet<string> Banned { get; private set; }

        /// <summary>
        /// The alerts the alert stream sends, to everyone.
        /// </summary>
        public List<JObject> Alerts { get; private set; }

        /// <summary>
        /// The datacenters the environment switcher lists.
        /// </summary>
        public JArray Datacenters { get; set; }

        /// <summary>
        /// The CRM's sections by name ("standard"), as its operators set them.
        /// </summary>
        public JObject CrmSections { get; private set; }

        /// <summary>
        /// The eve_config's client settings (its "client_config" section): the groups the game reads by name.
        /// </summary>
        public JObject ClientConfig { get; private set; }

        /// <summary>
        /// The social events, each with its "id".
        /// </summary>
        public JArray SocialEvents { get; private set; }

        /// <summary>
        /// "METHOD /path?query" of every request, in order.
        /// </summary>
        public List<string> Requests { get; private set; }

        /// <summary>
        /// Every token handed out so far stops being accepted (401).
        /// </summary>
        public void ExpireTokens()
        {
            lock (state)
            {
                tokens.Clear();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private class Route
        {
            public string Method;
            public Regex Path;
            public Func<Call, Reply> Handle;
        }

        /// <summary>
        /// One request as the handlers see it: the path's groups, the query, and the body read as
        /// form fields or JSON.
        /// </summary>
        public class Call
        {
            public Match Match;
            public Dictionary<string, string> Query;
            public Dictionary<string, string> Form;
            public JToken Json;
            public byte[] Body;
            public string Authorization;
            public string ClientId;
            public string this[string group] { get { return Uri.UnescapeDataString(Match.Groups[group].Value); } }

            public string Field(string key)
            {
                string value;
                if (Form.TryGetValue(key, out value) || Query.TryGetValue(key, out value))
                {
                    return value;
                }
                var obj = Json as JObject;
                return obj != null && obj[key] != null ? obj[key].ToString() : null;
            }
        }

        public class Reply
        {
            public int Status = 200;
            public byte[] Body;
            public string ContentType = "application/json";
            public string ETag;
            /// <summary>
            /// For a stream: writes what follows the body, outside the state lock, until the client goes.
            /// </summary>
            public Action<Stream> Follow;

            public static Reply Json(JToken json, int status = 200)
            {
                return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(json.ToString()) };
            }

            public static Reply Error(int status, string message)
            {
                return Json(new JObject { { "error", message }, { "message", message } }, status);
            }
        }

        private void On(string method, string pattern, Func<Call, Reply> handle)
        {
            routes.Add(new Route { Method = method, Path = new Regex("^" + pattern + "$"), Handle = handle });
        }

        private string NextId(string prefix)
        {
            return prefix + Interlocked.Increment(ref lastId);
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                var request = context.Request;
                var path = request.Url.AbsolutePath;
                lock (state)
                {
                    Requests.Add(request.HttpMethod + " " + request.Url.PathAndQuery);
                }
                var call = Read(request);
                var route = routes.FirstOrDefault(r => r.Method == request.HttpMethod && r.Path.IsMatch(path));
                bool expired;
                lock (state)
                {
                    expired = call.Authorization != null && call.Authorization.StartsWith("Bearer ") && !tokens.ContainsKey(call.Authorization.Substring(7));
                }
                if (expired)
                {
                    reply = Reply.Error(401, "token expired");
                }
                else if (route == null)
                {
                    reply = Reply.Error(404, "no route for " + request.HttpMethod + " " + path);
                }
                else
                {
                    call.Match = route.Path.Match(path);
                    lock (state)
                    {
                        reply = route.Handle(call);
                    }
                }
            }
            catch (Exception e)
            {
                reply = Reply.Error(500, e.Message);
            }
            var response = context.Response;
            response.StatusCode = reply.Status;
            response.ContentType = reply.ContentType;
            response.Headers["Date"] = DateTime.UtcNow.ToString("R");
            if (reply.ETag != null)
            {
                response.Headers["ETag"] = reply.ETag;
            }
            response.SendChunked = reply.Follow != null;
            if (reply.Follow == null)
            {
                response.ContentLength64 = reply.Body.Length;
            }
            try
            {
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                reply.Follow?.Invoke(response.OutputStream);
                response.Close();
            }
            catch (Exception)
            {
                response.Abort();
            }
        }

        private static Call Read(HttpListenerRequest request)
        {
            var call = new Call
            {
                Query = Pairs(request.Url.Query.TrimStart('?')),
                Form = new Dictionary<string, string>(),
                Authorization = request.Headers["Authorization"],
                ClientId = request.Headers["X-Client-Id"],
            };
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                call.Body = memory.ToArray();
            }
            var text = Encoding.UTF8.GetString(call.Body);
            var type = request.ContentType ?? string.Empty;
            if (type.StartsWith("application/x-www-form-urlencoded"))
            {
                call.Form = Pairs(text);
            }
            else if (type.StartsWith("application/json") && text.Length > 0)
            {
                call.Json = JToken.Parse(text);
            }
            return call;
        }

        private static Dictionary<string, string> Pairs(string text)
        {
            var pairs = new Dictionary<string, string>();
            foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var at = pair.IndexOf('=');
                var key = Uri.UnescapeDataString((at < 0 ? pair : pair.Substring(0, at)).Replace('+', ' '));
                pairs[key] = at < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(at + 1).Replace('+', ' '));
            }
            return pairs;
        }

        private string UserOf(Call call)
        {
            string user = null;
            if (call.Authorization != null && call.Authorization.StartsWith("Bearer "))
            {
                tokens.TryGetValue(call.Authorization.Substring(7), out user);
            }
            return user;
        }

        private void AddRoutes()
        {
            // The environment switcher: the eve_config and the datacenters.
            On("GET", "/config/(?<client>[^/]+)", call =>
            {
                var services = new JObject();
                foreach (var name in new[] { "gameportal", "ads", "marketing", "ecommerce", "crm_iap", "tracking", "leaderboard", "alert", "config", "lobby", "lobby_https", "session", "message", "social", "asset", "game_stats" })
                {
                    services[name] = BaseUrl + "/" + name;
                }
                services["gameportal"] = BaseUrl;
                services["storage"] = BaseUrl;
                services["auth"] = BaseUrl + "/auth";
                services["matchmaker"] = BaseUrl + "/matchmaker";
                services["chat"] = BaseUrl + "/chat";
                services["lps"] = BaseUrl + "/lps";
                services["prefix_crm"] = BaseUrl + "/crm/";
                services["crm_required"] = call["client"];
                services["postfix_crm"] = "/" + (call.Query.ContainsKey("datacenter") ? call.Query["datacenter"] : "default");
                return Reply.Json(new JObject { { "services", services }, { "status", ConfigStatus }, { "project_id", 7 }, { "client_config", ClientConfig } });
            });
            On("GET", "/datacenters/(?<client>[^/]+)", call => Reply.Json(Datacenters));

            // Login: the first login of a username sets its password.
            On("POST", "/auth/authorize", call =>
            {
                // A client the config asks to upgrade is refused until it does.
                if (ConfigStatus == "upgrade_required")
                {
                    return Reply.Error(426, "upgrade required");
                }
                var user = call.Field("username");
                var password = call.Field("password") ?? string.Empty;
                string known;
                if (passwords.TryGetValue(user, out known) && known != password)
                {
                    return Reply.Error(401, "wrong password");
                }
                passwords[user] = password;
                var token = "token-" + NextId(string.Empty);
                tokens[token] = user;
                var bans = new JArray();
                if (Banned.Contains(user))
                {
                    bans.Add(new JObject { { "From", "all" }, { "AssetName", "ban" }, { "TextId", "BANNED_ALL" } });
                }
                return Reply.Json(new JObject
                {
                    { "access_token", token }, { "scope", call.Field("scope") },
                    { "fed_id", FedIdOf(call.Field("for_user") ?? user) }, { "silo", "main" }, { "banned_from", bans },
                });
            });

            // Clans, under the GamePortal's host.
            On("POST", "/clan", call =>
            {
                // A name is one clan's only.
                if (clans.Values.Any(c => string.Equals((string)c["clanName"], call.Field("clanName"), StringComparison.OrdinalIgnoreCase)))
                {
                    return Reply.Error(409, "Clan name already taken");
                }
                var clan = new JObject { { "clanId", NextId(string.Empty) }, { "memberCount", 1 } };
                foreach (var pair in call.Form)
                {
                    clan[pair.Key] = int.TryParse(pair.Value, out var number) ? (JToken)number : pair.Value;
                }
                clans[(string)clan["clanId"]] = clan;
                return Reply.Json(clan);
            });
            On("GET", "/clan/(?<id>[^/]+)", call => clans.TryGetValue(call["id"], out var clan) ? Reply.Json(clan) : Reply.Error(640, "Clan ID Incorrect"));
            On("DELETE", "/clan/(?<id>[^/]+)", call => clans.Remove(call["id"]) ? Reply.Json(new JObject()) : Reply.Error(640, "Clan ID Incorrect"));
            On("POST", "/clan/(?<id>[^/]+)", call =>
            {
                if (!clans.TryGetValue(call["id"], out var clan))
                {
                    return Reply.Error(640, "Clan ID Incorrect");
                }
                var field = call.Field("clanField");
                if (field == null)
                {
                    // An edit: the fields sent replace the clan's.
                    foreach (var pair in call.Form)
                    {
                        clan[pair.Key] = int.TryParse(pair.Value, out var number) ? (JToken)number : pair.Value;
                    }
                    return Reply.Json(clan);
                }
                if (clan[field] == null)
                {
                    // A field the clan does not hold itself (the game's "level") is one of its custom params.
                    var text = clan.Value<string>("customParams") ?? string.Empty;
                    var custom = text.TrimStart().StartsWith("{") ? JObject.Parse(text) : new JObject();
                    custom[field] = (custom.Value<int?>(field) ?? 0) + int.Parse(call.Field("clanFieldIncrementBy"));
                    clan["customParams"] = custom.ToString(Newtonsoft.Json.Formatting.None);
                    return Reply.Json(clan);
                }
                clan[field] = (clan.Value<int?>(field) ?? 0) + int.Parse(call.Field("clanFieldIncrementBy"));
                return Reply.Json(clan);
            });
            On("GET", "/clans", call => Reply.Json(new JObject { { "clans", Page(Clans(call), call) } }));
            On("GET", "/clans/search/(?<keywords>[^/]+)", call =>
                Reply.Json(Page(Clans(call).Where(c => ((string)c["clanName"] ?? string.Empty).IndexOf(call["keywords"], StringComparison.OrdinalIgnoreCase) >= 0), call)));
            On("GET", "/clans/(matchmaking|recommendation)", call =>
            {
                var score = int.TryParse(call.Field("score"), out var s) ? s : 0;
                return Reply.Json(Page(Clans(call).OrderBy(c => Math.Abs((c.Value<int?>("score") ?? 0) - score)), call));
            });

            // Chat: joining a channel gives the room's command and listen URLs and makes the player one of its listeners.
            On("POST", "/chat/(?<channel>[^/]+)", call =>
            {
                var channel = call["channel"] == "private_room" ? "private/" + call.Field("room") : call["channel"];
                channels[channel] = (channels.TryGetValue(channel, out var count) ? count : 0) + 1;
                var room = BaseUrl + "/chat/rooms/" + Uri.EscapeDataString(channel) + "/" + call.Field("language");
                ChatListeners(channel + "/" + call.Field("language")).TryAdd(UserOf(call) ?? string.Empty, new List<JObject>());
                return Reply.Json(new JObject
                {
                    { "cmd_url", room + "/cmd" }, { "listen_url", room + "/listen" }, { "status", "enabled" },
                    { "send_quota", 5 }, { "quota_period", 10 }, { "reconnect_key", call.Field("reconnectKey") ?? NextId("rk") },
                    { "num_members", channels[channel] }, { "motd", "welcome to " + channel },
                });
            });
            // A room's listeners: each one's listen call takes the messages sent to the room since its last
            // call, waiting a while for one when there are none.
            On("GET", "/chat/rooms/(?<channel>[^/]+)/(?<language>[^/]*)/listen", call =>
            {
                var user = UserOf(call) ?? string.Empty;
                var listeners = ChatListeners(call["channel"] + "/" + call["language"]);
                if (!listeners.TryGetValue(user, out var queue))
                    listeners[user] = queue = new List<JObject>();
                if (queue.Count == 0)
                    Monitor.Wait(state, TimeSpan.FromSeconds(2));
                var messages = new JArray(queue);
                queue.Clear();
                return Reply.Json(new JObject { { "messages", messages } });
            });
            // A message sent to a room goes to its listeners, the sender included (a client lists its own
            // message as the room relays it back), the room language's bad words starred.
            On("POST", "/chat/rooms/(?<channel>[^/]+)/(?<language>[^/]*)/cmd", call =>
            {
                var user = UserOf(call) ?? string.Empty;
                var message = new JObject
                {
                    { "id", NextId("chat-") }, { "type", call.Field("type") ?? "MESG" }, { "msg", Starred(BadWords(call["language"]), call.Field("msg") ?? string.Empty) },
                    { "sent", DateTimeOffset.UtcNow }, { "sender", new JObject { { "credential", user }, { "nickname", user.Substring(user.IndexOf(':') + 1) } } },
                };
                foreach (var listener in ChatListeners(call["channel"] + "/" + call["language"]))
                    listener.Value.Add(message);
                Monitor.PulseAll(state);
                return Reply.Json(message);
            });
            // Closing the player's chat connection ends its listening in every room: a listen call still
            // waiting ends now with what came before; what comes after goes to the player's next join.
            On("DELETE", "/chat/close", call =>
            {
                foreach (var listeners in chatListeners.Values)
                    listeners.Remove(UserOf(call) ?? string.Empty);
                Monitor.PulseAll(state);
                return Reply.Json(new JObject());
            });
            On("GET", "/chat/latency", call => Reply.Json(new JObject { { "time", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() } }));

            // Matchmaker rooms.
            On("POST", "/matchmaker/(?<what>rooms/server|findorcreate|update)", call =>
            {
                var body = (JObject)call.Json;
                JObject room;
                var type = (string)body["match_type"];
                if (call["what"] == "rooms/server")
                {
                    room = NewRoom(type, body);
                }
                else
                {
                    // A team (joins: its players) goes into one room with room for all of it.
                    var joins = body.Value<int?>("joins") ?? 1;
                    room = rooms.Values.FirstOrDefault(r => (string)r["server_type"] == type && (int)r["member_count"] + joins <= (int)r["capacity"]);
                    if (room == null)
                    {
                        room = NewRoom(type, body);
                    }
                    else if (call["what"] == "findorcreate")
                    {
                        room["member_count"] = (int)room["member_count"] + joins;
                    }
                    if (body["score"] != null)
                    {
                        room["matchmake_score"] = body["score"];
                    }
                    // The room lists its users as they joined it, each under the user info it joined with.
                    if (call["what"] == "findorcreate" && body["user"] != null)
                    {
                        ((JArray)room["users"]).Add(body["user"]);
                    }
                }
                return Reply.Json(new JObject { { "room", room } });
            });
            On("POST", "/matchmaker/rooms/list", call =>
            {
                var body = (JObject)call.Json;
                var list = rooms.Values.Where(r => (string)r["server_type"] == (string)body["match_type"]).Take(body.Value<int?>("limit") ?? 10);
                return Reply.Json(new JObject { { "rooms", new JArray(list) } });
            });
            On("GET", "/search/status", call => Reply.Json(new JObject
            {
                { "match_type", call.Field("match_type") }, { "rooms", rooms.Values.Count(r => (string)r["server_type"] == call.Field("match_type")) },
            }));

            // holos-sessions and the wall, under the "lps" service.
            On("POST", "/lps/holos-sessions/json", call =>
            {
                var body = (JObject)call.Json;
                var type = (string)body["session_type"] ?? "default";
                var user = UserOf(call);
                if (user == null)
                {
                    return Reply.Error(401, "no player");
                }
                if (!sessions.TryGetValue(type, out var members))
                {
                    sessions[type] = members = new List<string>();
                }
                if ((string)body["njwc"] == "join-session")
                {
                    members.Add(user);
                    return Reply.Json(new JObject { { "result", string.Join(",", members.Select(m => m.Substring(0, m.IndexOf(':')) + "," + m.Substring(m.IndexOf(':') + 1) + "," + type)) } });
                }
                members.Remove(user);
                return Reply.Json(new JObject { { "result", new JObject { { "id", type }, { "server_type", type }, { "member_count", members.Count } } } });
            });
            On("POST", "/lps/wall/json", call =>
            {
                var body = (JObject)call.Json;
                if (((string)body["njwc"]).StartsWith("post-wall"))
                {
                    wall.Add(new JObject
                    {
                        { "id", NextId("post-") }, { "text", body["text"] }, { "language", body["language"] }, { "target_id", body["id"] },
                        { "creation", DateTimeOffset.UtcNow }, { "votes", 0 },
                    });
                    return Reply.Json(new JObject());
                }
                return Reply.Json(new JArray(wall.Where(p => (string)p["target_id"] == (string)body["id"]).Reverse().Take(body.Value<int?>("nb") ?? 10)));
            });

            // Storage: plists and blobs, by user and scope.
            On("GET", "/ba/storage/v1/profile/(?<user>[^/]+)/(?<section>[^/]+)", call =>
            {
                var key = "profile/" + call["user"] + "/" + call["section"];
                return new Reply { Body = storage.TryGetValue(key, out var data) ? data : Encoding.UTF8.GetBytes("{}"), ETag = "\"" + key.Length + "\"" };
            });
            On("GET", "/ba/storage/v1/(?<key>(plist|blob)/.+)", call =>
            {
                var key = call["key"];
                if (storage.TryGetValue(key, out var data))
                {
                    return new Reply { Body = data, ContentType = "application/octet-stream" };
                }
                var prefix = key.TrimEnd('/') + "/";
                var entries = storage.Keys.Where(k => k.StartsWith(prefix)).Select(k => k.Substring(prefix.Length)).ToList();
                return entries.Count > 0 ? Reply.Json(new JArray(entries)) : Reply.Error(404, "no entry " + key);
            });
            On("PUT", "/ba/storage/v1/(?<key>(plist|blob)/.+)", call =>
            {
                storage[call["key"]] = call.Body;
                return Reply.Json(new JObject { { "key", call["key"] }, { "size", call.Body.Length } });
            });
            On("DELETE", "/ba/storage/v1/(?<key>(plist|blob)(/.*)?)", call =>
            {
                var removed = storage.Keys.Where(k => k.StartsWith(call["key"])).ToList();
                removed.ForEach(k => storage.Remove(k));
                return Reply.Json(new JObject { { "deleted", removed.Count } });
            });

            // The lobby: one URL, the command named by the body's "cmd".
            On("POST", "/lobby", call =>
            {
                var command = JObject.Parse(Encoding.UTF8.GetString(call.Body));
                var id = (string)command["roomId"];
                JObject room = null;
                if (id != null)
                {
                    lobbyRooms.TryGetValue(id, out room);
                }
                switch ((string)command["cmd"])
                {
                    case "createRoom":
                    case "createRoomDedicatedServer":
                        id = string.IsNullOrEmpty(id) ? NextId("lobby-room-") : id;
                        room = new JObject { { "roomId", id }, { "roomInfo", command["roomInfo"] ?? new JObject() }, { "users", new JArray() }, { "reservations", command["reservationCodes"] ?? new JArray() } };
                        lobbyRooms[id] = room;
                        return Reply.Json(room);
                    case "sysMgmt/rooms":
                        return Reply.Json(new JObject { { "rooms", new JArray(lobbyRooms.Values) } });
                }
                if (room == null)
                {
                    return Reply.Error(404, "no room " + id);
                }
                // The caller, by the federation id of the user its token names.
                var user = UserOf(call);
                var member = ((JArray)room["users"]).FirstOrDefault(u => user != null && (string)u["credential"] == FedIdOf(user));
                var reservations = (JArray)room["reservations"];
                var codes = command["reservationCodes"]?.Values<string>().ToList() ?? new List<string> { (string)command["reservationCode"] };
                switch ((string)command["cmd"])
                {
                    case "getRoom":
                        break;
                    case "joinRoom":
                        ((JArray)room["users"]).Add(new JObject { { "credential", command["credential"] }, { "fedId", command["credential"] }, { "roomUserInfo", command["roomUserInfo"] } });
                        break;
                    case "leaveRoom":
                        member?.Remove();
                        break;
                    case "mergeRoomInfo":
                        ((JObject)room["roomInfo"]).Merge(command["roomInfo"]);
                        break;
                    case "mergeRoomUserInfo":
                        if (member == null)
                        {
                            return Reply.Error(404, "not in room " + id);
                        }
                        ((JObject)member["roomUserInfo"]).Merge(command["roomUserInfo"]);
                        break;
                    case "reserve":
                        codes.Where(c => !reservations.Any(r => (string)r == c)).ToList().ForEach(c => reservations.Add(c));
                        break;
                    case "releaseReservation":
                        reservations.Where(r => codes.Contains((string)r)).ToList().ForEach(r => r.Remove());
                        // Told not to keep it alive, a room left with no one goes.
                        if (command.Value<bool?>("keepRoomAlive") == false && reservations.Count == 0 && !room["users"].Any())
                        {
                            lobbyRooms.Remove(id);
                        }
                        break;
                    case "deleteRoom":
                        lobbyRooms.Remove(id);
                        break;
                    default:
                        return Reply.Error(400, "unknown command " + command["cmd"]);
                }
                return Reply.Json(room);
            });

            // Alerts: a stream of the asked types, one JSON object a line: the queued ones, then each
            // one queued later, until the client goes.
            On("GET", "/alert/alerts", call =>
            {
                var types = call.Query.Keys.Contains("type") ? call.Query["type"] : null;
                var user = UserOf(call);
                Func<IEnumerable<JObject>, string> lines = alerts => string.Concat(alerts.Where(a => (types == null || (string)a["type"] == types) && (a["to"] == null || (string)a["to"] == user)).Select(a => a.ToString(Newtonsoft.Json.Formatting.None) + "\n\n"));
                int sent = Alerts.Count;
                return new Reply { Body = Encoding.UTF8.GetBytes(lines(Alerts)), ContentType = "application/x-ndjson", Follow = stream =>
                {
                    while (listener.IsListening)
                    {
                        Thread.Sleep(100);
                        string more;
                        lock (state)
                        {
                            more = lines(Alerts.Skip(sent));
                            sent = Alerts.Count;
                        }
                        // A blank line when there is none: the reader skips it, and a client gone is found.
                        var bytes = Encoding.UTF8.GetBytes(more.Length > 0 ? more : "\n");
                        stream.Write(bytes, 0, bytes.Length);
                        stream.Flush();
                    }
                } };
            });

            // Profanity (NP_PROFANITY_MANAGEMENT_SERVICE_URL): words by language, a filter.
            On("GET", "/api/v1", call =>
            {
                var languages = new JObject();
                foreach (var language in badWords.Keys)
                {
                    languages[language] = new JObject { { "list", new JArray(badWords[language]) }, { "unlist", new JArray() } };
                }
                return Reply.Json(new JObject { { "enabled", true }, { "languages", languages } });
            });
            On("POST", "/api/v1/profanity/words", call =>
            {
                var language = call.Field("language");
                if (!badWords.TryGetValue(language, out var words))
                {
                    badWords[language] = words = new HashSet<string>();
                }
                if ((bool)call.Json["is_bad_word"])
                {
                    words.Add(call.Field("word").ToLowerInvariant());
                }
                else
                {
                    words.Remove(call.Field("word").ToLowerInvariant());
                }
                return Reply.Json(new JObject());
            });
            On("POST", "/api/v1/profanity/bad_word/query", call =>
                BadWords(call.Field("language")).Contains(call.Field("word").ToLowerInvariant()) ? Reply.Json(new JObject { { "bad_word", true } }) : Reply.Error(404, "not a bad word"));
            On("POST", "/api/v1/profanity/filter", call =>
            {
                var words = BadWords(call.Field("language"));
                var message = call.Field("message");
                var filtered = Starred(words, message);
                return Reply.Json(new JObject { { "filtered_message", new JObject
                {
                    { "language", call.Field("language") }, { "hasBadWords", filtered != message }, { "unfiltered", message }, { "filtered", filtered },
                } } });
            });

            // CRM sections, under the URL the config composes: the section as set, with whom it was
            // asked for; the ETag follows its content.
            On("GET", "/crm/(?<client>[^/]+)/(?<dc>[^/]+)/(?<section>[^/]+)", call =>
            {
                if (!(CrmSections[call["section"]] is JObject stored))
                {
                    return Reply.Error(404, "no CRM section " + call["section"]);
                }
                var section = (JObject)stored.DeepClone();
                section["client"] = call["client"];
                section["datacenter"] = call["dc"];
                section["credential"] = call.Field("credential");
                return new Reply { Body = Encoding.UTF8.GetBytes(section.ToString()), ETag = "\"" + stored.ToString().GetHashCode().ToString("x") + "\"" };
            });

            // Leaderboards: entries by name ("me" is the caller), ranked by score.
            On("POST", "/leaderboard/leaderboards/(?<board>[^/]+)/entries/(?<entry>[^/]+)", call =>
            {
                var board = Board(call["board"]);
                var name = call["entry"] == "me" ? UserOf(call) : call["entry"];
                if (name == null)
                {
                    return Reply.Error(401, "no player");
                }
                var score = int.Parse(call.Field("score"));
                var replace = call.Field("replace_when");
                if (board.TryGetValue(name, out var entry))
                {
                    var old = (int)entry["score"];
                    if (replace == "higher" && score <= old || replace == "lower" && score >= old)
                    {
                        return Reply.Json(new JObject { { "leaderboardEntry", entry } });
                    }
                }
                board[name] = entry = new JObject { { "name", name }, { "score", score }, { "displayName", call.Field("display_name") } };
                return Reply.Json(new JObject { { "leaderboardEntry", entry } });
            });
            On("GET", "/leaderboard/leaderboards/(?<board>[^/]+)/entries/me", call =>
                Board(call["board"]).TryGetValue(UserOf(call) ?? string.Empty, out var entry) ? Reply.Json(new JObject { { "leaderboardEntry", Ranked(call["board"]).First(e => (string)e["name"] == (string)entry["name"]) } }) : Reply.Error(404, "no entry"));
            On("GET", "/leaderboard/leaderboards/(?<board>[^/]+)/entries", call =>
            {
                var ranked = Ranked(call["board"]);
                var me = ranked.FirstOrDefault(e => (string)e["name"] == UserOf(call));
                return Reply.Json(new JObject { { "entries", Page(ranked, call) }, { "myEntry", me }, { "totalEntries", ranked.Count } });
            });
            On("DELETE", "/leaderboard/leaderboards/(?<board>[^/]+)", call => leaderboards.Remove(call["board"]) ? Reply.Json(new JObject()) : Reply.Error(404, "no leaderboard"));

            // Social profiles (NP_SOCIAL_PROFILE_SERVICE_URL), by the base64url credential.
            On("GET", "/api/v1/game/(?<who>[^/]+)/api/profile/me", call => Reply.Json(SocialProfile(call["who"])));
            On("POST", "/api/v1/game/(?<who>[^/]+)/api/profile/(?<what>name|status_line)", call =>
            {
                var profile = SocialProfile(call["who"]);
                if (call["what"] == "name")
                {
                    profile["name"] = call.Field("name");
                }
                else
                {
                    profile["status_line"] = call.Field("message");
                }
                profile["updated_at"] = DateTime.UtcNow.ToString("o");
                return Reply.Json(profile);
            });

            // Social events by id; a list asked for holds the known ones (all, when no id is asked).
            On("GET", "/api/v1/events/(?<id>[^/]+)", call => SocialEvent(call["id"]) is JToken found ? Reply.Json(found) : Reply.Error(404, "no event " + call["id"]));
            On("GET", "/api/v1/events", call => call.Query.Any(q => q.Key.StartsWith("event_ids")) ?
                Reply.Json(new JArray(call.Query.Where(q => q.Key.StartsWith("event_ids")).SelectMany(q => q.Value.Split(',')).Select(SocialEvent).Where(e => e != null))) :
                Reply.Json(new JArray(SocialEvents)));

            // The game portal's classic query: the customer care tickets of who asked (their
            // messages: 1 the player's, 2 an agent's), else answers what it was asked, with who asked.
            On("POST", "/api/v1/query/classic", call => TicketQuery(call) ?? Reply.Json(new JObject
            {
                { "q", call.Json["q"] }, { "lang", call.Json["lang"] }, { "authorized", call.Json.Value<string>("token") != null && tokens.ContainsKey((string)call.Json["token"]) },
                { "cred", call.Json["pf"]?["cred"]?["StringValue"] },
            }));

            // BanTool campaigns.
            On("POST", "/v2.0/0/BanTool/campaign", call =>
            {
                var campaign = new JObject { { "id", NextId("campaign-") } };
                foreach (var pair in call.Form)
                {
                    campaign[pair.Key] = pair.Value;
                }
                campaigns[(string)campaign["id"]] = campaign;
                return Reply.Json(campaign);
            });
            On("GET", "/v2.0/0/BanTool/campaign/search", call => Reply.Json(new JArray(campaigns.Values)));
            On("GET", "/v2.0/0/BanTool/campaign/(?<id>[^/]+)", call => campaigns.TryGetValue(call["id"], out var c) ? Reply.Json(c) : Reply.Error(404, "no campaign"));
        }

        private readonly List<JObject> tickets = new List<JObject>();

        /// <summary>
        /// An agent answers the ticket of that id, as the customer care operators do.
        /// </summary>
        public void AnswerTicket(string id, string text)
        {
            lock (state)
            {
                var ticket = tickets.First(t => (string)t["tid"] == id);
                ((JArray)ticket["messages"]).Add(new JObject { { "msg", text }, { "category", 2 }, { "createtime", DateTime.UtcNow.ToString("o") } });
                ticket["modifytime"] = DateTime.UtcNow.ToString("o");
            }
        }

        private Reply TicketQuery(Call call)
        {
            Func<string, string> field = name => (string)call.Json["pf"]?[name]?["StringValue"];
            var ticket = tickets.FirstOrDefault(t => (string)t["tid"] == field("ticketId"));
            var now = DateTime.UtcNow.ToString("o");
            switch ((string)call.Json["q"])
            {
                case "CreateTicket":
                    ticket = new JObject
                    {
                        { "tid", NextId("ticket-") }, { "owner", field("cred") }, { "status", 0 }, { "category", field("category") }, { "problem", field("problem") },
                        { "star", 0 }, { "createtime", now }, { "modifytime", now },
                        { "messages", new JArray(new JObject { { "msg", field("comment") }, { "category", 1 }, { "createtime", now } }) },
                    };
                    tickets.Add(ticket);
                    break;
                case "ListTickets":
                    return Reply.Json(new JObject { { "result", new JArray(tickets.Where(t => (string)t["owner"] == field("cred"))) } });
                case "ReplyTicket":
                    ((JArray)ticket?["messages"])?.Add(new JObject { { "msg", field("comment") }, { "category", 1 }, { "createtime", now } });
                    break;
                case "CloseTicket":
                    if (ticket != null)
                        ticket["status"] = 1;
                    break;
                case "RateTicket":
                    if (ticket != null)
                        ticket["star"] = int.Parse(field("star"));
                    break;
                default:
                    return null;
            }
            return ticket == null || (string)ticket["owner"] != field("cred") ? Reply.Error(404, "no ticket " + field("ticketId")) : Reply.Json(new JObject { { "result", ticket } });
        }

        private readonly Dictionary<string, JObject> socialProfiles = new Dictionary<string, JObject>();
        private readonly Dictionary<string, string> fedIds = new Dictionary<string, string>();

        /// <summary>
        /// Each username gets the next federation id the first time it is seen.
        /// </summary>
        private string FedIdOf(string user)
        {
            if (!fedIds.TryGetValue(user, out var fedId))
            {
                fedIds[user] = fedId = "fed_id:" + (1000 + fedIds.Count);
            }
            return fedId;
        }

        private JToken SocialEvent(string id)
        {
            return SocialEvents.FirstOrDefault(e => (string)e["id"] == id);
        }

        private JObject SocialProfile(string who)
        {
            if (!socialProfiles.TryGetValue(who, out var profile))
            {
                var created = DateTime.UtcNow.ToString("o");
                socialProfiles[who] = profile = new JObject
                {
                    { "id", NextId("profile-") }, { "platform_thid", who }, { "name", null }, { "created_at", created }, { "updated_at", created }, { "deleted", false },
                };
            }
            return profile;
        }

        private Dictionary<string, JObject> Board(string name)
        {
            if (!leaderboards.TryGetValue(name, out var board))
            {
                leaderboards[name] = board = new Dictionary<string, JObject>();
            }
            return board;
        }

        private List<JObject> Ranked(string name)
        {
            var rank = 0;
            return Board(name).Values.OrderByDescending(e => (int)e["score"]).Select(e => new JObject(e) { ["rank"] = ++rank }).ToList();
        }

        private static string Starred(HashSet<string> words, string message)
        {
            return string.Join(" ", message.Split(' ').Select(w => words.Contains(w.ToLowerInvariant()) ? new string('*', w.Length) : w));
        }

        private Dictionary<string, List<JObject>> ChatListeners(string room)
        {
            if (!chatListeners.TryGetValue(room, out var listeners))
                chatListeners[room] = listeners = new Dictionary<string, List<JObject>>();
            return listeners;
        }

        private HashSet<string> BadWords(string language)
        {
            return badWords.TryGetValue(language ?? string.Empty, out var words) ? words : new HashSet<string>();
        }

        private JObject NewRoom(string type, JObject body)
        {
            var room = new JObject
            {
                { "id", NextId("room-") }, { "name", type }, { "server_type", type }, { "capacity", body.Value<int?>("fill") ?? 10 },
                { "member_count", body.Value<int?>("joins") ?? 1 }, { "users", new JArray() },
                // Only a game server that registers its room (with its port) is behind it; no server is launched here for
                // a room a client makes, which has no address.
                { "controller_host", body["port"] != null ? (string)body["host_name"] ?? "127.0.0.1" : null }, { "controller_port", body.Value<int?>("port") },
            };
            rooms[(string)room["id"]] = room;
            return room;
        }

        private IEnumerable<JObject> Clans(Call call)
        {
            var category = call.Field("category");
            return clans.Values.Where(c => string.IsNullOrEmpty(category) || (string)c["clanCategory"] == category);
        }

        private static JArray Page(IEnumerable<JObject> items, Call call)
        {
            var offset = int.TryParse(call.Field("offset"), out var o) ? o : 0;
            var limit = int.TryParse(call.Field("limit"), out var l) ? l : 100;
            return new JArray(items.Skip(offset).Take(limit));
        }
    }
}
