/*
 * A ContainerBase panel for a champion's gear that pairs an equipped-gear detail with an
 * inventory-gear detail. Around them it keeps background pieces, list holders and masks, scroll
 * indicators, text fields and visual effects. State comes in through write-only setters for the
 * VFX manager, set texts, inventory space, slot selection, gear filter and battle rating, while
 * the two detail controls are exposed read-only. Event listeners are added and removed through the
 * base-class overrides, and private handlers cover list item data, scrolling, item count and two
 * tween completions.
 */
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.Inventory.Controls
{
	public class ChampionInventoryTabGear : ContainerBase, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Two background widths in the same units, 1112 for the full layout and 560 for the half
		/// layout.
		/// </summary>
		private const float BG_WIDTH_FULL = 1112f;

		private const float BG_WIDTH_HALF = 560f;

		/// <summary>
		/// Set-bonus effects and recommended gear are kept in separate lists of the same
		/// GearSetEffect type.
		/// </summary>
		private List<GearSetEffect> gearSetEffects;

		private List<GearSetEffect> recommendedGear;

		protected VFXManager _vfxManager;

		private bool _isGearSlotSelected;

		private bool _selectedSetNew;

		private GearFilter _gearFilter;

		private int _championBattleRating;

		private bool _showBattleRatingUpgradeAnimation;

		private ChampionInventoryGearDetail mc_equippedGear;

		private ChampionInventoryGearDetail mc_inventoryGear;

		private Sprite mc_gearSlotHolder;

		private WorldDisplay mc_vfxHolder;

		private Sprite mc_bgHolder;

		private Sprite mc_bgOutline;

		private BitmapBase mc_bgBody;

		private BitmapBase mc_bgChar;

		private BitmapBase mc_bgSeparator;

		private Sprite mc_bgMask;

		private Sprite mc_listHolder;

		private Sprite mc_listMask;

		private TextBase tf_setLabel;

		private WorldDisplay mc_bonusTitlevVfxHolder;

		private TextBase tf_gearRecommendation;

		private TextBase tf_equippedSet;

		private TextBase tf_capacity;

		private TextBase tf_selectSlot;

		private TextBase tf_selectedSet;

		private TextBase tf_emptyInventory;

		private TextBase tf_inventory;

		private SimpleScrollIndicator mc_inventoryScrollIndicator;

		private SimpleScrollIndicator mc_gearSetScrollIndicator;

		/// <summary>
		/// Sprite-sheet animation instances are tracked in a list, apart from the single
		/// bonus-title VFX field.
		/// </summary>
		private List<SpriteSheetAnimation> list_vfxInstances;

		private BattleRatingUpgrade mc_battleRatingUpgrade;

		private VFX vfx_bonusTitle;

		private TextBase tf_inventoryCount;

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public VFXManager VfxManager
		{
			set
			{
			}
		}

		public string EquippedSetText
		{
			set
			{
			}
		}

		public string SelectedSetText
		{
			set
			{
			}
		}

		public string GearInventorySpace
		{
			set
			{
			}
		}

		public bool IsGearSlotSelected
		{
			set
			{
			}
		}

		private bool ShowFilters
		{
			set
			{
			}
		}

		/// <summary>
		/// Getter-only auto-properties: callers can read the two detail controls, but they can only
		/// be assigned inside this class's constructor.
		/// </summary>
		public ChampionInventoryGearDetail UIEquippedGear
		{
			get;
		}

		public ChampionInventoryGearDetail UIInventoryGear
		{
			get;
		}

		public GearFilter GearFilter
		{
			set
			{
			}
		}

		public int ChampionBattleRating
		{
			set
			{
			}
		}

		public bool ShowBattleRatingUpgradeAnimation
		{
			set
			{
			}
		}

		public ChampionInventoryTabGear()
		{
		}

		protected override void Init()
		{
		}

		protected override void OnRemoved()
		{
		}

		protected override void RegisterEventListeners()
		{
		}

		protected override void UnregisterEventListeners()
		{
		}

		private void GearRecommendationItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}

		private void GearSetBonusItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}

		public void ReleaseVFXs()
		{
		}

		private void RefreshDisplay()
		{
		}

		public void DisplayFilters(bool showFilters)
		{
		}

		private void InventoryScrollHandler(object sender, ScrollEventArgs e)
		{
		}

		private void GearSetScrollHandler(object sender, ScrollEventArgs e)
		{
		}

		private void GearItemCountHandler(object sender, EventArgs e)
		{
		}

		public void UpdateInventoryCount(string count)
		{
		}

		public void ClearGearSetEffects()
		{
		}

		public void ApplyGearSetEffects(List<GearSetEffect> effects)
		{
		}

		public void RefreshRecommendedGear(List<GearSetEffect> effects)
		{
		}

		/// <summary>
		/// Declared async void, so callers cannot await it, and an exception it throws does not
		/// reach them through a task.
		/// </summary>
		public async void ShowBonusTitleVFX()
		{
		}

		public void ReleaseBonusTitleVFX()
		{
		}

		internal void Animate()
		{
		}

		/// <summary>
		/// Two separate tween completion handlers with the Tween callback signature, each receiving
		/// the finished tween and a param object.
		/// </summary>
		private void FirstTweenCompleteHandler(ITween tween, object param)
		{
		}

		private void SecondTweenCompleteHandler(ITween tween, object param)
		{
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
    }
}
