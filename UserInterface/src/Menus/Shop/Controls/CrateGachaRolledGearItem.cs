/*
 * Declares an internal sprite for one rolled gear entry, with a RefreshData entry point taking a
 * GearVO and a single private text field, tf_gearSet.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.Shop.Controls
{
    class CrateGachaRolledGearItem : Sprite
	{
		public void RefreshData(GearVO gearVO)
		{
		}
		
		private TextBase tf_gearSet;
	}
}
