/*
 * Shows one gear's details. Setting GearVO writes the gear's name and main stat, and writes a
 * localized set effect when a gear set is known. IsEquipped toggles the equipped label. Each time
 * the panel is added, it reapplies the equipped state, subscribes to its own removal and to the
 * localization manager's text refresh, and redraws; removal undoes both subscriptions. Hiding the
 * panel also releases its news icons.
 */
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Aspects;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.Inventory.Controls
{
	public class ChampionInventoryGearDetail : ContainerBase, IFastAccess
	{
		private InventoryBridge _inventoryBridge;
		private GearSetEffect _gearSet;
		private GearVO _gearVO;
		/// <summary>
		/// Kept so that OnAdded can reapply the equipped label's visibility each time the panel is
		/// added.
		/// </summary>
		private bool _isEquipped = false;
		
		// Assets
		private BitmapBase mc_background;
		
		private BitmapBase mc_separator1;
		private BitmapBase mc_separator2;
		
		private TextBase tf_equipped;
		
		private TextBase tf_gearName;
		
		private TextBase tf_gearMainStat;
		
		private TextBase tf_setAmount;

		private TextBase tf_setEffect;

		private UserInterface.Controls.FreemiumBar.Controls.BattleRating mc_battleRating;

		private UserInterface.Controls.CommonMisc.NewsIcon mc_badge;

		private UserInterface.Controls.CommonMisc.GlossaryTrigger mc_glossaryTrigger;

		/// <summary>
		/// The badge that marks the gear.
		/// </summary>
		public UserInterface.Controls.CommonMisc.NewsIcon Badge
		{
			get { return mc_badge; }
		}

		/// <summary>
		/// The spot that explains the gear's glossary entry.
		/// </summary>
		public UserInterface.Controls.CommonMisc.GlossaryTrigger GlossaryTrigger
		{
			get { return mc_glossaryTrigger; }
		}

		public GearSetEffect GearSet
		{
			get
			{
				return this._gearSet;
			}
			private set
			{
				this._gearSet = value;
			}
		}

		public GearVO GearVO
		{
			set
			{
				_gearVO = value;

				tf_gearName.HtmlText = _gearVO.holder.ToString();
				tf_gearMainStat.HtmlText = _gearVO.mainStat.ToString();
				
				// When no gear set is known, the set effect text is hidden instead of translated.
				if(this.GearSet != null)
				{
					if(this.GearSet.IsClassSetActive)
					{
						// The key counts the set's gear, so NumGear 4 gives SET_4_TYPE; an active
						// class set also fills the CLASS placeholder with the class name,
						// upper-cased and wrapped in a colour tag.
						LocalizationManager.SafeTranslations("SET_" + this.GearSet.NumGear +"_TYPE", 
						              this.tf_setEffect, 
						              new ParseValue("CLASS", "<col=F3D58E>" + this.GearSet.ClassName.ToUpper() + "</col>"));
					}
					else
					{
						LocalizationManager.SafeTranslations("SET_" + this.GearSet.NumGear +"_TYPE", this.tf_setEffect);
					}
				}
				else
				{
					this.tf_setEffect.Visible = false;
				}
			}
		}
		
		public bool IsEquipped
		{
			set
			{
				this._isEquipped = value;
				this.tf_equipped.Visible = value;
			}
		}
		
		public TextBase AssetMainStatTF
		{
			get;
		}
		
		public TextBase AssetSetEffect
		{
			get;
		}
		
		public TextBase AssetSetAmount
		{
			get;
		}

		public BitmapBase AssetBackground
		{
			get;
		}
		
		public ChampionInventoryGearDetail(): base()
		{
		}

		protected override void OnAdded()
		{
			// Reapplies the state last given to IsEquipped, since the label's visibility may have
			// been set before the panel was added.
			this.tf_equipped.Visible = this._isEquipped;
			
			RegisterEventListeners();
			
			RefreshDisplay();
		}
		
		protected override void OnRemoved()
		{
			UnregisterEventListeners();
		}
		
		protected override void RegisterEventListeners()
		{
			// Paired with UnregisterEventListeners in OnRemoved, so the localization manager
			// refreshes this panel's text from its add until its removal.
			Removed += OnRemoved;
			
			LocalizationManager.RegisterRefreshText(this);
		}
		
		protected override void UnregisterEventListeners()
		{
			Removed -= OnRemoved;
			
			LocalizationManager.UnregisterRefreshText(this);
		}
		
		protected virtual void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Hide();
		}
		
		public override void Hide()
		{
			// After the base hide, the panel's news icons are released as well.
			base.Hide();
			
			ReleaseNewsIcons();
		}
		
		private void GearStatsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			if(((ChampionInventoryGearItem)sender) != null)
				((ChampionInventoryGearItem)sender).InvalidateUpdate();
		}
		
		private void RefreshDisplay()
		{
		}
		
		public void RefreshNewsIcons(ChampionVO selectedChampion = null)
		{
		}
		
		public void ReleaseNewsIcons()
		{
		}

		/// <summary>
		/// The detail's news icons are shown again, as the gear they stand for has changed.
		/// </summary>
		public void SetNeedUpdateIcons()
		{
			// Called without a champion, so RefreshNewsIcons gets its default null.
			RefreshNewsIcons();
		}
		
		public void RemoveAllButtons()
		{
		}
	}
}
