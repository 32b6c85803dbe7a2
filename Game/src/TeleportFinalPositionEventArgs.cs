/*
 * Plain event data, not skill event data, with a write-only FinalPosition.
 */
namespace Game
{
	internal class TeleportFinalPositionEventArgs : System.EventArgs
	{
		public Ixtarex.Engine.Vector3 FinalPosition
		{
			set
			{
			}
		}
	}
}
