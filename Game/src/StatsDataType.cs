namespace Game
{
	/// <summary>
	/// The kind of data a gear stat definition (GearStatsDefinition.DataType) holds. No kind is
	/// named by the game's code yet.
	/// </summary>
	public enum StatsDataType
	{
	}
}
