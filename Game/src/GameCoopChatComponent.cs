using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using System;

namespace Game
{
    /// <summary>
    /// Specialized Chat Component that is intended to be used as a lobby and team chat in coop games.
    /// </summary>
    public partial class GameCoopChatComponent : GameChatComponent
    {
        /// <summary>
        /// IsLobbyChat, IsTeamChat and IsChatActive are get-only auto-properties, so only a
        /// constructor of this class can assign them.
        /// </summary>
        public bool IsLobbyChat
        {
            get;
        }

        public bool IsTeamChat
        {
            get;
        }

        public bool IsChatActive
        {
            get;
        }

        /// <summary>
        /// Event handler called when the current chat is changed
        /// </summary>
        public event EventHandler OnChatChange;
    }
}
