/*
 * Declares a confirmation pop-up for a subscription purchase, along with the parameter object that
 * carries the price text, duration and a callback. The pop-up derives from PopUpMenu and
 * implements IFastAccess. It shows a title and a disclaimer, and it keeps a disclaimer id as a
 * string. It has touch handlers for cancel, privacy, terms and subscribe buttons, and its
 * lifecycle overrides call only their base methods.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Controls.GenericAlert;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using  Game;
using UserInterface.Bridges.Shop;
using UserInterface.Utilities;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Bridges.PlayerProfile;
using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Shop.Controls
{
	/// <summary>
	/// Parameter object for the subscription confirmation, filled by its constructor.
	/// </summary>
	public class SubscriptionConfirmParam
	{
        /// <summary>
        /// Price is kept as a string, not a number, so it is stored in whatever form the caller
        /// passes.
        /// </summary>
        public string Price { set; private get; }
        /// <summary>
        /// Public setter with a private getter: callers can set the duration, but only this class
        /// can read it.
        /// </summary>
        public int Duration { set; private get; }
        public Action Callback { set; private get; }

        /// <summary>
        /// Stores all three arguments unchanged; none is checked for null.
        /// </summary>
        public SubscriptionConfirmParam(string price, int duration, Action callback)
        {
            Price = price;
            Duration = duration;
            Callback = callback;
        }
    }

    public class ShopSubscriptionConfirmPopUp : PopUpMenu, IFastAccess
    {
        #region Fields
        SubscriptionConfirmParam _param;

        /// <summary>
        /// String id for the disclaimer; null until assigned.
        /// </summary>
        private string disclaimerID;
        #endregion

        #region MovieClips
        TextBase tf_title;

        TextBase tf_disclaimer;
        #endregion

        #region Init / Destroy

        protected override void Init()
        {
            base.Init();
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
        /// Passes the push event through to the base unchanged.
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
        #endregion

        #region Handlers

        private void CancelButtonTouchEnd(object sender, TouchEventArgs touchEvent)
        {

        }

        private void PrivacyButtonTouchEnd(object sender, TouchEventArgs touchEvent)
        {

        }

        private void TermsButtonTouchEnd(object sender, TouchEventArgs touchEvent)
        {

        }

        /// <summary>
        /// Subscribe is one of four separate touch-end handlers, so each button can be wired to its
        /// own method.
        /// </summary>
        private void SubscribeButtonTouchEnd(object sender, TouchEventArgs touchEvent)
        {
          
        }
        #endregion

        #region IFastAccess implementation

        //----------------------------------------------------
        void IFastAccess.SetFastValue (int token, int level, object value)
        {
            // No case labels, so no token matches and no field is set.
            switch(token)
            {
            }
        }

        //----------------------------------------------------
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
		#endregion
	}
}
