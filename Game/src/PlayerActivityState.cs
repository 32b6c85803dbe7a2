namespace Game
{
	/// <summary>
	/// Activity flags of a match player: PlayerComponent adds and removes them (active character,
	/// away from keyboard, out of the allowed area) and MultiplayerComponent hears of each change.
	/// </summary>
	[System.Flags]
	public enum PlayerActivityState
	{
		None = 0,
		ACTIVE_CHARACTER = 1,
		AFK_CHARACTER = 2,
		OOA_CHARACTER = 4,
		/// <summary>
		/// The character sleeps: the MOBA HUD hides the minimap and the camera's drag zone.
		/// </summary>
		Sleep = 8
	}
}
