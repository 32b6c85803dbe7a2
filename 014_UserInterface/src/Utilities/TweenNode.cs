namespace UserInterface.Utilities
{
	/// <summary>
	/// What a tween does once it ends: its length (ms) and the call made then.
	/// </summary>
	public class TweenNode
	{
		public float Duration { get; set; }
		public TweenDelegate OnComplete { get; set; }
	}
}
