namespace Game
{
	/// <summary>
	/// The slots of the characters' inputs in the frame's commit order (GameInputComponent.InputCommitOrder).
	/// </summary>
	public enum CharacterInputCommitOrder
	{
		CharacterController,
	}
}
