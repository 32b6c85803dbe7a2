using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.Leaderboard.VO;

namespace UserInterface.Controls.GuildWar
{
	/// <summary>
	/// A row of the guild war's rewards list: the reward of a rank.
	/// </summary>
	internal class RewardsListItem : ListViewItem
	{
		public new GuildRewardVO Data
		{
			get { return (GuildRewardVO)base.Data; }
			set { base.Data = value; }
		}
	}

	/// <summary>
	/// A row of the guild war's leaderboard: a guild's rank.
	/// </summary>
	internal class GuildRankingsListItem : ListViewItem
	{
		public new GuildRankingVO Data
		{
			get { return (GuildRankingVO)base.Data; }
			set { base.Data = value; }
		}
	}

	/// <summary>
	/// A row of the guild war's contributions: a member's entry.
	/// </summary>
	internal class PlayerProfileListItem : ListViewItem
	{
		public new RankVO Data
		{
			get { return (RankVO)base.Data; }
			set { base.Data = value; }
		}
	}
}
