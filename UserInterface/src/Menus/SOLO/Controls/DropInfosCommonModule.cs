using Flash = Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.SOLO.Controls
{
/// <summary>
/// The name module of a drop info item, as the timeline's symbol: a panel the item's name is shown
/// on (an icon-only item goes without it).
/// </summary>
public class DropInfosCommonModule : Flash.Sprite
{
    public Flash.Sprite mc_panel;
}
}
