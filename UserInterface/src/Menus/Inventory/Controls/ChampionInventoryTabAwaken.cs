/*
 * A ContainerBase panel for champion awakening that keeps three flags (active, awakened, can be
 * awakened). It holds text fields, a skill icon, an arrow, separators and a portrait holder for
 * the bonus stat, the skill, the materials and the description. Callers push state in through
 * write-only setters for the champion, its awakened form, both flags and material sufficiency.
 * They can then call RefreshDisplay for a redraw or the internal Animate for an animation.
 */
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.SkillIcon;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory.Controls
{
	public class ChampionInventoryTabAwaken : ContainerBase, Ixtarex.Aspects.IFastAccess
	{
		private bool _active;

		private bool _awakened;

		private bool _canBeAwakened;

		private Sprite mc_awakeningBonus;

		private TextBase tf_awakeningStat;

		private TextBase tf_awakeningLabel;

		private SkillIcon mc_awakeningSkill;

		private TextBase tf_awakeningSkill;

		private TextBase tf_materialLabel;

		private TextBase tf_desc;

		private TextBase tf_awakened;

		private BitmapBase mc_arrow;

		private BitmapBase mc_portraitBackground;

		private Sprite portraitHolder;

		private BitmapBase mc_separatorAwaken;

		private BitmapBase mc_separatorCantAwaken;

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public ChampionVO ChampionVO
		{
			set
			{
			}
		}

		public ChampionVO AwakenedVO
		{
			set
			{
			}
		}

		public bool Awakened
		{
			set
			{
			}
		}

		public bool CanBeAwakened
		{
			set
			{
			}
		}

		public bool HasEnoughMaterials
		{
			set
			{
			}
		}

		public ChampionInventoryTabAwaken()
		{
		}

		protected override void OnAdded()
		{
		}

		/// <summary>
		/// championElement defaults to Element.NotSet, so callers may pass only the bonus info.
		/// </summary>
		public void DisplayAwakeningBonus(AwakeningBonusDisplayInfo awakeningBonus, Element championElement = Element.NotSet)
		{
		}

		public void RefreshDisplay()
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
