namespace Game
{
	/// <summary>
	/// The mode a character is put in from outside its state machine (the buffs' debug verbs):
	/// Stunned enters its stunned state, Normal its default state.
	/// </summary>
	public enum CharacterMode
	{
		Normal = 0,
		Stunned,
	}
}
