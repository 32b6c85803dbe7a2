using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.TeamSelection.Controls;

namespace UserInterface.Menus.GuildWar.Controls
{
	/// <summary>
	/// One champion slot of a guild war team, shown as a team-selection portrait.
	/// </summary>
	internal class DefenseTeamItem : TeamSelectionChampionPortrait
	{
		/// <summary>
		/// The champion in the slot; null while the slot is empty.
		/// </summary>
		public object ChampionData { get; set; }

		public DefenseTeamItem()
			: base()
		{
		}

		/// <summary>
		/// Puts the champion in the slot and shows it on the portrait.
		/// </summary>
		public void RefreshDisplay(ChampionVO champion)
		{
			ChampionData = champion;
			ChampionVO = champion;
		}
	}
}
