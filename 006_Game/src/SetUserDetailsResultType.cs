namespace Game
{
	/// <summary>
	/// The result of setting the user's details (SetUserDetailsResponse.SetUserDetailsResult). No value is named by the game's code yet.
	/// </summary>
	public enum SetUserDetailsResultType
	{
	}
}
