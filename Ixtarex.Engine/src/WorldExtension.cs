using System.Threading.Tasks;

namespace Ixtarex.Engine {
	/// <summary>
	/// RunOnWorld is async void, so callers can neither await it nor catch its exceptions.
	/// </summary>
	public static class WorldExtension {
		/// <summary>
		/// helper method to run task on world
		/// </summary>
		public static async void RunOnWorld(this Task asyncTask, World world) {
		}
	}
}
