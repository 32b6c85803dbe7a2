/*
 * Popup listing currencies and champions. Init wires the currency list's data and tap handlers and
 * fills it from PlayerProfileBridge.Instance.CurrencyIDs, then wires the champion list, attaches
 * the profile bridge and refreshes the champions. The close button and the back key both pop the
 * popup stack. The take handler has the player profile acquire the hero of a champion row at the
 * current UTC time, and the reset handler resets the profile.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using UserInterface.Utilities;
using UserInterface.Controls.DataList;
namespace UserInterface.Menus.Wallet
{
    public partial class Wallet : UserInterface.Components.PopUpMenu, IFastAccess
    {
        #region Members

        /// <summary>
        /// Attached in Init after the currency list is filled. The take and reset handlers use this
        /// field, while the currency code reads PlayerProfileBridge.Instance directly.
        /// </summary>
        private PlayerProfileBridge _playerProfile = null;
        #endregion

        //-----------------------------------------------------------------------
        #region Display Fields
        //-----------------------------------------------------------------------

        private TextBase tf_title;

        private String[] championsThatCanBeAcquired = { ConstantNameHolder.ZERO, ConstantNameHolder.ONE, ConstantNameHolder.TWO, ConstantNameHolder.THREE, ConstantNameHolder.FOUR, ConstantNameHolder.FIVE };
        #endregion

        //-----------------------------------------------------------------------
        #region Cosntructors
        //-----------------------------------------------------------------------

        public Wallet()
        { }

        #endregion

        //-----------------------------------------------------------------------
        #region MenuBase Overriden Methods
        //-----------------------------------------------------------------------
        protected override void Init()
        {
            base.Init();

            // The data handler is assigned with =, replacing any earlier one, while the tap
            // handler is added with +=.
            currencies_il.ListViewItemDataHandler = CurrenciesItemDataHandler;
            currencies_il.ItemTap += CurrenciesItemTapHandler;

            // The currency list is filled before the bridge field is attached, because it reads
            // the static Instance.
            RefreshCurrencyList();

            champions_il.ListViewItemDataHandler = ChampionsItemDataHandler;
            champions_il.ItemTap += ChampionsItemTapHandler;

            _playerProfile = AttachBridge<PlayerProfileBridge>();
            // The champion list is refreshed only after the bridge is attached.
            RefreshChampionList();
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            // Removing before adding keeps a second registration (push, then focus) from stacking it.
            btn_close.TouchEnd -= CloseTouchEndHandler;
            btn_close.TouchEnd += CloseTouchEndHandler;
        }

        /// <summary>
        /// Focus-out removes the close handler, so the close button does nothing while the popup is
        /// out of focus.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            btn_close.TouchEnd -= CloseTouchEndHandler;
        }

        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            base.OnPush(sender, e);

            RegisterFocusedListeners();
        }
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            RegisterFocusedListeners();
        }

        #endregion




        //-----------------------------------------------------------------------
        #region TouchHandlers

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Closes this popup by popping the popup stack.
            Root.PopUpStack.Pop();
        }

        private void TakeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The take button's parent is a ListViewItem whose Data is the row's ChampionsVO.
            var obj = ((Sprite)sender).Parent;
            var vo = (ChampionsVO)((ListViewItem)obj).Data;
            Ixtarex.Log.Info("Taking the champion " + vo.HeroData.HeroID);
            // The acquisition time passed to the profile is DateTime.UtcNow.
            _playerProfile.PlayerProfile.AcquireHero(vo.HeroData, DateTime.UtcNow);
        }

        private void ResetTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            _playerProfile.PlayerProfile._ResetProfile();
        }

        #endregion

        //-----------------------------------------------------------------------
        #region ChampionItemHandlers
        //-----------------------------------------------------------------------
        private void CurrenciesItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // The item shows the player's amount of its currency.
            ((ItemRenderer)e.ItemRenderer).Feeder = new TextBase { Text = PlayerProfileBridge.Instance.PlayerProfile.GetCurrencyAmount((string)e.Data).ToString() };
        }
        private void CurrenciesItemTapHandler(object sender, ListViewItemEventArgs e)
        {
        }


        #endregion

        //-----------------------------------------------------------------------
        #region Helpers
        //-----------------------------------------------------------------------

        private void RefreshCurrencyList()
        {
            // The profile's wallet, read through the profile bridge of the root.
            currencies_il.Data = PlayerProfileBridge.Instance.CurrencyIDs;
        }

        #endregion

        /// <summary>
        /// The back key closes the popup the same way as the close button.
        /// </summary>
        public override void OnBackKeyPress()
        {
            Root.PopUpStack.Pop();
        }
    }
}
