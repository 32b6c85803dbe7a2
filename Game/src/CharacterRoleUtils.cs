namespace Game
{
	/// <summary>
	/// Reading a character role: its place within its side (the player's side: Player, Ally; the foes: Enemy, Neutral).
	/// </summary>
	public static class CharacterRoleUtils
	{
		/// <summary>
		/// The role's index within its side: Player and Enemy 0, Ally and Neutral 1; a role of no side 0.
		/// </summary>
		public static int GetIndexInTeam(CharacterRole role)
		{
			switch (role)
			{
				case CharacterRole.Ally:
				case CharacterRole.Neutral:
					return 1;
				default:
					return 0;
			}
		}
	}
}
