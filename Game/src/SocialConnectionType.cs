namespace Game
{
	/// <summary>
	/// What a SocialDataObject stands for in the player's social list: a friend, or someone known
	/// from outside the game; None while it is not known.
	/// </summary>
	public enum SocialConnectionType
	{
		None,
		Friend,
		External
	}

	/// <summary>
	/// A finer kind of social entry: a suggestion has None, a friend made up by the game (a
	/// champion lent without a real player behind it) is an ArtificialFriend.
	/// </summary>
	public enum SocialConnectionSubtype
	{
		None,
		ArtificialFriend
	}
}
