using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.HUD.Controls
{
    /// <summary>
    /// The player's portrait on the MOBA HUD: the picture stands over its ring and two
    /// backgrounds, as its symbol holds them.
    /// </summary>
    public class MobaHUDPortrait : Sprite
    {
        public Sprite mc_bgRing0;
        public Sprite mc_bg0;
        public Sprite mc_bg1;
    }
}
