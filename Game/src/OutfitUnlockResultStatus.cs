namespace Game
{
	/// <summary>
	/// The result of an outfit unlock request (OutfitUnlockUserInterfaceRequestResponse.SubStatus). No value is named by the game's code yet.
	/// </summary>
	public enum OutfitUnlockResultStatus
	{
	}
}
