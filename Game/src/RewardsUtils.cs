using System;

namespace Game
{
	/// <summary>
	/// Helpers for the rewards a server reply hands out.
	/// </summary>
	public static class RewardsUtils
	{
		/// <summary>
		/// Makes the rewards' art ready, then hands the rewards on. The game ships no reward art
		/// (a missing picture is a blank placeholder), so the rewards are handed on at once.
		/// </summary>
		public static void LoadRewardAssets(object rewards, Action<object> loaded)
		{
			if (loaded != null)
				loaded(rewards);
		}
	}
}
