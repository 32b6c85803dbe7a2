namespace Game
{
	/// <summary>
	/// The state a StaticCharacterSynchronizationComponent syncs for a stationary character (its
	/// RemoteState), the counterpart of CharacterInputRemoteState for moving ones.
	/// </summary>
	public struct StaticCharacterRemoteState
	{
	}
}
