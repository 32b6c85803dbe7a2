namespace UserInterface.Managers
{
	/// <summary>
	/// Keys the UI keeps beside LocalStorageManager's own, named as those are.
	/// </summary>
	public static class UserInterfaceConstant
	{
		public const string KEY_USE_GAMEPAD_TUTORIAL_SHOWED = "HISTORY.KEY_USE_GAMEPAD_TUTORIAL_SHOWED";
	}
}
