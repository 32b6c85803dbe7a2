using Flash = Ixtarex.Engine.UI.Flash.Display;
using Engine_UI = Ixtarex.Engine.UI;

namespace UserInterface.Menus.SOLO.Controls
{
/// <summary>
/// Designer code for DropInfosPopUp: its close button, as the timeline's slot, and the menu and
/// stack it shows on.
/// </summary>
public partial class DropInfosPopUp
{
private Flash.Sprite mc_close;

/// <summary>
/// The menu the pop-up shows over (null off a menu).
/// </summary>
private Engine_UI.Controls.Menu MyMenu
{
    get { return Engine_UI.Controls.Menu.Holding(this); }
}

/// <summary>
/// The stack the pop-up leaves: the root's pop-up stack.
/// </summary>
private Engine_UI.Controls.MenuStack MyParent
{
    get { return UserInterface.Managers.RootManager.Instance.PopUpStack; }
}
}
}
