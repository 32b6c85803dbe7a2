namespace Game.Tracking
{
	/// <summary>
	/// Fixed values; the two ADS values are consecutive, and so are YES and NO.
	/// </summary>
	public enum YesNo
	{
		ADS_ARE_MUTED = 327970,
		ADS_NOT_MUTED = 327971,
		YES = 328836,
		NO = 328837
	}
}
