using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Lore;
using UserInterface.Components;
using UserInterface.Utilities;
namespace UserInterface.Loading
{
    public class LoadingScreen : MenuBase, IFastAccess
    {
        private bool _isPostActionPhase;
        private LoadingHintsBridge _loadingHintBridge;
        private Sprite mc_loadingHint;
        private UserInterface.Controls.Throbber.Throbber mc_throbber;
        /// <summary>
        /// Static: shared by all LoadingScreen instances and separate from the map in FirstLoading.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        public LoadingScreen()
        {
            Instance = this;
        }

        /// <summary>
        /// The loading screen of the root made last (each root has its own).
        /// </summary>
        public static LoadingScreen Instance { get; private set; }

        /// <summary>
        /// The step the screen waits for (a name the game gives it).
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// A request to hide the screen's loading bar, taken before the work it waits for.
        /// </summary>
        public class HideBarTicket
        {
            public HideBarTicket(LoadingScreen parent)
            {
                Parent = parent;
            }

            /// <summary>
            /// The loading screen whose bar the ticket hides.
            /// </summary>
            public LoadingScreen Parent { get; }
        }

        public HideBarTicket GetHideBarTicket()
        {
            return new HideBarTicket(this);
        }

        /// <summary>
        /// The ticket's loading bar (the throbber) hides, then the callback runs.
        /// </summary>
        public void HideBarAndCallback(HideBarTicket ticket, Action callback)
        {
            ticket.Parent.mc_throbber?.Hide();
            callback?.Invoke();
        }

        /// <summary>
        /// The loading screen leaves its stack when it is on top of it.
        /// </summary>
        public void HideLoadingScreen()
        {
            if (Root?.MenuStack.Top == this)
                Root.MenuStack.Pop();
        }
        protected override void Init()
        {
            base.Init();
        }
        protected override void Destroy()
        {
            base.Destroy();
        }
        /// <summary>
        /// Shown whole over the root's first screen. Pushed with the path of the level the world
        /// loaded, the level is in: the screen fades out, leaves its stack and tells the game.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            Alpha = 1f;
            if (e.Param is string)
                new TweenMax(this, 300, new { Alpha = 0, OnComplete = (TweenDelegate)FadeOutCompleteHandler }, false, TweenMax.NO_TAG, null);
        }

        private void FadeOutCompleteHandler(Ixtarex.Engine.UI.Animation.Tween.ITween tween, object param)
        {
            if (Root?.MenuStack.Top == this)
                Root.MenuStack.Pop();
            Game.GameManager.LoadingScreen.FadedOut(this);
        }
        protected override void OnFocusIn(object sender, EventArgs e)
        {
        }
        protected override void OnFocusOut(object sender, EventArgs e)
        {
        }
        public override void OnBackKeyPress()
        {
        }
        /// <summary>
        /// Explicit implementation; callers must hold an IFastAccess reference to reach it.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
