namespace Game
{
	/// <summary>
	/// Which side drives a tutorial call: LOCAL is the player's own client.
	/// </summary>
	public enum Authority
	{
		LOCAL,
	}
}
