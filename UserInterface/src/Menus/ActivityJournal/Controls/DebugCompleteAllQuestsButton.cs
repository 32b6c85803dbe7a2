using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	/// <summary>
	/// The journal's cheat button that completes and claims every quest of its menu.
	/// </summary>
	public class DebugCompleteAllQuestsButton : SimpleButton
	{
		/// <summary>
		/// The menu whose quests the button completes.
		/// </summary>
		public MenuBase RootMenu { get; set; }
	}
}
