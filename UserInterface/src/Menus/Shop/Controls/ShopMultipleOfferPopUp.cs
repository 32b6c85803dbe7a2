/*
 * Declares a shop pop-up menu for several offers at once, with the same layout as the
 * cascading-offer pop-up. It derives from PopUpMenu and implements IFastAccess. Every lifecycle
 * and listener override calls only its base method. Its fields record the target item, purchased
 * rewards, a shop bridge, a shown flag and its parameters. The parameters use the type
 * ShopCascadingOfferPopUpParam, so both pop-ups accept the same parameter object.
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
	public class ShopMultipleOfferPopUp : PopUpMenu, IFastAccess
    {
        #region Fields
        /// <summary>
        /// Starts false on each new instance because of the field initializer.
        /// </summary>
        private bool _popUpShown = false;

        /// <summary>
        /// List of rewards from a purchase; null until assigned, so readers must check it first.
        /// </summary>
        private List<RewardVO> _purchasedRewards;

        /// <summary>
        /// View and data of the item the pop-up acts on, stored as a pair.
        /// </summary>
        private ShopItemView _targetItem;
        private ShopItemVO _targetItemVo;

        /// <summary>
        /// Typed as the cascading pop-up's parameter class, so a caller can build one parameter
        /// object and pass it to either pop-up.
        /// </summary>
        private ShopCascadingOfferPopUpParam _param;

        private ShopBridge _shopBridge;
        #endregion

        #region MovieClips
        TimerText mc_timer;

        TextBase tf_title;
        TextBase tf_desc;
        #endregion

        #region Init / Destroy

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

        /// <summary>
        /// Forwards the push event to the base, which gets the same sender and event arguments.
        /// </summary>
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
        /// Public, so a caller outside the pop-up can pass in the ShopItemView being bought; the
        /// other handlers are private.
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
        /// No base call here, so whatever PopUpMenu does on the back key is skipped for this
        /// pop-up.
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
            // The switch has no case labels, so a call to SetFastValue leaves every field as it
            // was, whatever the token.
            switch(token)
            {
            }
        }

        //----------------------------------------------------
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
		#endregion
	}
}
