using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Gacha.Controls
{
	/// <summary>
	/// One gacha of the gacha menu's list (Gacha.mc_gachaHolder), holding its payment tiles.
	/// </summary>
	public class GachaGroupItem : Sprite
	{
	}
}
