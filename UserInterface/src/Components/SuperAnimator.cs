using System;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Utilities;

namespace UserInterface.Components
{
    /// <summary>
    /// The transition a menu plays as it comes in or goes out: a fade of its own.
    /// </summary>
    public class SuperAnimator
    {
        private readonly Menu menu;

        public SuperAnimator(Menu menu)
        {
            this.menu = menu;
        }

        /// <summary>
        /// The menu fades out (in: back in), then the callback runs.
        /// </summary>
        public void Execute(bool isOut, Action then)
        {
            new TweenMax(menu, 300, new { Alpha = isOut ? 0f : 1f, OnComplete = (TweenDelegate)((tween, param) => then?.Invoke()) }, false, TweenMax.NO_TAG, null);
        }
    }
}
