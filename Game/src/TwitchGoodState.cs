namespace Game
{
	/// <summary>
	/// What is to be done next with a Twitch good (TwitchGood.NextInstruction). No caller names a
	/// state yet.
	/// </summary>
	public enum TwitchGoodState
	{
	}
}
