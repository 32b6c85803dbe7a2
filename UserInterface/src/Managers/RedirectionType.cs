namespace UserInterface.Managers
{
	/// <summary>
	/// Where RedirectionManager.Redirect sends the player (ChallengeItemVO.Type); no caller names a value yet.
	/// </summary>
	public enum RedirectionType
	{
	}
}
