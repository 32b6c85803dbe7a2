using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// The group play team settings, from the "GroupPlayTeamSystem" group of the client configuration.
	/// </summary>
	public static class GroupPlayTeamSystem
	{
		/// <summary>
		/// Whether an invite was sent by the player or received from a friend.
		/// </summary>
		public enum InvitationType
		{
			Sent,
			Received
		}

		/// <summary>
		/// A joined team room also joins its match room (off unless the configuration sets it).
		/// </summary>
		public static bool BenchamrkTeamEnabled
		{
			get { return Configuration.GetConfigurationGroup(ConfigurationType.CLIENT_CONFIG).GetGroup("GroupPlayTeamSystem").GetBool("BenchamrkTeamEnabled", false); }
		}
	}
}
