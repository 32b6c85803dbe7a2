/*
 * Declares the base view for one shop entry, which ShopBundleItemView extends. Data arrives
 * through write-only setters such as ItemVO, ItemAmount and ItemCost. Private handlers cover
 * purchase touches, the shop icon, help, incentivized and ads replacement requests, a timer and a
 * tween. As an IVFXPlayable it exposes PlayVFX and ReleaseVFX, holding a VFX manager, a holder and
 * an instance list as state. It also has added/removed-from-stage handlers and a cached Stage
 * field, and its display fields are protected so subclasses can reuse them.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine.UI;
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Aspects;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Flash.Geom;

using UserInterface.Controls;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Components;

using Game;
using UserInterface.Menus;
using static Ixtarex.Engine.UI.Animation.Tween;
namespace UserInterface.Menus.Shop.Controls
{
    public class ShopItemView : Sprite, IVFXPlayable
	{
		public VFXManager VfxManager
		{
			set
			{
			}
		}
		
		public WorldDisplay VfxHolder
		{
			set
			{
			}
		}
		
		protected VFXManager _vfxManager;
		/// <summary>
		/// A public delegate field rather than an event: any holder of the view can invoke it or
		/// replace it, and assigning with = drops callbacks added before.
		/// </summary>
		public Action<ShopItemView> OnItemPurchase;
		
	    private void AddedToStageHandler(object sender, EventArgs e)
		{
		}
		
	    private void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}
		
	    /// <summary>
	    /// Virtual construction hooks; ShopBundleItemView overrides both this one and
	    /// CreatePromoAssets.
	    /// </summary>
	    virtual protected void CreateControl()
		{
		}
		
		virtual protected void CreatePromoAssets()
		{
		}
		
		private void PurchaseTouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		private void ShopIconTouchHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
	    internal void ShowVFX()
		{
		}
		
	    internal void HideVFX()
		{
		}
		
		private void PurchaseTouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		public void OnOutfitPurchaseConfirmed()
		{
		}
		
		private void IncentivizeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		private void OnAdsRequestCompleted(global::Game.GameAdsComponent.AdsRequestResponse response)
		{
		}

		private void IncentivizeShowReward(LevelRewardData reward)
		{
		}
		
		private void AdsReplacementTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		private void WaitForAdsReplacementItemsReponse(AdsReplacementResponse response)
		{
		}
		
		private void VfxTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
	    /// <summary>
	    /// Defaults root to null. The default is bound at the call site from the declared type, so
	    /// an override that omits it needs an argument when called through its own type.
	    /// </summary>
	    virtual public void RefreshDisplay(RootManager root = null)
		{
		}
		
		private void CrateGachaRolledGearsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		
		protected void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
	    private void DrawStrike()
		{
		}

		/// <summary>
		/// Optional arguments default to position 0,0, scale 100, no rotation and a null
		/// vfxManager. These defaults are fixed at compile time in each calling assembly.
		/// </summary>
		public void PlayVFX(string filename, float posX = 0f, float posY = 0f, float scale = 100f, float rotationX = 0f, float rotationY = 0f, VFXManager vfxManager = null)
		{
		}
		
		public void ReleaseVFX()
		{
		}
		
		private void onTimerCompleteHandler(object sender, object param)
		{
		}
		
	    public void CheckTimerAdsReplacementProfile(RootManager root, DateTime time)
		{
		}
		
	    public void RefreshAdsReplacementButton(RootManager root)
		{
		}
		
		private void OnVfxHackTweenComplete(ITween tween, object param)
		{
		}
		
		public string ItemNameLocID
		{
			set
			{
			}
		}
		
		public string ItemName
		{
			set
			{
			}
		}
		
		public string ItemIcon
		{
			set
			{
			}
		}
		
		/// <summary>
		/// Virtual, like ItemAmount, so a subclass can override how the entry takes its value
		/// object.
		/// </summary>
		public virtual UserInterface.Bridges.Shop.VO.ShopItemVO ItemVO
		{
			set
			{
			}
		}
		
		public virtual int ItemAmount
		{
			set
			{
			}
		}
		
		public float ItemCost
		{
			set
			{
			}
		}
		
		public string ItemCurrency
		{
			set
			{
			}
		}
		
		public UserInterface.Components.TextBase AssetNameTF
		{
			get
			{
                return default(UserInterface.Components.TextBase);
			}
		}
		
		/// <summary>
		/// Protected data and display fields shared with subclasses. They are plain fields, so a
		/// subclass writing them directly goes around any logic in the matching setters.
		/// </summary>
		protected UserInterface.Bridges.Shop.VO.ShopItemVO _itemVO;
		
		protected int _itemAmount;
		
		protected float _itemCost;
		
		protected WorldDisplay mc_vfxHolder;
		
		protected Sprite mc_vfxHitArea;
		
		protected Sprite mc_strike;
		
		protected Sprite mc_promo;
		
		protected TextBase tf_promo;
		
		protected TextBase tf_name;
		
		protected Sprite mc_iconHolder;
		
		protected DropInfoEssenceItem essenceIcon;
		
		protected TextBase tf_desc;
		
		protected TextBase tf_amount;
		
		protected TextBase tf_bonus;
		
		protected Sprite mc_discount;
		
		protected TextBase tf_discount;
		
		protected TextBase tf_remainFreeTimes;
		
		protected BitmapBase mc_background;
		
		protected Sprite icon_lock;
		
		protected TextBase tf_unlock;
		
		protected TextBase tf_limitation;
		
		protected TextBase tf_tapToPreview;
		
		protected TextBase tf_reset;
		
		protected BitmapBase mc_timerIcon;
		
		protected TimerText tf_timer;
		
		/// <summary>
		/// Private, unlike the display fields above, so subclasses cannot reach the tween or the
		/// cached stage.
		/// </summary>
		private TweenMax tween_vfxHack;
		
		private Stage _stage;
		
		protected List<VFX> list_vfxInstances;
	}
}
