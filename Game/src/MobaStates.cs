namespace Game
{
	/// <summary>
	/// The state of a MOBA match as the mini-game reports it (GameClientComponent.CurrentMobaState); no member is named by any caller.
	/// </summary>
	public enum MobaStates
	{
	}
}
