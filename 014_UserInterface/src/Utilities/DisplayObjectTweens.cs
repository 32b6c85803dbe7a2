using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Utilities
{
	/// <summary>
	/// Tweens started straight from a display object.
	/// </summary>
	public static class DisplayObjectTweens
	{
		/// <summary>
		/// Fades target to alpha over duration seconds; onComplete runs at the end.
		/// </summary>
		public static Tween AlphaTo(this DisplayObject target, float alpha, float duration, CompleteDelegate onComplete = null)
		{
			var tween = new Tween(target, duration, new TweenProperties(new { Alpha = alpha }));

			if (onComplete != null)
				tween.Complete += onComplete;

			return tween;
		}
	}
}
