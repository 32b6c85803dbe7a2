namespace UserInterface.Bridges.Setting
{
	/// <summary>
	/// A quality level of the graphics settings (shadows, environment, frame limiter); the bridge's presets name LOW and MEDIUM.
	/// </summary>
	public enum GraphicsQuality
	{
		LOW,
		MEDIUM,
	}
}
