namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks a component that animates its object (the embedded animator, the animation binder).
	/// </summary>
	public interface IAnimator
	{
	}
}
