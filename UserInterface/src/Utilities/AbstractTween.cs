namespace UserInterface.Utilities
{
	/// <summary>
	/// A tween that can be killed by its tag or by its cancellation token.
	/// </summary>
	public abstract class AbstractTween
	{
		public abstract int TagNum { get; set; }
		public abstract object CancellationToken { get; set; }
	}
}
