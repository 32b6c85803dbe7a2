namespace Game
{
	/// <summary>
	/// The skill targeting settings: the template path ("file:name") of each targeting marker, in
	/// SkillTargetingComponent's marker order (range circle, AOE circle, line, cone, arrow,
	/// perpendicular line): the blank marker templates shipped with the game's data.
	/// </summary>
	public static class SkillTargetingConfiguration
	{
		public static string[] SkillTargetingMarkerTemplatesPath =
		{
			"VFX/SkillTargeting/RangeCirleMarker.template:RangeCirleMarker",
			"VFX/SkillTargeting/CirleAOEMarker.template:CirleAOEMarker",
			"VFX/SkillTargeting/LineMarker.template:LineMarker",
			"VFX/SkillTargeting/ConeMarker.template:ConeMarker",
			"VFX/SkillTargeting/ArrowMarker.template:ArrowMarker",
			"VFX/SkillTargeting/PerpendicularLineMarker.template:PerpendicularLineMarker",
		};
	}
}
