namespace Game
{
	/// <summary>
	/// The marker a skill shows while it is aimed (SkillData.TargetMarker), one-based in the order
	/// of SkillTargetingComponent's markers.
	/// </summary>
	public enum SkillTargetMarker
	{
		None,
		RangeCircle,
		CircleAOE,
		Line,
		Cone,
		Arrow,
		PerpendicularLine,
	}
}
