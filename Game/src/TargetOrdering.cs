/*
 * Static class with no members.
 */
namespace Game
{
	internal static class TargetOrdering
	{
	}
}
