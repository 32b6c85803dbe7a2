/*
 * Holds a static handler shaped for an event carrying string items.
 */
namespace Ixtarex.Engine
{
    public static class GameProcess
    {
		public static void runProcess_OutputDataReceived(object sender, Util.ItemEventArgs<string> e)
		{

		}
    }
}
