/*
 * Declares a pop-up menu for gear details. It takes its gear through a write-only GearVO setter
 * and overrides the menu's push, back-key and init hooks.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Menus;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;

using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Media;
using UserInterface.Menus.SOLO.Controls;
namespace UserInterface.Menus.Shop.Controls
{
    internal class ShopGearDetailPopUp : PopUpMenu
	{
		public GearVO GearVO
		{
			set
			{
			}
		}
		
		override protected void OnPush(object sender, MenuEventArgs e)
		{
		}
		
		override public void OnBackKeyPress()
		{
		}
		
		override protected void Init()
		{
		}
		
		private GearVO _gearVO;
		/// <summary>
		/// Typed as the base ChampionInventoryGearDetail, so it can hold either that panel or a
		/// subclass such as ShopGearDetailBody.
		/// </summary>
		private ChampionInventoryGearDetail mc_gearDetail;
	}
}
