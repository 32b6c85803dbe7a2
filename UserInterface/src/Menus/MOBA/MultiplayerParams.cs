using System.Runtime.CompilerServices;

namespace UserInterface.Menus.MOBA
{
    /// <summary>
    /// PLAY EVENT -> MATCHMAKING LOBBY PARAM -> LOBBY MENU PARAM 
    /// </summary>
    public class MultiplayerParams
    {
        /// <summary>
        /// This class carries the mode, difficulty and lobby type from the play event through to
        /// the lobby menu. The values can only be written from outside.
        /// </summary>
        private Game.GameMode _gameMode;
        public Game.GameMode MultiplayerGameMode { set { _gameMode = value; } }

        private Game.Difficulty _difficulty;
        public Game.Difficulty MultiplayerDifficulty { set { _difficulty = value; } }

        private Game.LobbyType _lobbyType;
        public Game.LobbyType MultiplayerLobbyType { set { _lobbyType = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiplayerParams()
        {

        }

        /// <summary>
        /// Multiplayer params contructor
        /// </summary>
        /// <param name="mode">Moba or CoOp</param>
        /// <param name="difficulty">Optional - Coop Difficulty</param>
        /// <param name="lobbyType">Online/Private</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiplayerParams(Game.GameMode mode, Game.Difficulty difficulty = Game.Difficulty.Normal, Game.LobbyType lobbyType = Game.LobbyType.PRIVATE)
        {
            _gameMode = mode;
            _difficulty = difficulty;
            _lobbyType = lobbyType;
        }
    }
}
