namespace UserInterface.Bridges.Sound
{
	/// <summary>
	/// The labels of the UI's sound effects.
	/// </summary>
	public static class AudioConst
	{
		public const string SFX_UI_Match_Victory_Banner = "SFX_UI_Match_Victory_Banner";
		public const string SFX_UI_Match_Victory_XP_Counter = "SFX_UI_Match_Victory_XP_Counter";
	}
}
