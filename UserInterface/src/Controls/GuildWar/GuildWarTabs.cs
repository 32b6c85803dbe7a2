using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Controls.GuildWar
{
	/// <summary>
	/// The tabs of the guild war screen: the war's leaderboard and its rewards.
	/// </summary>
	internal enum GuildWarTabs
	{
		LeaderBoard,
		Rewards
	}

	/// <summary>
	/// One tab of the guild war screen's tab list.
	/// </summary>
	internal class GuildWarTabItem : ListViewItem
	{
		/// <summary>
		/// The tab this item stands for: the item's data.
		/// </summary>
		public GuildWarTabs data
		{
			get { return (GuildWarTabs)Data; }
		}
	}
}
