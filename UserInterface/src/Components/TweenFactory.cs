using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Components
{
    /// <summary>
    /// The ease of a tween CreateTween makes.
    /// </summary>
    public enum TweenType
    {
        Back,
        Quadratic
    }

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

        /// <summary>
        /// A tween easing out as its type names, whose target (SetTarget) and members (Add) are given before it starts (Start).
        /// </summary>
        public static ITween CreateTween(TweenType type)
        {
            return new MemberTween(type == TweenType.Back ? (EaseDelegate)Ixtarex.Engine.UI.Animation.Easing.Back.EaseOut : Ixtarex.Engine.UI.Animation.Easing.Quadratic.EaseOut);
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
