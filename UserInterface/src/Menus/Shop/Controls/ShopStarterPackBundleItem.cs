/*
 * Declares a sprite subclass with no members of its own, so all of its behaviour comes from
 * Sprite. With no access modifier it is internal to its assembly.
 */
using Ixtarex.Aspects;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

using UserInterface.Components;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Managers;

namespace UserInterface.Menus.Shop.Controls
{
    class ShopStarterPackBundleItem : Sprite
	{
	}
}
