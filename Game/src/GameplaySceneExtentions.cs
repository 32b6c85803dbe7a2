/*
 * Gives World two extension methods, called as world.PauseGame() and world.ResumeGame().
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;

namespace Game
{
	public static class GameplaySceneExtentions
	{
		public static void PauseGame( this World world )
		{
		}

		public static void ResumeGame( this World world )
		{
		}
	}
}
