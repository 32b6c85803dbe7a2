using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Utilities
{
	/// <summary>
	/// A tween's callback (start, update, complete, repeat): the tween and the parameter given
	/// with the callback.
	/// </summary>
	public delegate void TweenDelegate(ITween tween, object param);

	/// <summary>
	/// What a TweenLite animates; its members are read by TweenLite as it starts.
	/// </summary>
	public class TweenLiteArgs
	{
		/// <summary>
		/// Read by name as TweenMax reads its settings: a member left null is not set.
		/// Delay is in milliseconds; Repeat counts the runs after the first.
		/// </summary>
		public long? Delay;
		public TweenDelegate OnStart;
		public TweenDelegate OnComplete;
		public int? Repeat;
		public float? X;
		public float? Y;
		public EaseType? Ease;
		public bool? UseFrame;
	}
}
