namespace Game
{
	/// <summary>
	/// Where the user stands in a matchmaking lobby. The lobby sends it as a number
	/// ("lobby_state"), so the values keep their order.
	/// </summary>
	public enum UserLobbyState
	{
		None,
		EnteredHost,
		EnteredGuest
	}
}
