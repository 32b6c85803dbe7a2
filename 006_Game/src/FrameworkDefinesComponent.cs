using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's development switches, set by the template of the object that carries it. The
	/// running one is Instance.
	/// </summary>
	[Component("Meta/FrameworkDefines", false)]
	public class FrameworkDefinesComponent : Component
	{
		/// <summary>
		/// The running switches, set from their creation to their destruction.
		/// </summary>
		public static FrameworkDefinesComponent Instance { get; private set; }

		/// <summary>
		/// A sound that does not play is replaced by a test sound, so that it is heard missing.
		/// </summary>
		public bool EnableTestSounds { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			Instance = this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}
	}
}
