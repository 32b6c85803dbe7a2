namespace UserInterface.Utilities
{
	/// <summary>
	/// A TweenMax ease: the eased ratio for a ratio of the run (0 to 1).
	/// </summary>
	public delegate float EaseDelegate(float ratio);
}
