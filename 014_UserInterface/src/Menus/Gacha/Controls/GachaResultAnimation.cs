using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Gacha.Controls
{
	/// <summary>
	/// The animation that reveals a summon or fusion result (Gacha, GachaFusion).
	/// </summary>
	public class GachaResultAnimation : Sprite
	{
	}
}
