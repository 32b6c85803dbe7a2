namespace Game
{
	/// <summary>
	/// The game's side of the HUD's slave portraits: the UI sets the input of the slave whose
	/// portrait is held, and the main character's controls read what it picks.
	/// </summary>
	public static class HudSlavesController
	{
		/// <summary>
		/// The input of the slave whose portrait is held, null when none.
		/// </summary>
		public static CharacterInputComponent currentSlavePressed;
	}
}
