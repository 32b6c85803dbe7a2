namespace Game
{
	/// <summary>
	/// How the game leads the player on after a mission (MissionState.Redirection). The default
	/// value, 0, redirects as usual; AVOID_AUTO_REDIRECT asks the server not to.
	/// </summary>
	public enum MissionRedirection
	{
		AVOID_AUTO_REDIRECT = 1
	}
}
