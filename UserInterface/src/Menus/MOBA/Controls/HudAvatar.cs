using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// The player's avatar in a screen's top menu: a button over the player's portrait.
    /// </summary>
    public class HudAvatar : Sprite
    {
        private ButtonBase btn_avatar;

        public HudAvatar()
        {
            InitSymbols();
        }

        public ButtonBase Button
        {
            get { return btn_avatar; }
        }
    }
}
