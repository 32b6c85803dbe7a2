namespace UserInterface.Utilities
{
	/// <summary>
	/// Which end of a TweenPropertyInfo a TweenMax runs to.
	/// </summary>
	public enum DestinationValue
	{
		StartValue,
		EndValue
	}
}
