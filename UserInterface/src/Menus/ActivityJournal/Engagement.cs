/*
 * Declares a plain data holder for an engagement image and a pop-up menu class that keeps one such
 * holder and one ShopItemVO. The pop-up plugs into its PopUpMenu base by overriding the lifecycle
 * hooks for init, push, pop, show, focus in and out, the push animation, and focused listener
 * registration. It also has touch-end handlers for a go button, the image and a close button, and
 * implements IFastAccess explicitly alongside a static token map shared by all instances.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Newtonsoft.Json;
using System.Collections.Generic;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;
using UserInterface.Managers;
using System.Security.Cryptography;
using Ixtarex.Util;
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActivityJournal
{
    /// <summary>
    /// Only public fields and no constructor: a new instance has Width and Height at 0 and both
    /// strings null until a caller assigns them.
    /// </summary>
    public class EngagementImageData
    {
        public int Width;
        public int Height;
        public string ImageAdd;
        public string Redirection;
    }

    class EngagementPopup : PopUpMenu, IFastAccess
    {
        private EngagementImageData param;
        private ShopItemVO iapShopVO;

        public EngagementPopup()
        {

        }

        protected override void Init()
        {

        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {

        }

        /// <summary>
        /// Declared async void, so callers cannot await it or catch exceptions it raises after its
        /// first await.
        /// </summary>
        async private void LoadImageAsync(EngagementImageData data)
        {

        }

        protected override void PushAnimation()
        {

        }

        protected override void OnPop(object sender, System.EventArgs e)
        {

        }

        protected override void OnFocusIn(object sender, System.EventArgs e)
        {

        }

        public override void Show()
        {

        }

        protected override void OnFocusOut(object sender, System.EventArgs e)
        {

        }

        protected override void RegisterFocusedListeners()
        {

        }

        protected override void UnregisterFocusedListeners()
        {

        }

        private void GoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        private void ImageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        /// <summary>
        /// An explicit interface implementation, so it can be called only through an IFastAccess
        /// reference, not on an EngagementPopup variable.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        /// <summary>
        /// A static field, so one dictionary keyed by FastTokenKey is shared by every
        /// EngagementPopup instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
