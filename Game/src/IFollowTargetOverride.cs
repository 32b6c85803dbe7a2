using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A component that overrides what the top-down camera follows
	/// (TopDownCameraComponent; MOBACameraFollowTargetOverrideComponent implements it).
	/// </summary>
	internal interface IFollowTargetOverride
	{
		/// <summary>
		/// The object the camera follows in place of its follow target.
		/// </summary>
		GameObject GameObject { get; }

		/// <summary>
		/// Moves the followed object for this step (run by the camera before it places itself).
		/// </summary>
		void UpdateCameraMovement();

		void Reset();
	}
}
