namespace Game
{
	/// <summary>
	/// Where a move-away movement's distance is checked from: the computed destination
	/// (PositionOrigin) or the moved object's own position (TargetOrigin).
	/// </summary>
	public enum MoveAwayFromDistanceCalculationOrigin
	{
		PositionOrigin,
		TargetOrigin,
	}
}
