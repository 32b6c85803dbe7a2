namespace UserInterface.Utilities
{
	/// <summary>
	/// Whether a TweenPropertyInfo's EndValue is the value reached or the change from StartValue.
	/// </summary>
	public enum EndValueType
	{
		Absolute,
		Relative
	}
}
