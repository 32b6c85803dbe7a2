namespace UserInterface.Controls.StarComponent
{
	/// <summary>
	/// The look of a champion's stars (star components, the top bar's champion, ChampionVO).
	/// </summary>
	public enum StarType
	{
		Star,
		FEARED_CHARACTER,
		PLAYERBASE_DARKSIDE_GREEN
	}
}
