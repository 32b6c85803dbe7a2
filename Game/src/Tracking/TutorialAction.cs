/*
 * Tutorial-action enum for tracking with no members; its default value is 0.
 */
namespace Game.Tracking
{
	public enum TutorialAction
	{
	}
}
