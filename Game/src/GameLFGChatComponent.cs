/*
 * Holds the lobby and matchmaking data records plus three chat component types that add nothing to
 * their base. MatchmakingScoreRange turns an elo and a delta into a score window. LobbyPlayerInfo
 * holds one player's credential, hero choice and lobby state, read either from a JSON token or
 * from a room member's attributes. Its setters turn null strings into "" and non-positive star or
 * level values into 1. LobbyRoomInfo describes a room and, when built from a Room, fills
 * PlayerInfos with one LobbyPlayerInfo per member, keyed by credential.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;

namespace Game {
    /// <summary>
    /// Declares no members, so it behaves exactly as GameChatComponent; the coop and moba variants
    /// below derive from it and are just as empty.
    /// </summary>
    public class GameLFGChatComponent : GameChatComponent {
    }

    public class GameCoopLFGChatComponent : GameLFGChatComponent {
    }

    public class GameMobaLFGChatComponent : GameLFGChatComponent {
    }
    /// <summary>
    /// Most members are write-only; the only values read back are the two range bounds, which are
    /// centred on elo.
    /// </summary>
    public class MatchmakingScoreRange {
        private int elo;

        private int delta;

        private int winLossStreak;

        public int Elo {
            set {
                this.elo = value;
            }
        }

        public int Delta {
            set {
                this.delta = value;
            }
        }

        public int WinLossStreak {
            set {
                this.winLossStreak = value;
            }
        }

        /// <summary>
        /// Example: elo 1200 and delta 150 give a minimum of 1050 and a maximum of 1350; a negative
        /// delta makes the minimum larger than the maximum.
        /// </summary>
        public int ScoreMinRange => this.elo - this.delta;

        public int ScoreMaxRange => this.elo + this.delta;
        /// <summary>
        /// With all three values at zero, both bounds are 0.
        /// </summary>
        public MatchmakingScoreRange() : this(0, 0, 0) {
        }

        public MatchmakingScoreRange(int elo, int delta, int winLossStreak) {
            this.elo = elo;
            this.delta = delta;
            this.winLossStreak = winLossStreak;
        }
    }

    public class LobbyPlayerInfo {
        private string accessToken;

        private string issuerId;

        private int selectedHeroStar;

        private int selectedHeroLevel;

        private string selectedHeroId;

        private string avatarHeroId;

        public UserLobbyState LobbyState;

        private bool isProcessed;

        /// <summary>
        /// Only the formatted credential (access token) and username (issuer id) are kept, not the
        /// Credential itself; it is read back from its formatted text ("type:username").
        /// </summary>
        public Credential PlayerCredential {
            // Each get builds a new Credential from the stored formatted text; the stored issuer
            // id plays no part in it.
            get {
                return new Credential(this.accessToken);
            }
            set {
                this.accessToken = value.FormattedCredential;
                this.issuerId = value.Username;
            }
        }

        public string PlayerName {
            private set;
            get;
        }

        public string SelectedHeroId {
            get {
                return this.selectedHeroId;
            }
            set {
                // Readers of SelectedHeroId therefore see "" rather than null.
                if (value == null) {
                    this.selectedHeroId = "";
                } else {
                    this.selectedHeroId = value;
                }
            }
        }

        public int SelectedHeroStar {
            set {
                // Example: 0 or -3 is stored as 1, while 5 stays 5; SelectedHeroLevel below
                // follows the same rule.
                if (value <= 0) {
                    this.selectedHeroStar = 1;
                } else {
                    this.selectedHeroStar = value;
                }
            }
        }

        public int SelectedHeroLevel {
            set {
                if (value <= 0) {
                    this.selectedHeroLevel = 1;
                } else {
                    this.selectedHeroLevel = value;
                }
            }
        }

        public string AvatarHeroId {
            set {
                if (value == null) {
                    this.avatarHeroId = "";
                } else {
                    this.avatarHeroId = value;
                }
            }
        }

        public string TeamName {
            private set;
            get;
        }

        public bool IsProcessed {
            set {
                this.isProcessed = value;
            }
        }

        /// <summary>
        /// Every key is required: a missing key makes the indexer return null, so ToString throws,
        /// and int.Parse throws on text that is not an integer.
        /// </summary>
        public LobbyPlayerInfo(Newtonsoft.Json.Linq.JToken playerData) {
            // The credential comes as its formatted text ("type:username").
            this.PlayerCredential = new Credential(playerData["player_cred"].ToString());
            this.PlayerName = playerData["player_name"].ToString();
            this.SelectedHeroId = playerData["selected_hero_id"].ToString();
            this.SelectedHeroStar = int.Parse(playerData["selected_hero_star"].ToString());
            this.SelectedHeroLevel = int.Parse(playerData["selected_hero_level"].ToString());
            this.AvatarHeroId = playerData["avatar_hero_id"].ToString();
            this.TeamName = playerData["team_name"].ToString();
            // The parsed integer is cast to the enum without checking that it names a defined
            // value.
            this.LobbyState = (UserLobbyState)int.Parse(playerData["lobby_state"].ToString());
            this.IsProcessed = false;
        }

        /// <summary>
        /// A member of a lobby room: the same keys read from its attributes, each one optional
        /// (the name falls back to the credential's username).
        /// </summary>
        public LobbyPlayerInfo(RoomUser member) {
            this.PlayerCredential = member.Credential;
            // The as cast gives null when the attribute is absent or is not a JToken; the explicit
            // conversion of a null JToken to string then yields null, and ?? falls back to the
            // username.
            this.PlayerName = (string)(member["player_name"] as Newtonsoft.Json.Linq.JToken) ?? member.Credential.Username;
            // A missing hero id arrives as null, which the setter stores as "".
            this.SelectedHeroId = (string)(member["selected_hero_id"] as Newtonsoft.Json.Linq.JToken);
            // A missing or null value converts to a null int?, so the default is 1; the setter
            // clamps a stored 0 or negative value to 1 as well.
            this.SelectedHeroStar = (int?)(member["selected_hero_star"] as Newtonsoft.Json.Linq.JToken) ?? 1;
            this.SelectedHeroLevel = (int?)(member["selected_hero_level"] as Newtonsoft.Json.Linq.JToken) ?? 1;
            this.AvatarHeroId = (string)(member["avatar_hero_id"] as Newtonsoft.Json.Linq.JToken);
            this.TeamName = (string)(member["team_name"] as Newtonsoft.Json.Linq.JToken);
            // With no lobby_state attribute, the state is the enum's zero value.
            this.LobbyState = (UserLobbyState)((int?)(member["lobby_state"] as Newtonsoft.Json.Linq.JToken) ?? 0);
            this.IsProcessed = false;
        }
    }

    public class LobbyRoomInfo {
        private string roomId;

        private int capacity;

        private int memberCount;

        public Credential RoomOwner {
            private set;
            get;
        }

        public string RoomId {
            get {
                return this.roomId;
            }
            set {
                this.roomId = value;
            }
        }

        public int Capacity {
            set {
                this.capacity = value;
            }
        }

        public int MemberCount {
            set {
                this.memberCount = value;
            }
        }

        public Credential SelectedTraitPlayer {
            private set;
            get;
        }

        /// <summary>
        /// As with players, a missing key or non-integer count throws rather than defaulting.
        /// </summary>
        /// <summary>
        /// The room's players by credential.
        /// </summary>
        public Dictionary<Credential, LobbyPlayerInfo> PlayerInfos { get; } = new Dictionary<Credential, LobbyPlayerInfo>();

        /// <summary>
        /// Every player of the room has entered it (host or guest).
        /// </summary>
        public bool AllReady {
            // This is true for an empty PlayerInfos, because All holds vacuously over no elements.
            // The JSON constructor always leaves PlayerInfos empty, so this is always true for a
            // room built that way.
            get { return PlayerInfos.Values.All(p => p.LobbyState != UserLobbyState.None); }
        }

        /// <summary>
        /// The players in the room now, and the room's capacity that a match needs.
        /// </summary>
        public int PlayerCountInLobby {
            // This is the count the service reported, not PlayerInfos.Count, so the two can
            // differ.
            get { return this.memberCount; }
        }

        public int PlayerCountRequired {
            get { return this.capacity; }
        }

        /// <summary>
        /// A lobby room as the lobby service describes it, with its members' lobby infos.
        /// </summary>
        public LobbyRoomInfo(Room room) {
            // A room without an owner gets the default value of Credential.
            this.RoomOwner = room.Owner?.Credential ?? default(Credential);
            this.RoomId = room.Id;
            this.Capacity = room.Capacity;
            this.MemberCount = room.MemberCount;
            foreach (RoomUser member in room.Members) {
                LobbyPlayerInfo info = new LobbyPlayerInfo(member);
                // If two members have an equal credential, the later one overwrites the earlier,
                // so PlayerInfos can hold fewer entries than there are members.
                this.PlayerInfos[info.PlayerCredential] = info;
            }
        }

        /// <summary>
        /// Reads only the room's own fields, and each key is required: a missing key throws on
        /// ToString, and a non-integer count throws in int.Parse. SelectedTraitPlayer stays unset.
        /// </summary>
        public LobbyRoomInfo(Newtonsoft.Json.Linq.JObject roomData) {
            this.RoomOwner = new Credential(roomData["owner_id"].ToString());
            this.RoomId = roomData["room_id"].ToString();
            this.Capacity = int.Parse(roomData["capacity"].ToString());
            this.MemberCount = int.Parse(roomData["member_count"].ToString());
        }
    }
}
