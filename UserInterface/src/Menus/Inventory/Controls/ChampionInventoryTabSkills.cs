/*
 * A ContainerBase panel for one skill that keeps a SkillVO and text fields for name, level,
 * description, bonus description and cooldown. It also holds a battle rating control, a separator
 * and holders for skill-up items and the description. The SkillVO and both description texts
 * arrive through write-only setters. SkillStatsItemDataHandler and AdvancedBtnTouchEndHandler are
 * public, unlike the private scroll handler.
 */
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory.Controls
{
	public class ChampionInventoryTabSkills : ContainerBase, Ixtarex.Aspects.IFastAccess
	{
		private SkillVO _skillVO;

		private TextBase tf_skillName;

		private TextBase tf_skillLevel;

		private TextBase tf_skillDescription;

		private TextBase tf_skillDescription_bonus;

		private Sprite mc_skillUpsHolder;

		private TextBase tf_statsLabel;

		private BattleRating mc_battleRating;

		private BitmapBase mc_separator;

		private TextBase tf_skillCooldown;

		private Sprite mc_descriptionHolder;

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public SkillVO SkillVO
		{
			set
			{
			}
		}

		public string SkillDescription
		{
			set
			{
			}
		}

		public string SkillDescriptionBonus
		{
			set
			{
			}
		}

		public ChampionInventoryTabSkills()
		{
		}

		public override void Dispose()
		{
		}

		public void SkillStatsItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}

		private void RefreshSelectedSkillDisplay()
		{
		}

		public void AdvancedBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		public void Animate()
		{
		}

		/// <summary>
		/// This handler takes only a sender, unlike the two-argument list and touch handlers above.
		/// </summary>
		private void ScrollPaneScrollHandler(object sender)
		{
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
    }
}
