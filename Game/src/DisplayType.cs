namespace Game
{
	/// <summary>
	/// How a group play room is entered, as the interface shows it.
	/// </summary>
	public enum DisplayType
	{
		ENTER_PARTY_ROOM,
		ENTER_PARTY_LEADER,
		AUTOMATCH,
		ACCEPTED_INVITATION
	}
}
