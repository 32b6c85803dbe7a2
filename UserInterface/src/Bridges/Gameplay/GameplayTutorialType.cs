namespace UserInterface.Bridges.Gameplay
{
	/// <summary>
	/// The tutorial a gameplay runs: none, or the first-time (FTUE) one.
	/// </summary>
	public enum GameplayTutorialType
	{
		DISABLED,
		FTUE,
	}
}
