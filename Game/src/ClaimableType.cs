namespace Game
{
	/// <summary>
	/// The kinds of reward a player claims from a spending event: a milestone, or a bingo grid's
	/// row, column, whole grid or task.
	/// </summary>
	public enum ClaimableType
	{
		None,
		Milestone,
		Row,
		Column,
		Grid,
		Task,
	}
}
