/*
 * A pop-up menu, derived from PopUpMenu, that holds one bound title text field and overrides the
 * base menu's lifecycle hooks: Init, Destroy, and registering and removing focused listeners. It
 * declares touch-end handlers that take a sender and a TouchEventArgs, one handler with untyped
 * sender and arguments tagged with the SnsConflict token, and four callbacks that each take an
 * SnsResult.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using Ixtarex.Util;
using UserInterface.Components;
using Ixtarex.Aspects;

namespace UserInterface.Menus.HUD.Controls
{
    internal class CoppaLegalPlayerConnectFacebook : PopUpMenu
    {
        /// <summary>
        /// The menu's only field; the Binding attribute ties it to the element named tf_title.
        /// </summary>
        [Binding("tf_title")]
        private TextBase tf_title;

        [FastAccess(Name = "PlayerConnect")]
        public CoppaLegalPlayerConnectFacebook()
        {
        }

        protected override void Init()
        {
        }
        protected override void Destroy()
        {
        }
        protected override void RegisterFocusedListeners()
        {
        }
        protected override void UnregisterFocusedListeners()
        {
        }


        private void CancelTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

        [FastAccess(Token = "SnsConflict")]
        private void SnsConflictHandler(object sender, object args)
        {

        }

        private void FacebookTouchEndHander(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {

        }
        private void TwitchTouchEndHander(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }

        private void FacebookLogoutCallback(SnsResult obj)
        {
        }

        private void FacebookLoginCallback(SnsResult obj)
        {
        }
        private void TwitchLoginCallback(SnsResult obj)
        {
        }
        private void TwitchLogoutCallback(SnsResult obj)
        {
        }
    }
}
