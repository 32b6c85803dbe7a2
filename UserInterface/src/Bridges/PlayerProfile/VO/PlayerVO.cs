using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

using Game;


using UserInterface.Managers;
using UserInterface.Controls;

namespace UserInterface.Bridges.PlayerProfile.VO
{
    /// <summary>
    /// Lobby entry for one player. Properties are write-only, and each setter passes its value to
    /// Set under a key that can differ from the property name. For example, IsHost goes under
    /// "amIHost" and PlayerLevel under "level", so a property can be renamed without touching its
    /// key.
    /// </summary>
    public class PlayerVO : VariableObject
    {
        private string                          _fedId;
        private string                          _playerName;
        private string                          _teamName;
        private int                             _mobaScore;
        private int                             _playerLevel;
        private int                             _index;
        private ChampionVO                      _playerChampionVo;
        private ChampionVO                      _selectedChampionVo;
        private bool                            _isLobbyReady;
        private bool                            _isReadyLobby;
        private bool                            _isActivePlayer;
        private bool                            _isReadyToPlay;
        private bool                            _isHost;
        private bool                            _isSelectedLeader;
        private int                             _battleRating;
        private string                          _prefix;
        private PlayerProfileComponent.Loadout  _team;
        private MobaLoadoutVO                   _mobaLoadout = new MobaLoadoutVO();
        private string                          _gender;
        private int                             _gameMode;
        private bool                            _loadoutIsReady;
        private Difficulty                      _botDifficulty;
        private string                          _botType;
        private string                          _avatarId;
        private string                          _loadoutChampionId;




        public string               FedId                   { get { return _fedId; } set { Set("fedId", ref _fedId, value); } }
        public string               PlayerName              { get { return _playerName; } set { Set("playerName", ref _playerName, value); } }
        public string               TeamName                { set { Set("teamName", ref _teamName, value); } }
        public int                  MobaScore               { set { Set("MOBAScore", ref _mobaScore, value); } }
        public int                  PlayerLevel             { get { return _playerLevel; } set { Set("level", ref _playerLevel, value); } }
        public int                  Index                   { get { return _index; } set { Set("index", ref _index, value); } }
        public ChampionVO           PlayerChampionVo        { set { Set("playerChampion", ref _playerChampionVo, value); } }
        public ChampionVO           SelectedChampionVo      { get { return _selectedChampionVo; } set { Set("selectedChampion", ref _selectedChampionVo, value); } }
        /// <summary>
        /// The selected champion's name and data (read through SelectedChampionVo).
        /// </summary>
        public string               SelectedChampionName    { get { return _selectedChampionVo.ChampionName; } }
        public ChampionVO           SelectedChampionData    { get { return _selectedChampionVo; } }
        /// <summary>
        /// Computed, with no key of its own. True while FedId is unset, null or empty, so it only
        /// changes through FedId.
        /// </summary>
        public bool                 IsBot                   { get { return string.IsNullOrEmpty(_fedId);} }
        public bool                 IsLobbyReady            { get { return _isLobbyReady; } set { Set("lobbyReady", ref _isLobbyReady, value); } }
        /// <summary>
        /// Separate field and key from IsLobbyReady; setting one leaves the other as it was.
        /// </summary>
        public bool                 IsReadyLobby            { set { Set("isReadyLobby", ref _isReadyLobby, value); } }
        public bool                 IsActivePlayer          { set { Set("isActivePlayer", ref _isActivePlayer, value); } }
        public bool                 IsReadyToPlay           { set { Set("isReadyToPlay", ref _isReadyToPlay, value); } }
        public bool                 IsHost                  { set { Set("amIHost", ref _isHost, value); } }
        public bool                 IsSelectedLeader        { set { Set("isSelectedLeader", ref _isSelectedLeader, value); } }
        public int                  BattleRating            { set { Set("battleRating", ref _battleRating, value); } }
        /// <summary>
        /// The team the player is on in a MOBA room (Faction.TEAM_RED_PREFIX or TEAM_BLUE_PREFIX).
        /// </summary>
        public string               Prefix                  { get { return _prefix; } set { Set("prefix", ref _prefix, value); } }
        /// <summary>
        /// The player's team of champions (their unique ids).
        /// </summary>
        public PlayerProfileComponent.Loadout Team         { get { return _team; } set { Set("team", ref _team, value); } }
        /// <summary>
        /// The perks and spells the player takes into a MOBA match (its loadout), and the player's gender, as the
        /// room's data gives them.
        /// </summary>
        public MobaLoadoutVO        MOBALoadout             { get { return _mobaLoadout; } set { Set("MOBALoadout", ref _mobaLoadout, value); } }
        public string               Gender                  { get { return _gender; } set { Set("gender", ref _gender, value); } }
        /// <summary>
        /// A custom lobby's row: the mode the player is in the room for, whether its loadout is
        /// ready, a bot's difficulty and type, the avatar and the champion of the loadout.
        /// </summary>
        public int                  GameMode                { set { Set("gameMode", ref _gameMode, value); } }
        public bool                 LoadoutIsReady          { get { return _loadoutIsReady; } set { Set("loadoutIsReady", ref _loadoutIsReady, value); } }
        public Difficulty           BotDifficulty           { get { return _botDifficulty; } set { Set("botDifficulty", ref _botDifficulty, value); } }
        public string               BotType                 { get { return _botType; } set { Set("botType", ref _botType, value); } }
        public string               AvatarId                { get { return _avatarId; } set { Set("avatarId", ref _avatarId, value); } }
        public string               LoadoutChampionId       { get { return _loadoutChampionId; } set { Set("loadoutChampionId", ref _loadoutChampionId, value); } }

        /// <summary>
        /// The level shown for the player: the local player's is computed again from its profile's
        /// experience; the others' stay as the room gave them.
        /// </summary>
        public void ComputePlayerCurrentLevel()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            if (profile != null && _fedId == profile.FedId.FormattedCredential)
                PlayerLevel = profile.GetCurrentLevel();
        }

        /// <summary>
        /// The player's state in the room: 0 an empty place (no player), 1 in the room, 2 ready.
        /// </summary>
        public int                  PlayerState             { get { return string.IsNullOrEmpty(_fedId) ? 0 : (_isLobbyReady || _isReadyLobby ? 2 : 1); } }

        /// <summary>
        /// The badges the player took into the match, by id.
        /// </summary>
        public List<string>         SelectedBadgesIDs       { get; set; } = new List<string>();

        /// <summary>
        /// One VO a player of the room's data, each value read under the key its property sends
        /// (fedId, playerName, level, prefix, ..., selectedChampion with its heroID and ID, team, MOBALoadout, gender);
        /// a missing key leaves the property unset.
        /// </summary>
        public static List<PlayerVO> Create(JArray rawData)
        {
            List<PlayerVO> players = new List<PlayerVO>();
            foreach (JObject data in rawData)
            {
                PlayerVO player = new PlayerVO();
                if (data["fedId"] != null) player.FedId = (string)data["fedId"];
                if (data["playerName"] != null) player.PlayerName = (string)data["playerName"];
                if (data["teamName"] != null) player.TeamName = (string)data["teamName"];
                if (data["MOBAScore"] != null) player.MobaScore = (int)data["MOBAScore"];
                if (data["level"] != null) player.PlayerLevel = (int)data["level"];
                if (data["index"] != null) player.Index = (int)data["index"];
                if (data["prefix"] != null) player.Prefix = (string)data["prefix"];
                if (data["lobbyReady"] != null) player.IsLobbyReady = (bool)data["lobbyReady"];
                if (data["amIHost"] != null) player.IsHost = (bool)data["amIHost"];
                if (data["battleRating"] != null) player.BattleRating = (int)data["battleRating"];
                if (data["selectedChampion"] is JObject champion)
                    player.SelectedChampionVo = new ChampionVO { HeroID = (string)champion["heroID"], UniqueID = (int?)champion["ID"] ?? 0 };
                if (data["MOBALoadout"] is JObject loadout)
                    player.MOBALoadout = new MobaLoadoutVO { Id = (string)loadout["id"], Perks = loadout["perks"]?.ToObject<string[]>() ?? new string[0], Spells = loadout["spells"]?.ToObject<string[]>() ?? new string[0] };
                if (data["gender"] != null) player.Gender = (string)data["gender"];
                if (data["badges"] is JArray badges) player.SelectedBadgesIDs = badges.ToObject<List<string>>();
                if (data["team"] is JArray team)
                    player.Team = new PlayerProfileComponent.Loadout { TeamIds = team.ToObject<List<int>>() };
                players.Add(player);
            }
            return players;
        }
    }
}
