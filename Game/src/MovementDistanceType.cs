namespace Game
{
	/// <summary>
	/// How a movement's distance is given: Absolute is a distance in world units.
	/// </summary>
	public enum MovementDistanceType
	{
		Absolute,
	}
}
