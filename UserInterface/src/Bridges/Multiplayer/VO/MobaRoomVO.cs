using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Util;

using MatchmakingCommunications = Game.GameMatchmakingComponent;

namespace UserInterface.Bridges.Multiplayer.VO
{
    /// <summary>
    /// Room data shown in the party lobby. Fullness is computed from the player count and capacity.
    /// </summary>
    public class MobaRoomVO : VariableObject
    {
        private string _roomId;
        private List<PlayerVO> _players;
        private int _capacity;
        private string _ownerName;
        private string _ownerId;
        private MatchmakingCommunications.MultiplayerLobbyState _currentLobbyState;
        private bool _isFull;

        public string RoomId
        {
            get
            {
                return _roomId;
            }
            set
            {
                _roomId = value;
            }
        }

        public List<PlayerVO> Players
        {
            get
            {
                return _players;
            }
            set
            {
                _players = value;
                // Capacity must be set before Players, because fullness is computed here. For
                // example, capacity 2 with 2 players is full, and while capacity is still 0 any
                // list counts as full. A null list throws.
                _isFull = _players.Count >= _capacity;
            }
        }

        public int Capacity
        {
            get
            {
                return _capacity;
            }
            set
            {
                _capacity = value;
            }
        }

        public string OwnerName
        {
            set
            {
                _ownerName = value;
            }
        }

        public string OwnerId
        {
            set
            {
                _ownerId = value;
            }
        }

        public string SelectedLeaderId
        {
            get
            {
                // This is the owner's champion id. It is empty when there are no players, the
                // owner is not among them, or the owner has no champion.
                return (_players != null && _players.Count > 0 &&
                        _players.Find(p => p.FedId == _ownerId) != null &&
                        !String.IsNullOrEmpty(_players.Find(p => p.FedId == _ownerId).SelectedChampionVo.HeroID))
                    ? _players.Find(p => p.FedId == _ownerId).SelectedChampionVo.HeroID : string.Empty;
            }
        }

        public int TotalLeaders
        {
            get
            {
                // Counts red and blue players who have a champion; other prefixes are not counted.
                // For example, 2 red players with champions and 1 blue player without gives 2.
                return (_players != null && _players.Count > 0)
                    ? _players.Where(p => p.Prefix == Faction.TEAM_RED_PREFIX && !String.IsNullOrEmpty(p.SelectedChampionVo.HeroID)).Count() +
                    _players.Where(p => p.Prefix == Faction.TEAM_BLUE_PREFIX && !String.IsNullOrEmpty(p.SelectedChampionVo.HeroID)).Count()
                    : 0;
            }
        }

        public MatchmakingCommunications.MultiplayerLobbyState CurrentLobbyState
        {
            get
            {
                return _currentLobbyState;
            }
            set
            {
                _currentLobbyState = value;
            }
        }

        public bool IsFull
        {
            set
            {
                // Overrides the computed value until Players is set again.
                _isFull = value;
            }
        }

        /// <summary>
        /// The buffs (spells) and runes (perks) the room's players take into the match, by id, as their
        /// MOBA loadouts hold them.
        /// </summary>
        public List<string> ListOfBuffs
        {
            get { return _players == null ? new List<string>() : _players.SelectMany(p => p.MOBALoadout.Spells).ToList(); }
        }

        public List<string> ListOfRunes
        {
            get { return _players == null ? new List<string>() : _players.SelectMany(p => p.MOBALoadout.Perks).ToList(); }
        }

        /// <summary>
        /// A player was kicked from the room.
        /// </summary>
        public event Action<PlayerVO> OnPlayerKicked;

        /// <summary>
        /// Whether the local player hosts the room: its owner, else (no owner known) its first player.
        /// </summary>
        public bool IsHost
        {
            get
            {
                string me = PlayerProfileComponent.Instance?.FedId.FormattedCredential;
                return _ownerId != null ? _ownerId == me : Place == 0;
            }
        }

        /// <summary>
        /// When the room's champion selection began and when it ends.
        /// </summary>
        public DateTime StartDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        /// <summary>
        /// The local player's place among the room's players (-1 when not among them).
        /// </summary>
        public int Place
        {
            get
            {
                string me = PlayerProfileComponent.Instance?.FedId.FormattedCredential;
                return _players == null ? -1 : _players.FindIndex(p => p.FedId == me);
            }
        }

        /// <summary>
        /// The player at that place; null for an empty place.
        /// </summary>
        public PlayerVO GetPlayer(int place)
        {
            return _players != null && place >= 0 && place < _players.Count ? _players[place] : null;
        }

        /// <summary>
        /// The players of the team of the player at that place (the same side's prefix).
        /// </summary>
        public List<PlayerVO> GetMyTeam(int place)
        {
            PlayerVO player = GetPlayer(place);
            return _players == null || player == null ? new List<PlayerVO>() : _players.FindAll(p => p.Prefix == player.Prefix);
        }

        /// <summary>
        /// The player leaves the room, kicked.
        /// </summary>
        public void KickPlayer(PlayerVO player)
        {
            if (_players != null && _players.Remove(player))
                OnPlayerKicked?.Invoke(player);
        }

        /// <summary>
        /// The room is left: its players are let go.
        /// </summary>
        public void Destroy()
        {
            _players = null;
        }
    }
}
