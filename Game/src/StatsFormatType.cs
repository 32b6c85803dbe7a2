namespace Game
{
	/// <summary>
	/// How a gear stat's value is shown: as a flat amount or as a percentage (the two parts of a
	/// StatValue).
	/// </summary>
	public enum StatsFormatType
	{
		Flat,
		Percent
	}
}
