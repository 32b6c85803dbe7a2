namespace UserInterface.Bridges.Inbox.VO
{
	/// <summary>
	/// Where a message stands for the player: not read yet, read, or read with nothing left to claim.
	/// </summary>
	public enum MessageStatus
	{
		Unread,
		Read,
		Empty
	}
}
