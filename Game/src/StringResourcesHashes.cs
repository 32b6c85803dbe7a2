namespace Game
{
	/// <summary>
	/// The ids of the string resources the game shows by id, from the running configuration (0
	/// without one).
	/// </summary>
	public static class StringResourcesHashes
	{
		public static int Claiming_reward
		{
			get { return ConfigurationModifiers.Instance != null ? ConfigurationModifiers.Instance.claimingRewardStringId : 0; }
		}
	}
}
