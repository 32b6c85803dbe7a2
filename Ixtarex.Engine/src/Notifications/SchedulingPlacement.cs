namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// How a rule's notification finds its place: REGEX matches keys by the rule's pattern.
	/// </summary>
	public enum SchedulingPlacement
	{
		REGEX,
	}
}
