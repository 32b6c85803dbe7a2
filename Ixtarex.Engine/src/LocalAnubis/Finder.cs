/*
 * Answers HTTP requests that find or create game rooms. Finder passes a FinderHTTPMessageHandler,
 * host and port to its HTTPServer base. The handler sends "/rooms" requests to FinderByName or
 * Automatch according to the "type" query value. Both handlers build a Room from the query string
 * and stamp it with the session's room key and global server data before handing it to the Lobby.
 * ConsumeRequest then writes the string the handler returned as the response body.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis {
	public class Finder : HTTPServer {
		public string PublicHost { get; } = "localhost";
		/// <summary>
		/// The defaults of 1234 and "localhost" are replaced by the constructor's arguments, so
		/// these report the same host and port the base server was given.
		/// </summary>
		public int PublicPort { get; private set; } = 1234;
		
        private int _RequestCount = 0;

        public Finder(Ixtarex.OnlinePlatform.Session session, Lobby lobby, string host, int port)
            : base(new FinderHTTPMessageHandler(session, lobby), port, host) {
            PublicHost = host;
            PublicPort = port;
        }
	}

    public partial class FinderHTTPMessageHandler : HTTPServerMessageHandler {
        /// <summary>
        /// The session is kept for its RoomKey and the lobby does the finding and matching, so both
        /// must be set before any request arrives.
        /// </summary>
        public FinderHTTPMessageHandler(Ixtarex.OnlinePlatform.Session session, Lobby lobby) {
            Session = session;
            Lobby = lobby;
        }

        protected Ixtarex.OnlinePlatform.Session Session { get; set; }
        protected Lobby Lobby { get; set; }

        public async Task ConsumeRequest(HttpListenerContext context, CancellationToken ct) {
            await Loop.InterruptForYieldExecution();
            string responseString = Strings.Empty;

            // The leading empty segment is skipped. "/rooms" gives ["rooms"] and "/" gives [""],
            // so path[0] always exists.
            var        path = context.Request.Url.AbsolutePath.Split('/').Skip(1).ToArray();
            // Each query-string key is copied with its value into the project's
            // NameValueCollection, which both handlers read by name.
            var       query = new Ixtarex.Util.NameValueCollection().Concat(context.Request.QueryString.AllKeys.Select(k => new KeyValuePair<string, string>(k, context.Request.QueryString[k])));
            // An unknown path or type leaves the response body empty.
            switch(path[0]) {
                case "rooms":
                    var callType = query["type"];
                    switch(callType) {
                        case "findJoinByName":
                            var user = await FinderByName(query, ct);
                            // The body is whatever the returned RoomUser's ToString produces.
                            responseString = user.ToString();
                            break;
                        case "automatch":
                            // Automatch also gets the context because it reads the request's port
                            // to build the server host.
                            var userAutomatch = await Automatch(query, context, ct);
                            responseString = userAutomatch.ToString();
                            break;
                    }
                    break;
            }

            // Disposing the writer closes the output stream, which ends the response. The body is
            // written as UTF-8.
            using(var writer = new StreamWriter(context.Response.OutputStream, Strings.utf8)) await writer.WriteAsync(responseString);
        }

        /// <summary>
        /// Builds a Room from the query and asks the Lobby to join the room named by the "code"
        /// parameter.
        /// </summary>
        public async Task<RoomUser> FinderByName(Ixtarex.Util.NameValueCollection query, CancellationToken cancellationToken) {
            var newRoom = new Room();
            // Options are applied only when present and parseable; otherwise the Room keeps its
            // defaults.
            if(query["minimized"] == "true")
                newRoom.Minimized = true;
            // Only the exact string "true" sets the option. Values such as "True" or "1" leave the
            // default.
            if(query["saveToCollection"] == "true")
                newRoom.SaveToCollection = true;
            // For example, maxUsers=8 sets MaxUsers to 8, while maxUsers=eight fails TryParse and
            // leaves it unchanged.
            if(int.TryParse(query["maxUsers"], out int maxUsers))
                newRoom.MaxUsers = maxUsers;
            if(int.TryParse(query["limitedSlots"], out int limitedSlots))
                newRoom.LimitedSlots = limitedSlots;
            // Any parsed int is cast, so a value such as 5 becomes a RoomFlags value even if it
            // matches no single named flag.
            if(int.TryParse(query["flags"], out int flags))
                newRoom.Flags = ((Room.RoomFlags)flags);

            TagsObject tags = null;
            if(query["tags"] != null) {
                // Malformed JSON in "tags" throws here, before any request is sent.
                tags = JsonConvert.DeserializeObject<TagsObject>(query["tags"]);
            }
            if(query["minimized"] == "true")
                newRoom.Minimized = true;
            if(int.TryParse(query["maxUsers"], out int maxU))
                newRoom.MaxUsers = maxU;
            if(int.TryParse(query["limitedSlots"], out int lSlots))
                newRoom.LimitedSlots = lSlots;
            if(int.TryParse(query["flags"], out int f))
                newRoom.Flags = ((Room.RoomFlags)f);

            // Name, user id, type and game name are copied from the query as given.
            newRoom.Name       = query["roomName"];
            newRoom.UserId     = query["userId"];
            newRoom.Type       = query["name"];
            // The key comes from the session. The password is always set empty for rooms built
            // here.
            newRoom.Key        = Session.RoomKey;
            newRoom.Password   = string.Empty;
            newRoom.GameName   = query["gameName"];
            newRoom.Tags       = tags;
            // A 6-character code drawn from a 26-symbol alphabet gives 26^6 = 308,915,776 possible
            // codes.
            newRoom.Code       = new RandomGenerator().RandomString(6, "23456789BCDFGHJKMNPQRTVWXY");

            // These three values are read from global data on each call, so every room built here
            // carries the server index, online-services value and stack id of this process.
            newRoom.AnubisIndex = Global.Data.Int32("ANUBIS_SERVER_NUMBER");
            newRoom.OnlineServices = Global.Data.String("IXTAREX_ONLINE_SERVICES");
            newRoom.StackID = Global.Data.String("ANUBIS_STACK_ID");

            // The "code" parameter names the room to join.
            return await Task.FromResult(Lobby.FindJoinByName(newRoom, query["code"]));
        }

        /// <summary>
        /// Builds the same Room as FinderByName, but without a code to join. It asks the Lobby to
        /// match by filters and returns JSON text or an empty string.
        /// </summary>
        public async Task<string> Automatch(Ixtarex.Util.NameValueCollection query, HttpListenerContext context, CancellationToken cancellationToken) {
            var newRoom = new Room();
            if(query["minimized"] == "true")
                newRoom.Minimized = true;
            if(query["saveToCollection"] == "true")
                newRoom.SaveToCollection = true;
            if(int.TryParse(query["maxUsers"], out int maxUsers))
                newRoom.MaxUsers = maxUsers;
            if(int.TryParse(query["limitedSlots"], out int limitedSlots))
                newRoom.LimitedSlots = limitedSlots;
            if(int.TryParse(query["flags"], out int flags))
                newRoom.Flags = ((Room.RoomFlags)flags);

            TagsObject tags = null;
            if(query["tags"] != null) {
                // As in FinderByName, malformed JSON in "tags" throws before the Lobby is called.
                tags = JsonConvert.DeserializeObject<TagsObject>(query["tags"]);
            }

            newRoom.Name       = query["roomName"];
            newRoom.UserId     = query["userId"];
            newRoom.Type       = query["name"];
            newRoom.Key        = Session.RoomKey;
            newRoom.Password   = string.Empty;
            newRoom.GameName   = query["gameName"];
            newRoom.Tags       = tags;
            // The room still gets a fresh random code, even though no "code" parameter is read on
            // this path.
            newRoom.Code       = new RandomGenerator().RandomString(6, "23456789BCDFGHJKMNPQRTVWXY");

            newRoom.AnubisIndex = Global.Data.Int32("ANUBIS_SERVER_NUMBER");
            newRoom.OnlineServices = Global.Data.String("IXTAREX_ONLINE_SERVICES");
            newRoom.StackID = Global.Data.String("ANUBIS_STACK_ID");

            // Automatch sends no code. Matching is driven by the automatch tags of the query: a JSON
            // object of filter names and values.
            var user = Lobby.Automatch(newRoom, AutomatchSettings.fromTags(query["automatchTags"]).Filters);

            // Without a room, the caller receives an empty string rather than JSON.
            if(user?.Room != null) {
                // Port 80 is left off the host. Port 8080 gives the public host followed by
                // ":8080".
                user.Room.ServerHost = Global.Data.String("ANUBIS_PUBLIC_HOST") + (context.Request.Url.Port == 80 ? Strings.Empty : (":" + context.Request.Url.Port));
                // ServerHost is set just before serializing, so the room JSON includes the
                // adjusted host.
                var room = user.Room.ToJSON();
                room["users"] = RoomUsersToJSON(user.Room);
                var obj = new JObject();
                // Response shape is {"code":"REQ_OK","res":room}, with the room's users under
                // "users".
                obj["code"] = "REQ_OK";
                obj["res"] = room;

                // JObject.ToString produces indented JSON text.
                return obj.ToString();
            } else
                return Strings.Empty;
        }
    }
}
