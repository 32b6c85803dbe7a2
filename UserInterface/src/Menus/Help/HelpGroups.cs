namespace UserInterface.Menus.Help
{
	/// <summary>
	/// The help topics Help can show, one HelpPage each.
	/// </summary>
	public enum HelpGroups
	{
		Evolution,
		Arena,
		TeamSelection,
		AutoReplay,
		PowerUp,
	}
}
