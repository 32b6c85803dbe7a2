namespace Game
{
	/// <summary>
	/// A component that overrides what the top-down camera follows
	/// (TopDownCameraComponent; MOBACameraFollowTargetOverrideComponent implements it).
	/// </summary>
	internal interface IFollowTargetOverride
	{
	}
}
