namespace UserInterface.Bridges.Leaderboard.VO
{
	/// <summary>
	/// The guild war's reward of a rank: the rank, the guild it goes to and the score it stands for.
	/// </summary>
	public class GuildRewardVO
	{
		public int rank;
		public string guildId;
		public int score;
	}

	/// <summary>
	/// A guild's entry of the guild war's leaderboard: its rank, id, score, battles remaining and crowns.
	/// </summary>
	public class GuildRankingVO
	{
		public int rank;
		public string guildId;
		public int score;
		public string battleRemaining;
		public int crownCount;
	}
}
