namespace UserInterface.Utilities
{
	/// <summary>
	/// Builds the settings of a TweenLite, one call a setting.
	/// </summary>
	public class TweenLiteOptions
	{
		internal TweenLiteArgs Args { get; } = new TweenLiteArgs();

		/// <summary>
		/// Waits seconds before the tween runs.
		/// </summary>
		public TweenLiteOptions Delay(float seconds)
		{
			Args.Delay = (long)(seconds * 1000);
			return this;
		}

		public TweenLiteOptions OnComplete(TweenDelegate onComplete)
		{
			Args.OnComplete = onComplete;
			return this;
		}

		/// <summary>
		/// The callback gets only the completion's param.
		/// </summary>
		public TweenLiteOptions OnComplete(System.Action<object> onComplete)
		{
			Args.OnComplete = (tween, param) => onComplete(param);
			return this;
		}

		/// <summary>
		/// The tween runs on the ticker's clock (its time, not a count of frames).
		/// </summary>
		public TweenLiteOptions SetUseFastTicker()
		{
			Args.UseFrame = false;
			return this;
		}

		public TweenLiteOptions SetOnComplete(TweenDelegate onComplete)
		{
			return OnComplete(onComplete);
		}

		/// <summary>
		/// Runs the tween again each time it ends, until it is killed.
		/// </summary>
		public TweenLiteOptions RepeatForever()
		{
			Args.Repeat = int.MaxValue;
			return this;
		}

		/// <summary>
		/// Tweens the target's X to x.
		/// </summary>
		public TweenLiteOptions X(float x)
		{
			Args.X = x;
			return this;
		}
	}
}
