namespace UserInterface.Bridges.Quest.VO
{
	/// <summary>
	/// What a quest asks the player to do (QuestVO.Action); QuestBridge.MissionRedirection opens the menu where it is done.
	/// </summary>
	public enum QuestActionType
	{
		Daily_SummonOneAdvanced,
		Daily_FightEnemyTurret,
		Daily_battle,
		Pvp_battle,
		Daily_visitFriend,
		Daily_shareFacebook,
		Daily_specialMission,
		Daily_championLevelUp,
		Daily_cardLevelUp,
		Daily_rankUp,
		Daily_rareSummon,
		Daily_epicSummon,
		Pvp_collectionScore,
		Pvp_battleWon,
		Pvp_damageLakunza,
		Pvp_kill,
		Pvp_specialAttack,
		Daily_useUltimate,
		Daily_fightGear,
		Achievement_DailyQuest,
		Achievement_ChampionsLvl,
		Achievement_ChampionAscend,
		Achievement_ChampionsCount,
		Achievement_GetChampion,
		Achievement_CardUpgrade,
		Achievement_ChampionsSkill,
		Recruitment_AdvancedSummon,
		Elite_win,
		Pvp_win,
		Pvp_kills,
		Pvp_achievementCenterPoints
	}
}
