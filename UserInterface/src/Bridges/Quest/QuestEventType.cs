namespace UserInterface.Bridges.Quest
{
	/// <summary>
	/// What happened to a quest (QuestEventArgs.Type, QuestBridge.DispatchEvent); the journal's debug claim names its values.
	/// </summary>
	public enum QuestEventType
	{
		MissionComplete,
		MissionRewardComplete,
	}
}
