namespace UserInterface.Controls.FreemiumBar
{
	/// <summary>
	/// How the top bar shows itself for a menu (MenuBase.FreemiumDisplayType, FreemiumBar.DisplayType); no caller names a value yet.
	/// </summary>
	public enum FreemiumDisplayType
	{
	}
}
