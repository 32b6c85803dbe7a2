namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// Handles a skill button's request to show its skill's details.
	/// </summary>
	public delegate void SkillDetailEvent(object sender, HUDSkillDetailEventArgs e);
}
