/*
 * A Sprite that hides the base Visible with a write-only new setter, which runs only when the
 * object is used through this class type. It also declares button alignment, a tab selection
 * handler and an animation hook.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using System.Collections.Generic;

namespace UserInterface.Menus.Inventory.Controls
{
	public class ChampionInventoryTabStats : Sprite, Ixtarex.Aspects.IFastAccess
	{
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public new bool Visible
		{
			set
			{
			}
		}

		public ChampionInventoryTabStats()
		{
		}

		private void AlignButtons()
		{
		}

		internal void TabsItemSelectHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}

		internal void Animate()
		{
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
    }
}
