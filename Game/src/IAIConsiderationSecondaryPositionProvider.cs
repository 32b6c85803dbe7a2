namespace Game
{
	/// <summary>
	/// Marks a component that gives a character's AI a second place to consider beside its own
	/// (a drone spawner's drone). The character keeps the one it holds
	/// (CharacterComponent.AIConsiderationSecondaryPositionProvider).
	/// </summary>
	internal interface IAIConsiderationSecondaryPositionProvider
	{
	}
}
