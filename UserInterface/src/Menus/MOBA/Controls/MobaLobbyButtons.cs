using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// The lobby's party buttons: leaving the group.
    /// </summary>
    public class MobaLobbyButtons : Sprite
    {
        private ButtonBase btn_leaveGroup;

        public MobaLobbyButtons()
        {
            InitSymbols();
        }

        /// <summary>
        /// The party is queued: it can no longer be left from the lobby.
        /// </summary>
        public void leaveFromGroup()
        {
            btn_leaveGroup.SetEnabled(false);
            btn_leaveGroup.Visible = false;
        }
    }
}
