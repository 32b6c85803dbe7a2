using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Controls.GuildWar
{
	/// <summary>
	/// One tab of the guild war attack screen's tab list.
	/// </summary>
	internal class GuildWarAttackTabItem : ListViewItem
	{
		/// <summary>
		/// The tab this item stands for: the item's data.
		/// </summary>
		public BattleTabs data
		{
			get { return (BattleTabs)Data; }
		}
	}
}
