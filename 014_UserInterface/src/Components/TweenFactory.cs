using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Components
{
    /// <summary>
    /// Stops tweens: a tween itself, or the tweens running on a display object.
    /// </summary>
    public class TweenFactory
    {
        /// <summary>
        /// A tween of duration ms after delay ms that calls onUpdate with param on each tick once played.
        /// </summary>
        public static DelayTween GetTweenDela(float delay, float duration, System.Action<DelayTween, object> onUpdate, object param)
        {
            return new DelayTween(delay, duration, onUpdate, param);
        }

        public static void Remove(object target)
        {
            Ixtarex.Engine.UI.Animation.Tween tween = target as Ixtarex.Engine.UI.Animation.Tween;
            if (tween != null)
            {
                tween.Kill();
                return;
            }
            ITween iTween = target as ITween;
            if (iTween != null)
            {
                iTween.IsComplete = true;
                return;
            }
            DisplayObject displayObject = target as DisplayObject;
            if (displayObject != null)
                TweenMax.KillAllByTarget(displayObject);
        }
    }
}
