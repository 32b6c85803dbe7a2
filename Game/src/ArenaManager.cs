using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The arena's settings the profile's defense save reads, set by the template of the object that carries
	/// it (the game definition). The running one is Instance.
	/// </summary>
	[Component("Meta/ArenaManager", false)]
	public class ArenaManager : RunningInstanceComponent<ArenaManager>
	{
		/// <summary>
		/// The hash of the current way of hashing an arena defense: a defense saved with another is built anew.
		/// </summary>
		public int arenaDefenseHashCode;

		/// <summary>
		/// A defense snapshot of this version or older has its heroes stamped with it again.
		/// </summary>
		public int arenaDefenseRecalculateVersion;

		/// <summary>
		/// The current arena defense hash of the running settings (0 without them).
		/// </summary>
		public static int ArenaDefenseHashCode
		{
			get { return Instance != null ? Instance.arenaDefenseHashCode : 0; }
		}

		/// <summary>
		/// The arena defense recalculation version of the running settings (0 without them).
		/// </summary>
		public static int ArenaDefenseRecalculateVersion
		{
			get { return Instance != null ? Instance.arenaDefenseRecalculateVersion : 0; }
		}
	}
}
