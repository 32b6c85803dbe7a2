namespace UserInterface.Utilities
{
	/// <summary>
	/// The axis PositionUtilities.FlipInPosition scales along.
	/// </summary>
	public enum ScaleAxis
	{
		ScaleX,
		ScaleY
	}
}
