namespace UserInterface.Utilities
{
	/// <summary>
	/// Builds the settings of a TweenLite, one call a setting.
	/// </summary>
	public class TweenLiteOptions
	{
		internal TweenLiteArgs Args { get; } = new TweenLiteArgs();

		/// <summary>
		/// The style the target takes (its place), read with the target as the tween starts.
		/// </summary>
		internal StyleMap Style { get; private set; }

		/// <summary>
		/// Whether the target shows (or hides) as the tween starts; null leaves it as it is.
		/// </summary>
		internal bool? TargetVisible { get; private set; }

		/// <summary>
		/// Waits seconds before the tween runs.
		/// </summary>
		public TweenLiteOptions Delay(float seconds)
		{
			Args.Delay = (long)(seconds * 1000);
			return this;
		}

		public TweenLiteOptions OnStart(TweenDelegate onStart)
		{
			Args.OnStart = onStart;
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

		/// <summary>
		/// How the tween eases in and out.
		/// </summary>
		public TweenLiteOptions Ease(EaseType ease)
		{
			Args.Ease = ease;
			return this;
		}

		/// <summary>
		/// The target tweens to the place the style (a StyleMap) gives it.
		/// </summary>
		public TweenLiteOptions ApplyStyle(object style)
		{
			Style = style as StyleMap;
			return this;
		}

		/// <summary>
		/// The target shows (or hides) as the tween starts.
		/// </summary>
		public TweenLiteOptions Visible(bool visible)
		{
			TargetVisible = visible;
			return this;
		}

		/// <summary>
		/// The style's place for that target, into the tween's end values.
		/// </summary>
		internal void ApplyTo(Ixtarex.Engine.UI.Flash.Display.DisplayObject target)
		{
			if (Style == null || target == null)
				return;
			if (Style.Prop == StyleProp.POSITION && Style.Value is Ixtarex.Engine.UI.Flash.Geom.Point)
			{
				Ixtarex.Engine.UI.Flash.Geom.Point position = (Ixtarex.Engine.UI.Flash.Geom.Point)Style.Value;
				Args.X = position.X;
				Args.Y = position.Y;
			}
			else if (Style.Prop == StyleProp.PERCENTAGE && target.Parent != null)
			{
				Args.X = target.Parent.Width * System.Convert.ToSingle(Style.Value) / 100f;
			}
		}
	}
}
