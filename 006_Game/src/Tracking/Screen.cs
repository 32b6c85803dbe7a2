namespace Game.Tracking
{
	public enum Screen
	{
	}
}
