using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// The matchmaking backend's settings, from the "MatchmakingBackend" group of the client configuration.
	/// </summary>
	public static class MatchmakingBackend
	{
		/// <summary>
		/// On a protected backend a team room is named by its owner's id and not asked from the
		/// server (off unless the configuration sets it).
		/// </summary>
		public static bool CheckProtected
		{
			get { return Configuration.GetConfigurationGroup(ConfigurationType.CLIENT_CONFIG).GetGroup("MatchmakingBackend").GetBool("CheckProtected", false); }
		}
	}
}
