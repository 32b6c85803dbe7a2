namespace UserInterface.Bridges.Setting
{
	/// <summary>
	/// The render target's multisampling (GraphicsSettings.renderTargetMSAA); the bridge's presets name DISABLED and LEVEL_1.
	/// </summary>
	public enum MSAALevel
	{
		DISABLED,
		LEVEL_1,
	}
}
