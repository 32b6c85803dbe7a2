/*
 * Declares a shop pop-up menu for a cascading offer, built on PopUpMenu and IFastAccess. Each
 * lifecycle override (Init, Destroy, push, pop, focus in and out, listener registration) calls
 * only its base method, so the shared pop-up menu logic drives the whole lifetime. The class keeps
 * the state a purchase flow needs: the target item's view and data, the purchased rewards, the
 * pop-up parameters, a shop bridge and a shown flag. The handler and callback bodies hold no
 * statements.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Utilities;
using Game;
using Ixtarex.Aspects;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.Shop.Controls
{
	public class ShopCascadingOfferPopUp : PopUpMenu, IFastAccess
    {
        #region Fields
        /// <summary>
        /// Field initializer, so every new instance starts with the flag cleared, before Init runs.
        /// </summary>
        private bool _popUpShown = false;

        /// <summary>
        /// Holds the rewards of a purchase as RewardVO entries; the field is null until something
        /// assigns a list.
        /// </summary>
        private List<RewardVO> _purchasedRewards;

        /// <summary>
        /// The item's view and its ShopItemVO data sit side by side, so code can reach both the
        /// display and the values without a lookup.
        /// </summary>
        private ShopItemView _targetItem;
        private ShopItemVO _targetItemVo;

        /// <summary>
        /// Pop-up parameters are held in a field and kept for the pop-up's lifetime.
        /// </summary>
        private ShopCascadingOfferPopUpParam _param;

        /// <summary>
        /// Reference to the shop bridge; the class does not create one, so it stays null until
        /// assigned.
        /// </summary>
        private ShopBridge _shopBridge;
        #endregion

        #region MovieClips
        TimerText mc_timer;

        TextBase tf_title;
        TextBase tf_desc;
        #endregion

        #region Init / Destroy

        /// <summary>
        /// Overrides only to call the base; any setup added here belongs after base.Init so the
        /// base state exists first.
        /// </summary>
        protected override void Init()
        {
            base.Init();
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        #endregion

        #region Configure Events

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
        }
        #endregion

        #region Handlers

        private void ShopItemDataHandler(object sender, ListViewItemEventArgs e)
        {
           
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }


        /// <summary>
        /// The only public handler in the class, so code outside the pop-up can call it with a
        /// ShopItemView.
        /// </summary>
        public void OnItemPurchaseHandler(ShopItemView item)
        {
                     
        }

        private void OnPurchaseConfirmHandler(object sender, PopUpAnswer args)
        {
           
        }

        private void ItemPurchaseCallback(BuyItemUserInterfaceRequestResponse obj)
        {
            
        }

        private void ItemPurchasedConfirmationHandler(object sender, PopUpAnswer args)
        {
            
        }
    
        private void OnPackPurchasedHandler(ITween tween, object param)
        {
            
        }
        #endregion

        #region Callbacks

        private void OnCrmConfigRefreshed(UserInterfaceRequestResponse response)
        {
            
        }

        private void OnCrmConfigFforTransactionRefreshed(UserInterfaceRequestResponse response)
        {
           
        }

        private void LinkPopUpConfirmationHandler(object sender, PopUpAnswer args)
        {
            
        }
        #endregion
        #region Methods
        /// <summary>
        /// Overrides without calling the base, so the base back-key handling never runs while this
        /// pop-up receives the key.
        /// </summary>
        public override void OnBackKeyPress()
        {
        }

        private void RefreshData()
        {
        }	
		#endregion
        #region Parameters
		#endregion
        #region IFastAccess implementation

        //----------------------------------------------------
        void IFastAccess.SetFastValue (int token, int level, object value)
        {
            // The switch has no case labels, so any token, level and value pass through and no
            // field changes.
            switch(token)
            {
            }
        }

        //----------------------------------------------------
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
		#endregion
	}
}
