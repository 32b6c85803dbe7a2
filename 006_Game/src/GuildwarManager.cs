using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The guild war's settings the profile's defense save reads, set by the template of the object that
	/// carries it (the game definition). The running one is Instance.
	/// </summary>
	[Component("Meta/GuildwarManager", false)]
	public class GuildwarManager : RunningInstanceComponent<GuildwarManager>
	{
		/// <summary>
		/// The hash of the current way of hashing a guild-war defense: a defense saved with another is built anew.
		/// </summary>
		public int guildwarDefenseHashCode;

		/// <summary>
		/// The current guild-war defense hash of the running settings (0 without them).
		/// </summary>
		public static int GuildwarDefenseHashCode
		{
			get { return Instance != null ? Instance.guildwarDefenseHashCode : 0; }
		}
	}
}
