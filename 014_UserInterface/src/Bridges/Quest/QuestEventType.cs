namespace UserInterface.Bridges.Quest
{
	/// <summary>
	/// What happened to a quest (QuestEventArgs.Type, QuestBridge.DispatchEvent); no caller names a value yet.
	/// </summary>
	public enum QuestEventType
	{
	}
}
