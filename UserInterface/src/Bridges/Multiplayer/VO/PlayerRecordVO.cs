namespace UserInterface.Bridges.Multiplayer.VO
{
	/// <summary>
	/// One player's record in a finished match (MobaResultVO's blue and red lists); no caller names a member yet.
	/// </summary>
	public class PlayerRecordVO
	{
	}
}
