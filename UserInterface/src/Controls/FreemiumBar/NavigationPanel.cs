/*
 * A SidePanel with a background sprite that overrides its base's listener registration, listener
 * removal and Show. It declares touch handlers named for champions, power-up, gacha and friends,
 * plus one general TouchEndHandler.
 */
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace UserInterface.Controls.FreemiumBar
{
    public class NavigationPanel : SidePanel, IFastAccess
    {
        Sprite mc_background;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NavigationPanel() { }

        #region Protected Methods
        /// <summary>
        /// Register and unregister come as a pair: every subscription added here needs its removal
        /// in UnregisterEventListeners, as FreemiumBar does handler by handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterEventListeners() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void UnregisterEventListeners() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Show() { }
        #endregion

        #region Utilities
        /// <summary>
        /// Every handler here has the (object, TouchEventArgs) shape that TouchEnd subscriptions
        /// take, the same shape as FreemiumBar's settings and wallet handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChampionsTouchEndHandler(object sender, TouchEventArgs touchEvent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PowerUpTouchEndHandler(object sender, TouchEventArgs touchEvent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GachaTouchEndHandler(object sender, TouchEventArgs touchEvent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FriendsTouchEndHandler(object sender, TouchEventArgs touchEvent) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TouchEndHandler(object sender, TouchEventArgs touchEvent) { }
        #endregion
    }
}
