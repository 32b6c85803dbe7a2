using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Debug.Cheat
{
    /// <summary>
    /// The panel that holds a cheat tab's buttons (mc_buttonHolder).
    /// </summary>
    public class CheatButtonHolder : Sprite
    {
    }
}
