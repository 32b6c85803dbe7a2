/*
 * Debug menu that holds one HUDCharacterIntro. Its animate button handler installs an empty
 * completion callback and starts the intro animation, and the focused-listener overrides register
 * nothing.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;
using UserInterface.Menus.HUD.Controls;

namespace UserInterface.Menus.Debug
{
    public class BitmapFontTest : MenuBase, IFastAccess
    {
        HUDCharacterIntro mc_animation;

        #region Inherited Methods

        protected override void Init()
        {
            base.Init();
        }

        protected override void RegisterFocusedListeners()
        {
        }

        protected override void UnregisterFocusedListeners()
        {
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The callback is set before Animate so it is already in place when the run ends, and each
        /// tap passes a fresh cancellation token.
        /// </summary>
        void Btn_animate_TouchEnd(Object sender, TouchEventArgs touchEvent)
        {
            this.mc_animation.OnComplete = AnimationComplete;
            this.mc_animation.Animate(new Ixtarex.Engine.UI.Animation.TweenCancellationToken());
        }

        void AnimationComplete()
        {
        }

        #endregion
    }
}
