/*
 * Declares a pop-up for buying a champion outfit, plus the parameter object that carries the
 * outfit data, element, shop item and a completion callback into it. The pop-up derives from
 * PopUpMenu and also implements IVFXPlayable, so it takes a VFX manager and a world display holder
 * through write-only properties and exposes PlayVFX and ReleaseVFX. Destroy calls ReleaseVFX
 * before the base teardown. The other lifecycle overrides call only their base methods.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Utilities;
using Game;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Shop.Controls
{
    /// <summary>
    /// Parameter object passed to the outfit pop-up, filled in one step by its constructor.
    /// </summary>
    public class OutfitPurchaseParam
    {
        /// <summary>
        /// Public setter with a private getter, so outside code can write these values but only
        /// OutfitPurchaseParam itself can read them back.
        /// </summary>
        public OutfitData OutfitData { set; private get; }
        public Element Element { set; private get; }
        public ShopItemVO ItemVO { set; private get; }
        public Action Callback { set; private get; }

        /// <summary>
        /// Assigns all four properties; a null argument is stored as given, with no check.
        /// </summary>
        public OutfitPurchaseParam(OutfitData outfitData, Element element, ShopItemVO itemVO, Action callback)
        {
            OutfitData = outfitData;
            Element = element;
            ItemVO = itemVO;
            Callback = callback;
        }
    }

	public class ShopOutfitPurchasePopUp : PopUpMenu, IVFXPlayable, IFastAccess
	{
        #region Fields
        /// <summary>
        /// Parameter object for this pop-up; null until something assigns it.
        /// </summary>
        OutfitPurchaseParam _param;

        VFXManager _vfxManager;
        #endregion

        #region Properties
        /// <summary>
        /// Write-only property; it stores the manager in _vfxManager and offers no getter.
        /// </summary>
        public VFXManager VfxManager
        {
            set { _vfxManager = value; }
        }

        /// <summary>
        /// Writes straight into mc_vfxHolder, so a value set here replaces the display holder
        /// field.
        /// </summary>
        public WorldDisplay VfxHolder
        {
            set { mc_vfxHolder = value; }
        }
        #endregion

        #region MovieClips
        TextBase tf_title;

        /// <summary>
        /// Effect instances kept as a list, so more than one VFX can be held at a time.
        /// </summary>
        List<VFX> list_vfxInstances;

        TextBase tf_rarityType;

        WorldDisplay mc_vfxHolder;
        SlideZone mc_vfxHitArea;

        TextBase tf_unlockLabel;
        TextBase tf_purchaseLabel;

        Sprite mc_elementHolder;
        ElementIcon mc_championElement;
        #endregion

        #region Init / Destroy

        protected override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// ReleaseVFX runs first, then the base teardown, so effects are released while this
        /// pop-up's own fields still hold their references.
        /// </summary>
        protected override void Destroy()
        {
            ReleaseVFX();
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

        private void AniPreviewTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        private void PurchaseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        /// <summary>
        /// Two separate confirmation handlers with the same signature, so each confirmation step
        /// can be wired to its own method.
        /// </summary>
        private void OnPurchaseConfirmed1(object sender, PopUpAnswer args)
        {

        }

        private void OnPurchaseConfirmed2(object sender, PopUpAnswer args)
        {

        }

        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            
        }

        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {

        }

        private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {

        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }
        #endregion

        #region VFX Handles

        /// <summary>
        /// Gets a movement delta as a Vector2, not an absolute position.
        /// </summary>
        private void VfxTouchMoveHandler(Ixtarex.Engine.Vector2 deltaPos)
        {

        }
        #endregion

        #region IVFXPlayable implementation

        /// <summary>
        /// Optional parameters let callers pass only a file name: position and rotation default to
        /// 0, scale to 100 and the manager to null.
        /// </summary>
        public void PlayVFX(string filename, float posX = 0f, float posY = 0f, float scale = 100f,
                                float rotationX = 0f, float rotationY = 0f, VFXManager vfxManager = null)
        {



        }

        public void ReleaseVFX()
        {

        }
        #endregion

        #region IFastAccess implementation

        //----------------------------------------------------
        void IFastAccess.SetFastValue (int token, int level, object value)
        {
            // With no case labels, the switch matches no token, so the call returns without
            // setting anything.
            switch(token)
            {
            }
        }

        //----------------------------------------------------
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
		#endregion
	}
}
