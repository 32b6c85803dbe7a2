namespace Game
{
	/// <summary>
	/// The keys of a hero's presentation values (HeroData.SetVariableValueAtIndex).
	/// </summary>
	public static class Signature
	{
		/// <summary>
		/// The hero's HUD offsets in the menu, for its prime and its awakened form.
		/// </summary>
		public enum Semantics
		{
			HUD_POSITION_OFFSET,
			HUD_AWAKENED_POSITION_OFFSET,
			HUD_ROTATION_OFFSET,
			HUD_AWAKENED_ROTATION_OFFSET,
			HUD_SCALE_OFFSET,
			HUD_AWAKENED_SCALE_OFFSET
		}
	}
}
