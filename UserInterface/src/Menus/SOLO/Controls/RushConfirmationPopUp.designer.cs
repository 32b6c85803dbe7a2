using Flash = Ixtarex.Engine.UI.Flash.Display;
using Engine_UI = Ixtarex.Engine.UI;

namespace UserInterface.Menus.SOLO.Controls
{
/// <summary>
/// Designer code for RushConfirmationPopUp: its close panel and start button, as the timeline's
/// slots, and the stack it shows on.
/// </summary>
internal partial class RushConfirmationPopUp
{
private Flash.Sprite mc_closePanel;
private Flash.Sprite mc_start;

/// <summary>
/// The stack the pop-up leaves: the root's pop-up stack.
/// </summary>
private Engine_UI.Controls.MenuStack MyParent
{
    get { return UserInterface.Managers.RootManager.Instance.PopUpStack; }
}
}
}
