using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// How a received group play invite waits before it is declined, from the "RetryScriptableConfigEntry"
	/// group of the client configuration: below threshold milliseconds left the wait is one step,
	/// else numberTry steps; with retryLevel 0 or less the invite is forgotten at once after its box opens.
	/// </summary>
	public static class RetryScriptableConfigEntry
	{
		static ConfigurationGroup Group
		{
			get { return Configuration.GetConfigurationGroup(ConfigurationType.CLIENT_CONFIG).GetGroup("RetryScriptableConfigEntry"); }
		}

		public static float threshold
		{
			get { return Group.GetFloat("threshold", 0f); }
		}

		public static float numberTry
		{
			get { return Group.GetFloat("numberTry", 1f); }
		}

		public static float retryLevel
		{
			get { return Group.GetFloat("retryLevel", 0f); }
		}
	}
}
