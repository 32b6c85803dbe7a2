using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Utilities
{
	/// <summary>
	/// Stopping a tween the UI holds by its interface.
	/// </summary>
	public static class TweenExtensions
	{
		/// <summary>
		/// Stops the tween where it is, with no completion call (nothing for a tween that is not a
		/// TweenLite).
		/// </summary>
		public static void SafeKill(this ITween tween)
		{
			(tween as TweenLite)?.Kill();
		}

		/// <summary>
		/// With autoKill, the tween is stopped once it completes (after its completion call).
		/// </summary>
		public static ITween SetAutoKill(this ITween tween, bool autoKill)
		{
			TweenLite tweenLite = tween as TweenLite;
			if (autoKill && tweenLite != null)
			{
				TweenDelegate onComplete = tweenLite.OnComplete;
				tweenLite.OnComplete = (t, param) =>
				{
					if (onComplete != null)
						onComplete(t, param);
					tweenLite.Kill();
				};
			}
			return tween;
		}
	}
}
