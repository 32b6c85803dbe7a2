namespace UserInterface.Bridges.Quest.VO
{
	/// <summary>
	/// The kind of a quest's reward (QuestRewardVO.Type); no caller names a value yet.
	/// </summary>
	public enum QuestRewardType
	{
	}
}
