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
		/// The tweens SetNextTween runs on each target, until they complete or are cancelled.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<DisplayObject, System.Collections.Generic.List<ITween>> currentTweens = new System.Collections.Generic.Dictionary<DisplayObject, System.Collections.Generic.List<ITween>>();

		/// <summary>
		/// Runs tween on target, updated on each tick of the shared ticker until it completes.
		/// </summary>
		public static void SetNextTween(this DisplayObject target, ITween tween, object param)
		{
			System.Collections.Generic.List<ITween> tweens;
			if (!currentTweens.TryGetValue(target, out tweens))
			{
				tweens = new System.Collections.Generic.List<ITween>();
				currentTweens[target] = tweens;
			}
			tweens.Add(tween);
			Ticker.TickEventHandler onTick = null;
			onTick = (sender, e) =>
			{
				if (!tween.IsComplete)
				{
					tween.Update();
				}
				if (tween.IsComplete)
				{
					Ticker.Instance.Tick -= onTick;
					tweens.Remove(tween);
				}
			};
			Ticker.Instance.Tick += onTick;
		}

		/// <summary>
		/// Stops the tweens SetNextTween runs on target; they make no completion call.
		/// </summary>
		public static void CancelCurrentTweens(DisplayObject target)
		{
			System.Collections.Generic.List<ITween> tweens;
			if (currentTweens.TryGetValue(target, out tweens))
			{
				tweens.ForEach(x => x.IsComplete = true);
			}
		}

		/// <summary>
		/// Takes target's alpha from one value to another over duration seconds after delay seconds.
		/// </summary>
		public static Tween Alpha(DisplayObject target, float from, float to, float delay, float duration, EaseDelegate ease, CompleteDelegate onComplete)
		{
			target.Alpha = from;
			var tween = new Tween(target, duration, new TweenProperties(new { Alpha = to }, delay, ease));
			if (onComplete != null)
				tween.Complete += onComplete;
			return tween;
		}

		/// <summary>
		/// Calls next when tween completes; a tween it returns is run on the same target.
		/// </summary>
		public static void SetNextTween(this Tween tween, System.Func<ITween> next)
		{
			tween.Complete += sender =>
			{
				ITween nextTween = next();
				if (nextTween != null && tween.Target is DisplayObject)
				{
					((DisplayObject)tween.Target).SetNextTween(nextTween, null);
				}
			};
		}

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
