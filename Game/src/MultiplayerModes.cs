namespace Game
{
	/// <summary>
	/// The multiplayer mode matchmaking works for (GameMatchmakingComponent.Mode); no member is named by any caller.
	/// </summary>
	public enum MultiplayerModes
	{
	}
}
