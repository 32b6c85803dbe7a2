using System;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// A skill button asks the HUD to show its skill's details (HUDSkillButton.DisplaySkillDetail);
	/// no handler reads a member yet.
	/// </summary>
	public class HUDSkillDetailEventArgs : EventArgs
	{
	}
}
