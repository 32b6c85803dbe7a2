using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// The rooms of the lobby: the finder puts users in them, a user's lobby connection logs in to
    /// its room, and the controller asks after them.
    /// </summary>
    public partial class Lobby
    {
        private int nextRoomId;

        public Lobby(Session session, IPAddress host, int port, int backlog)
            : base(session, host, port, backlog)
        {
            _rooms = new List<Room>();
        }

        /// <summary>
        /// The room launched last, and the game config it was launched with.
        /// </summary>
        public Room ActiveRoom { get; private set; }
        public GameConfig CurrentGameConfig { get; private set; }

        /// <summary>
        /// Puts a user in the room whose code it was given, or in the room asked for when none
        /// has that code (or none was given).
        /// </summary>
        public RoomUser FindJoinByName(Room request, string code)
        {
            lock (ConnectionLocker)
            {
                var room = code == null ? null : _rooms.Find(r => r.Code == code && r.CanJoin());
                return Join(room ?? AddRoom(request, RoomActionType.CreateRoom), request.UserId);
            }
        }

        /// <summary>
        /// Puts a user in the first open room of the same type and game that passes the filters,
        /// or in the room asked for when there is none.
        /// </summary>
        public RoomUser Automatch(Room request, IDictionary<string, string> filters)
        {
            lock (ConnectionLocker)
            {
                var room = _rooms.Find(r => r.Type == request.Type && r.GameName == request.GameName
                    && !r.Flags.HasFlag(Room.RoomFlags.Private) && r.CanJoin() && BaseFilter.Matches(r.ToJSON(), filters));
                return Join(room ?? AddRoom(request, RoomActionType.Automatch), request.UserId);
            }
        }

        private Room AddRoom(Room room, RoomActionType action)
        {
            room.Id = (RoomIdPrefix ?? "room") + (++nextRoomId);
            room.RoomActionType = action;
            _rooms.Add(room);
            return room;
        }

        private RoomUser Join(Room room, string userId)
        {
            var user = new RoomUser(userId);
            room.AddUser(user);
            return user;
        }

        /// <summary>
        /// A user's connection logs in to the room it was put in:
        /// {"messageName":"login","userId":…,"roomId":…} is answered with the room.
        /// </summary>
        public override Task<JObject> DoRequest(JObject request, ConnectionContext connectionContext, CancellationToken ct)
        {
            if (request.Value<string>("messageName") != "login")
            {
                return base.DoRequest(request, connectionContext, ct);
            }
            lock (ConnectionLocker)
            {
                var userId = request.Value<string>("userId");
                var room = _rooms.Find(r => r.Id == request.Value<string>("roomId"));
                var user = room == null ? null : room.Users.Find(u => u.Id == userId);
                if (user == null)
                {
                    return OnError(new InvalidOperationException("No room " + request.Value<string>("roomId") + " holds user " + userId), request, connectionContext, ct);
                }
                connectionContext.Version = request.Value<int?>("version") ?? -1;
                connectionContext.Login(user);
                user.CurrentConnection = connectionContext;
                user.CapableIncomingTransports[TransportType.JsonRpc] = connectionContext;
                return Task.FromResult(new JObject { { "messageName", "login" }, { "ok", true }, { "room", room.ToJSON() } });
            }
        }

        /// <summary>
        /// A closed connection leaves the room of its user.
        /// </summary>
        protected override async Task OnConnectionThreadClose(ConnectionContext connectionContext, CancellationToken ct)
        {
            lock (ConnectionLocker)
            {
                var user = connectionContext.RoomUser;
                if (user != null && user.CurrentConnection == connectionContext && user.Room != null && user.Room.Users.Contains(user))
                {
                    DeleteRoomUser(connectionContext);
                    user.CurrentConnection = null;
                    user.CapableIncomingTransports.Remove(TransportType.JsonRpc);
                }
            }
            await base.OnConnectionThreadClose(connectionContext, ct);
        }

        /// <summary>
        /// Fails when the lobby is not serving.
        /// </summary>
        public Task DoPing(CancellationToken ct)
        {
            if (!Started)
            {
                throw new ConnectionException("The lobby is not started");
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The answer to a connect-game request: its parameters back, and whether a launched room
        /// is there to join ("ymmNeeded").
        /// </summary>
        public Task<JObject> DoConnectGame(JObject request, CancellationToken ct)
        {
            return Task.FromResult(new JObject
            {
                { "messageName", request.Value<string>("messageName") },
                { "ok", true },
                { "ymmNeeded", ActiveRoom != null },
                { "parameters", request["parameters"] != null ? request["parameters"].DeepClone() : new JObject() },
            });
        }

        /// <summary>
        /// Deletes the rooms the player moderates.
        /// </summary>
        public Task ClosePlayerRoom(string playerId)
        {
            lock (ConnectionLocker)
            {
                foreach (var room in _rooms.FindAll(r => r.IsAdmin(playerId)))
                {
                    DeleteRoom(room);
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Deletes every room and stops serving.
        /// </summary>
        public Task Close()
        {
            lock (ConnectionLocker)
            {
                foreach (var room in _rooms.ToList())
                {
                    DeleteRoom(room);
                }
            }
            Stop();
            return Task.CompletedTask;
        }
    }
}
