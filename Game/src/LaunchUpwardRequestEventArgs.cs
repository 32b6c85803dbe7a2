/*
 * Result of a request to launch an object upward; Object is write-only.
 */
using Ixtarex.Aspects;

namespace Game
{
	internal class LaunchUpwardRequestEventArgs : MovementRequestEventArgs
	{
		private Ixtarex.Engine.GameObject launchedObject;

		public Ixtarex.Engine.GameObject Object
		{
			set
			{
			}
		}
	}
}
