namespace Game
{
	/// <summary>
	/// The result of setting the user's details (SetUserDetailsResponse.SetUserDetailsResult). The age gate names Success.
	/// </summary>
	public enum SetUserDetailsResultType
	{
		Success,
	}
}
