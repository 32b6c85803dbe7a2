namespace UserInterface.Bridges.Mission.VO
{
	/// <summary>
	/// The kind of a mission's stage (DifficultyVO.StageType, sent to the views as its int); no caller names a value yet.
	/// </summary>
	public enum StageType
	{
	}
}
