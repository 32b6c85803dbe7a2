namespace UserInterface.Bridges.Setting.VO
{
	/// <summary>
	/// The language chosen in the settings (SettingVO.LanguageType); no caller names a value yet.
	/// </summary>
	public enum LanguageType
	{
	}
}
