/*
 * Declares a sprite for one starter pack offer, fed an item value object and an index through
 * write-only setters. Its private handlers cover the purchase button, the purchase response, a
 * follow-up tween, a config refresh, inbox delivery and a confirmation pop-up answer. It also has
 * a helper that builds a daily gem item from a bundle item.
 */
using System;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Aspects;

using UserInterface.Bridges.Shop.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;

using Game;
using Ixtarex.Engine.UI;

using UserInterface.Controls.GenericAlert;
using static Ixtarex.Engine.UI.Animation.Tween;
namespace UserInterface.Menus.Shop.Controls
{
    public class ShopStarterPackItem : Sprite
	{
		public ShopItemVO ItemVO
		{
			set
			{
			}
		}
		
		/// <summary>
		/// Setter only: outside code cannot read the index back, and the class keeps an int
		/// _itemIndex field alongside it.
		/// </summary>
		public int ItemIndex
		{
			set
			{
			}
		}
		
	    private void OnRemovedFromStageHandler(object sender, EventArgs e)
		{
		}
		
		private void PurchaseButtonTouchEnd(object sender, TouchEventArgs touchEvent)
		{
		}
		
	    private void OnCrmConfigRefreshed(UserInterfaceRequestResponse response)
		{
		}
		
	    private void ItemPurchasedCallback(BuyItemUserInterfaceRequestResponse obj)
		{
		}
		
	    private void OnStarterPackPurchasedHandler(ITween tween, object param)
		{
		}
		
	    private void ProfileItemPurchasedInInboxHandler(object sender, EventArgs args)
		{
		}
		
	    private void LinkPopUpConfirmationHandler(object sender, PopUpAnswer args)
		{
		}
		
	    private void CreateDailyGemItem(ShopBundleItemVO bundleItemVO)
		{
		}
		
	    private void RefreshData()
		{
		}
		
		private UserInterface.Bridges.Shop.VO.ShopItemVO _itemVO;
		
		private int _itemIndex;
		
		private TextBase tf_name;
		
		private TextBase tf_timeLabel;
		
		private TimerText mc_timer;
		
		private BitmapBase mc_promotionFrame;
		
		private Sprite mc_dailyGem;
		
		private BitmapBase mc_background;
		
		/// <summary>
		/// A bool field, so it starts false on every new instance until code in this class sets it.
		/// </summary>
		private bool isWaitingForInboxDelivery;
	}
}
