namespace Ixtarex.Engine
{
    /// <summary>
    /// The game the application runs, as its downloadable content sees it: the address of the
    /// game server, from which the update address comes.
    /// </summary>
    public class MainGame
    {
        static MainGame instance;

        /// <summary>
        /// The running game; null while no application runs.
        /// </summary>
        public static MainGame Instance
        {
            get
            {
                if (GameApplication.Instance == null)
                    return null;
                return instance ?? (instance = new MainGame());
            }
        }

        /// <summary>
        /// Whether a setting gives the server's address (the services the application was started
        /// with): that address is kept and the game server list is not asked.
        /// </summary>
        public static bool IsAddressOverridden
        {
            get { return !string.IsNullOrEmpty(GameApplication.Instance?.Args.EnvironmentSwitcherUrl); }
        }

        /// <summary>
        /// The game server's address: the application's until the game server list gives another.
        /// </summary>
        public string GameServerUrl { get; set; }

        /// <summary>
        /// Takes the application's server address, unless one was chosen already.
        /// </summary>
        public void Initialize()
        {
            if (GameServerUrl == null)
                GameServerUrl = GameApplication.s_GAME_SERVER_URL;
        }
    }
}
