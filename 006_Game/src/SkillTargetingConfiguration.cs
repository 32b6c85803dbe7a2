namespace Game
{
	/// <summary>
	/// The skill targeting settings: the template path ("file:name") of each targeting marker, in
	/// SkillTargetingComponent's marker order (range circle, AOE circle, line, cone, arrow,
	/// perpendicular line). Set by the game's setup before a character's targeting is activated.
	/// </summary>
	public static class SkillTargetingConfiguration
	{
		public static string[] SkillTargetingMarkerTemplatesPath = new string[6];
	}
}
