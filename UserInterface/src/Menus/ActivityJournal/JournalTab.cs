namespace UserInterface.Menus.ActivityJournal
{
	/// <summary>
	/// The tab of the activity journal that a JournalMenu shows.
	/// </summary>
	public enum JournalTab
	{
	}
}
