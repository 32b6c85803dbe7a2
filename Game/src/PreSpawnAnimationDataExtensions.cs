/*
 * Declares an internal static class that has no members, so it provides nothing to call.
 */
using Ixtarex.Logs;

namespace Game
{
    static class PreSpawnAnimationDataExtensions
    {
	}
}
