namespace UserInterface.Bridges.Setting
{
	/// <summary>
	/// The graphics preset chosen (GraphicsSettings.graphicsPreset); no caller names a value yet.
	/// </summary>
	public enum GraphicsPreset
	{
	}
}
