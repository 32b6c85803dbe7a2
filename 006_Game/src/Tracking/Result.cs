namespace Game.Tracking
{
	public enum Result
	{
	}
}
