namespace UserInterface.Utilities
{
	/// <summary>
	/// What a tween does as it starts and once it ends: its length (ms) and the calls made then.
	/// </summary>
	public class TweenNode
	{
		public float Duration { get; set; }
		public TweenDelegate OnStart { get; set; }
		public TweenDelegate OnComplete { get; set; }
	}
}
