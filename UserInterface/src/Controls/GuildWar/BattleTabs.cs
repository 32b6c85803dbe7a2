namespace UserInterface.Controls.GuildWar
{
	/// <summary>
	/// The tabs of the guild war attack screen.
	/// </summary>
	internal enum BattleTabs
	{
	}
}
