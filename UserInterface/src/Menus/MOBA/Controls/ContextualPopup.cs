using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// What a contextual pop-up's action is about: the player it was opened on, and that player's id.
    /// </summary>
    public class ContextualParams
    {
        public string fedId;

        public PlayerVO source;
    }

    /// <summary>
    /// The pop-up of a lobby's player: its actions (the player's profile, kicking the player, adding a
    /// bot in its place).
    /// </summary>
    public class ContextualPopup : Sprite
    {
        public ContextualPopup()
        {
            InitSymbols();
        }
    }
}
