namespace Ixtarex.Engine
{
	/// <summary>
	/// How a skill input (InputAction.TargetingProperties) aims: its range, how many it picks and
	/// what it aims at.
	/// </summary>
	public class TargetingProperties
	{
		public float Range { get; set; }

		public TargetingPattern TargetPattern { get; set; }

		public TargetingTarget TargetType { get; set; }
	}

	/// <summary>
	/// How many targets a skill input picks.
	/// </summary>
	public enum TargetingPattern
	{
		Unique,
	}

	/// <summary>
	/// What a skill input aims at.
	/// </summary>
	public enum TargetingTarget
	{
		TargetCharacter,
	}
}
