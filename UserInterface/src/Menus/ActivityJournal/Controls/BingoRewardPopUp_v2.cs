using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Content;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	/// <summary>
	/// The journal's pop-up that shows the rewards of a bingo cell.
	/// </summary>
	public class BingoRewardPopUp_v2 : Sprite
	{
		public List<RewardVO> RewardVos { get; set; }

		/// <summary>
		/// The kind of content the pop-up's background shows.
		/// </summary>
		public ContentType BackgroundContentType { get; set; }

		/// <summary>
		/// The pop-up starts hidden, with no rewards.
		/// </summary>
		public void Init()
		{
			Visible = false;
			RewardVos = null;
		}

		/// <summary>
		/// Shows the pop-up over the journal.
		/// </summary>
		public void Show()
		{
			Visible = true;
		}
	}
}
