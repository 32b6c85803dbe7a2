namespace UserInterface.Bridges.Multiplayer.VO
{
	/// <summary>
	/// One rival of the arena (a RivalItem card, the Arena menu's handlers); no caller names a member yet.
	/// </summary>
	public class RivalVO
	{
	}
}
