using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// The MOBA screens' top menu: the player's avatar and the back button.
    /// </summary>
    public class MobaTopMenu : Sprite
    {
        public ButtonBase mc_btnBack;

        public MobaTopMenu()
        {
            InitSymbols();
        }

        public HudAvatar HudAvatar
        {
            get { return GetChildByName<HudAvatar>("HudAvatar"); }
        }
    }
}
