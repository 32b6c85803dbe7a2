/*
 * A TextBase text field that holds a fade-in tween and a fade-out tween plus two integer
 * durations. It offers one method that shows a string looked up by ID and another that shows
 * literal text. It also declares a handler for the end of each fade.
 */
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Text;
using System.Runtime.CompilerServices;
using UserInterface.Components;
using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonTextfields
{
    public class FadingText : TextBase, IFastAccess
    {
        private Tween _fadeInTween;
        private Tween _fadeOutTween;
        /// <summary>
        /// Both durations are plain ints written through write-only properties, so other code can
        /// set them but cannot read them back.
        /// </summary>
        private int _fadeAnimDuration;
        private int _displayDuration;

        #region Properties
        public int FadeAnimDuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public int DisplayDuration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FadingText() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisplayStringID(string strId) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisplayText(string text) { }

        /// <summary>
        /// The completion handlers take only a sender, unlike the touch handlers, which also take
        /// event args.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FadeInCompleteHandler(object sender) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FadeOutCompleteHandler(object sender) { }
    }
}
