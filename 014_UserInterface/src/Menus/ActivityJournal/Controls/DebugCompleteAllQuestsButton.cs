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
		private TouchEventHandler _touchEndCallback;

		/// <summary>
		/// The menu whose quests the button completes.
		/// </summary>
		public MenuBase RootMenu { get; set; }

		/// <summary>
		/// Called when the button is released; null stops it.
		/// </summary>
		public TouchEventHandler TouchEndCallback
		{
			set
			{
				if (_touchEndCallback != null) TouchEnd -= _touchEndCallback;
				_touchEndCallback = value;
				if (value != null) TouchEnd += value;
			}
		}
	}
}
