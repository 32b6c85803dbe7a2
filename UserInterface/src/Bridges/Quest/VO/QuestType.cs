namespace UserInterface.Bridges.Quest.VO
{
	/// <summary>
	/// The kind of a quest (QuestVO.Type); QuestBridge groups them by the menu they lead to, the journal's tabs by their list.
	/// </summary>
	public enum QuestType
	{
		DailyQuest,
		WeeklyQuest,
		Achievement,
		KillBosses,
		DeathallyBosses,
		UnlockChamps,
		UpgradeChamp,
		XPChamp,
		XPCard,
		UnlockCards,
		RankUp,
		UpgradeCard,
		TrainingQuests,
		CoinQuest,
		EventLogin,
		BuyGenericPacks,
		UpgradeGear,
		StarGear,
		BattlePVP,
	}
}
