namespace UserInterface.Controls.Background
{
	/// <summary>
	/// The backdrop a menu asks for (MenuBase.BackgroundType); NONE asks for none.
	/// </summary>
	public enum BackgroundType
	{
		NONE
	}
}
