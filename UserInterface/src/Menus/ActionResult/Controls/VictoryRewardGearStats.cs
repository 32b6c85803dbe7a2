/*
 * Shows a won gear item's details inside a victory reward by forwarding an assigned GearVO to an
 * inventory gear-detail control. The constructor sets the detail's badge to the item right-down
 * mode. Each non-null assignment then sets the gear, its glossary and that same badge type again.
 */
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.ActionResult.Controls
{
	public class VictoryRewardGearStats : Sprite, IFastAccess
	{
		#region Public Properties

		// ==============================
		// PUBLIC PROPERTIES
		// ==============================

		public GearVO GearVO
		{
			set
			{
				// A null assignment is ignored, so whatever gear was shown before stays on screen.
				if(value != null)
				{
					mc_gearDetail.GearVO = value;
					// The glossary trigger receives the gear's own glossary, so its help matches
					// the item being displayed.
					mc_gearDetail.GlossaryTrigger.Glossary = value.GearGlossary;
					// Reapplied on every assignment so the badge keeps the item right-down type,
					// the same mode the constructor sets.
					mc_gearDetail.Badge.UpdateToNewBadgeType(UserInterface.Controls.CommonMisc.BadgeMode.ITEM_RIGHT_DOWN);
				}
			}
		}

		#endregion


		#region Private Variables

		// ==============================
		// PRIVATE VARIABLES
		// ==============================

		private ChampionInventoryGearDetail mc_gearDetail;

		#endregion


		#region Constructor

		// ==============================
		// CONSTRUCTOR
		// ==============================

		public VictoryRewardGearStats()
		{
			mc_gearDetail.Badge.Mode = BadgeMode.ITEM_RIGHT_DOWN;
		}

		#endregion

		#region Private Methods

		// ==============================
		// PRIVATE METHODS
		// ==============================

		private void RefreshDisplay()
		{
			
		}

		#endregion


		#region FastAccessMaps


		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		#endregion
	}
}
