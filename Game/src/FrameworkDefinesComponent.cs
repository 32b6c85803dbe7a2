using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's development switches, set by the template of the object that carries it. The
	/// running one is Instance.
	/// </summary>
	[Component("Meta/FrameworkDefines", false)]
	public class FrameworkDefinesComponent : RunningInstanceComponent<FrameworkDefinesComponent>
	{
		/// <summary>
		/// A sound that does not play is replaced by a test sound, so that it is heard missing.
		/// </summary>
		public bool EnableTestSounds { get; set; }
	}
}
