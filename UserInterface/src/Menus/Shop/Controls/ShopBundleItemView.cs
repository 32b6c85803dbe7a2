/*
 * Specializes ShopItemView for bundles. It overrides the base hooks for control creation, promo
 * assets and display refresh. It adds a write-only bounds setter and two disclaimer text fields.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine.UI;
using System;
using Ixtarex.Aspects;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Components;

using Game;
using UserInterface.Menus;
namespace UserInterface.Menus.Shop.Controls
{
    public class ShopBundleItemView : ShopItemView
	{
		override protected void CreateControl()
		{
		}
		
		protected virtual void OnRemoved(object sender, EventArgs e)
		{
		}
		
		override protected void CreatePromoAssets()
		{
		}
		
		/// <summary>
		/// This override declares no default for root. A caller holding a ShopBundleItemView
		/// reference must pass a root, while a call through a ShopItemView reference gets the base
		/// default of null.
		/// </summary>
		public override void RefreshDisplay(RootManager root)
		{
		}
		
		public Rectangle BoundsRect
		{
			set
			{
			}
		}
		
		protected virtual void ItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		
		private void HelpAdsReplacementTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		private TextBase tf_adsGachaDisclaimer;
		private TextBase tf_asReplacementGachaDisclaimer;
	}
}
