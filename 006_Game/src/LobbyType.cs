namespace Game
{
	/// <summary>
	/// The kind of lobby the client is in (GameClientComponent.CurrentLobbyType, set by its template); no member is named by any caller.
	/// </summary>
	public enum LobbyType
	{
	}
}
