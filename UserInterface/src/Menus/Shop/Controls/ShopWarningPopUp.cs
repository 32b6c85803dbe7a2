/*
 * Declares an abstract warning pop-up built on PopUp, with title, description and checkbox fields
 * that subclasses can reach. It also declares a plain parameter class and
 * ShopPurchaseConfirmPopUp, a subclass that takes those parameters through a write-only property.
 * The base exposes OnClosed as a write-only property that stores one handler. The subclass
 * implements IFastAccess again, so calls through that interface on a subclass instance reach its
 * own SetFastValue.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Utilities;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Shop.Controls
{
	/// <summary>
	/// Plain data holder with public fields and no constructor, so each field starts as null.
	/// </summary>
	public class ShopWarningPopUpParam
	{
        public string Title;
        public string Body;
        public ShopItemVO ItemVO;
	}

	public abstract class ShopWarningPopUp : PopUp, IFastAccess
	{
        #region Events
        /// <summary>
        /// Plain assignment, not +=, so setting OnClosed replaces any handler stored before.
        /// </summary>
        public Action<object, PopUpAnswer> OnClosed
        {
            set { _backEventHandler = value; }
        }

        Action<object, PopUpAnswer> _backEventHandler;
		#endregion

		#region Movieclips
		/// <summary>
		/// Protected, so ShopPurchaseConfirmPopUp and any other subclass can use these fields
		/// directly.
		/// </summary>
		protected TextBase tf_title;
        protected TextBase tf_desc;
        protected TextBase tf_checkboxLabel;
        protected Sprite mc_checkBox;
		#endregion

		#region IFastAcces implementation
        //----------------------------------------------------
        void IFastAccess.SetFastValue (int token, int level, object value)
        {
            switch(token)
            {
            }
        }

        //----------------------------------------------------
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
		#endregion
	}

	/// <summary>
	/// Lists IFastAccess again even though the base implements it; by C# interface rules,
	/// SetFastValue calls through the interface on this type reach this class's method, not the
	/// base one.
	/// </summary>
	public class ShopPurchaseConfirmPopUp : ShopWarningPopUp, IFastAccess
	{
        ShopWarningPopUpParam _param;

		/// <summary>
		/// Write-only: it stores the parameters for later use and offers no getter.
		/// </summary>
		public ShopWarningPopUpParam Param
	    {
	        set { _param = value; }
	    }

	    protected override void RegisterEventListeners()
	    {
	        base.RegisterEventListeners();
	    }

	    protected override void UnregisterEventListeners()
	    {
	        base.UnregisterEventListeners();
	    }

	    public override void Show()
	    {
	        base.Show();
	    }


        #region Handlers
        //----------------------------------------------------
	    private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
	    {

	    }

        private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            
        }

        private void CheckBoxTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            
        }
        #endregion

        #region IFastAccess implementation

        //----------------------------------------------------
        void IFastAccess.SetFastValue (int token, int level, object value)
        {
            // The switch has no case labels, so nothing is set for any token. The private static
            // map below belongs to this class alone and is not shared with the base's map.
            switch(token)
            {
            }
        }

        //----------------------------------------------------
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion
    }
}
