using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// A room of the local lobby, as the lobby keeps it: what the finder was asked for, the users in
    /// it and how far its launch has gone.
    /// </summary>
    public class Room
    {
        [Flags]
        public enum RoomFlags
        {
            None = 0,
            /// <summary>Found by its name or code only, never by an automatch.</summary>
            Private = 1,
            /// <summary>Can still be joined once launched.</summary>
            MidgameJoin = 2
        }

        public string Id { get; set; }
        public string Name { get; set; }
        /// <summary>The room type (the finder's "name"): only rooms of one type are matched together.</summary>
        public string Type { get; set; }
        public string GameName { get; set; }
        /// <summary>The user who asked for the room; its moderator.</summary>
        public string UserId { get; set; }
        public string Password { get; set; }
        /// <summary>The key of the session's rooms the room was asked with (Session.RoomKey).</summary>
        public string Key { get; set; }
        /// <summary>The short code another user joins the room by.</summary>
        public string Code { get; set; }
        public string ServerHost { get; set; }
        /// <summary>
        /// The controller server (by its number), online services and stack the room was made on.
        /// </summary>
        public int AnubisIndex { get; set; }
        public string OnlineServices { get; set; }
        public string StackID { get; set; }
        public int MaxUsers { get; set; } = 2;
        public int LimitedSlots { get; set; }
        public RoomFlags Flags { get; set; }
        public bool Minimized { get; set; }
        public bool SaveToCollection { get; set; }
        public TagsObject Tags { get; set; }
        /// <summary>The automatcher of the game config the room was matched with, if any.</summary>
        public Automatcher matcher { get; set; }

        public List<RoomUser> Users { get; } = new List<RoomUser>();
        public int GamerCount { get; set; }
        public bool UsersChanged { get; set; }
        public bool Started { get; set; }
        /// <summary>Its launch has ended: its players were told where to play, or it failed.</summary>
        public bool Launched { get; set; }
        public bool HasRequestChanged { get; set; }
        public RoomActionType RoomActionType { get; set; }
        /// <summary>When the room is dropped if it was not launched; null once its launch began.</summary>
        public DateTime? ExpirationTime { get; set; }
        /// <summary>When the gamers of a full room were all ready; null before.</summary>
        public DateTime? ReadyTime { get; private set; }

        /// <summary>
        /// The seats of the room, as the launch of its game names them; its game mode is its type.
        /// </summary>
        public int MaxGamers
        {
            get { return MaxUsers; }
        }

        public string GameModeId
        {
            get { return Type; }
        }

        public bool Private
        {
            get { return Flags.HasFlag(RoomFlags.Private); }
        }

        /// <summary>
        /// Where the games of the room are launched and joined: the launcher service of this
        /// machine's lobby.
        /// </summary>
        public string JoinAddress
        {
            get { return LocalAnubisManager.LauncherAddress; }
        }

        /// <summary>
        /// The IPv4 address of each user's lobby connection; null for a user without one.
        /// </summary>
        public List<string> GetUserIPv4Ss()
        {
            return Users.Select(u => u.CurrentConnection != null ? u.CurrentConnection.ConnectionContextSettings.ClientAddress : null).ToList();
        }

        public string Moderator
        {
            get { return UserId; }
        }

        public bool IsAdmin(string userId)
        {
            return userId != null && userId == Moderator;
        }

        /// <summary>
        /// Joins a user: it is told its room and counted as a gamer.
        /// </summary>
        public void AddUser(RoomUser user)
        {
            user.Room = this;
            Users.Add(user);
            GamerCount++;
            UsersChanged = true;
        }

        public List<RoomUser> GetCurrentGamers()
        {
            return Users.ToList();
        }

        public List<RoomUser> GetCurrentGamersExcept(RoomUser user)
        {
            return Users.Where(u => u != user).ToList();
        }

        /// <summary>
        /// The lobby connections of the gamers that have one.
        /// </summary>
        public List<BaseServer.ConnectionContext> GetCurrentGamersAsContext()
        {
            return Users.Where(u => u.CurrentConnection != null).Select(u => u.CurrentConnection).ToList();
        }

        /// <summary>
        /// Users that still hold a lobby connection.
        /// </summary>
        public int GetActiveUsers()
        {
            return Users.Count(u => u.CurrentConnection != null);
        }

        /// <summary>
        /// The user the room was asked for by, else its first user.
        /// </summary>
        public RoomUser GetPetitioner()
        {
            return Users.FirstOrDefault(u => u.Id == UserId) ?? Users.FirstOrDefault();
        }

        /// <summary>
        /// A room is ready once every seat that is not limited holds a user and, once started, its
        /// launch has ended.
        /// </summary>
        public bool IsReady()
        {
            return Users.Count > 0 && Users.Count >= MaxUsers - LimitedSlots && (!Started || Launched);
        }

        /// <summary>
        /// A seat is free, and the room has not been launched unless it takes midgame joins.
        /// </summary>
        public bool CanJoin()
        {
            return Users.Count < MaxUsers && (!Started || Flags.HasFlag(RoomFlags.MidgameJoin));
        }

        public void StartTimerOnReadyUsers()
        {
            ReadyTime = DateTime.UtcNow;
        }

        public void RemoveExpirationTimer()
        {
            ExpirationTime = null;
        }

        /// <summary>
        /// The users as the lobby reports them.
        /// </summary>
        public JObject PlayerData()
        {
            return new JObject { { "users", new JArray(Users.Select(u => u.ToJObject())) } };
        }

        /// <summary>
        /// The room as JSON (ToJSON's, at the time it is read).
        /// </summary>
        public JObject json
        {
            get { return ToJSON(); }
        }

        /// <summary>
        /// The room as the finder answers it; the field names are those the filters compare.
        /// </summary>
        public JObject ToJSON()
        {
            return new JObject
            {
                { "id", Id },
                { "name", Name },
                { "type", Type },
                { "game_name", GameName },
                { "user_id", UserId },
                { "code", Code },
                { "server_host", ServerHost },
                { "anubis_index", AnubisIndex },
                { "online_services", OnlineServices },
                { "stack_id", StackID },
                { "capacity", MaxUsers },
                { "limited_slots", LimitedSlots },
                { "flags", (int)Flags },
                { "midgame_join", Flags.HasFlag(RoomFlags.MidgameJoin) },
                { "minimized", Minimized },
                { "save_to_collection", SaveToCollection },
                { "tags", new JArray(Tags ?? new TagsObject()) },
                { "gamer_count", GamerCount },
                { "started", Started },
            };
        }
    }
}
