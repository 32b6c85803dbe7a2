using System.Collections.Generic;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// The game's online platform: the player's session and the processing cores its requests use.
	/// </summary>
	public class OnlinePlatformManager
	{
		public static readonly OnlinePlatformManager Instance = new OnlinePlatformManager();

		private readonly Dictionary<int, ProcessCore> cores = new Dictionary<int, ProcessCore>();

		/// <summary>
		/// The session of the player's profile; null without one.
		/// </summary>
		public Session Session
		{
			get { return PlayerProfileComponent.Instance != null ? PlayerProfileComponent.Instance.Session : null; }
		}

		/// <summary>
		/// The platform's leaderboard requests, with their cache.
		/// </summary>
		public OnlinePlatformLeaderboards Leaderboard { get; } = new OnlinePlatformLeaderboards();

		/// <summary>
		/// The processing core of that index, made on first use.
		/// </summary>
		public ProcessCore GetCore(int index)
		{
			lock (cores)
			{
				ProcessCore core;
				if (!cores.TryGetValue(index, out core))
				{
					core = new ProcessCore();
					cores[index] = core;
				}
				return core;
			}
		}
	}
}
