namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks a constraint that works about an axis (hinge, ragdoll, slider).
	/// </summary>
	public interface IAxisConstraint
	{
	}
}
