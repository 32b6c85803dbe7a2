namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks a component that animates its object (the embedded animator, the animation binder):
	/// its events and its named inputs (BaseAnimatorComponent holds both).
	/// </summary>
	public interface IAnimator
	{
		event AnimatorEventHandler EventHandlers;

		void SetInput(string name, object value);

		/// <summary>
		/// Whether the network supports the animator's playback; false for one that plays only here.
		/// </summary>
		bool NetworkSupport { get; set; }
	}
}
