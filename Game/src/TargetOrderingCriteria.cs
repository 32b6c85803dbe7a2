namespace Game
{
	/// <summary>
	/// One criterion of the order in which a target selector (BaseTargetSelectorComponent.TargetOrder,
	/// SkillComponent.InitialTargetOrder) ranks the targets it found. The lists come from the
	/// templates; no criterion is named by the game's code yet.
	/// </summary>
	public enum TargetOrderingCriteria
	{
	}
}
