namespace Game
{
	/// <summary>
	/// The kind of lobby the client is in (GameClientComponent.CurrentLobbyType, set by its template).
	/// </summary>
	public enum LobbyType
	{
		PRIVATE,
		MOBA,
		BotMOBA
	}
}
