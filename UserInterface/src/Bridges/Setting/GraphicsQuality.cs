namespace UserInterface.Bridges.Setting
{
	/// <summary>
	/// A quality level of the graphics settings (shadows, environment, frame limiter); the bridge's presets name LOW and MEDIUM, the settings tab's lists a third level.
	/// </summary>
	public enum GraphicsQuality
	{
		LOW,
		MEDIUM,
		HIGH,
	}
}
