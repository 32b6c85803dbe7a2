/*
 * Reuses the inventory gear detail panel for the shop. It overrides only the close touch handler,
 * and all other behaviour comes from ChampionInventoryGearDetail.
 */
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI;
using UserInterface.Utilities;
using Game;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Aspects;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Components;
using UserInterface.Menus.Inventory.Controls;
namespace UserInterface.Menus.Shop.Controls
{
    internal class ShopGearDetailBody : ChampionInventoryGearDetail
	{
		override protected void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
	}
}
