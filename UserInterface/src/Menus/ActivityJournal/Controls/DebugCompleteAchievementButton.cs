using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	/// <summary>
	/// The journal's cheat button that completes the task of its bingo cell.
	/// </summary>
	public class DebugCompleteAchievementButton : SimpleButton
	{
		/// <summary>
		/// Sets the button up again once it is back in its cell (its root).
		/// </summary>
		public new void Init()
		{
			base.Init();
		}
	}
}
