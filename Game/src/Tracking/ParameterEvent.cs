using System.Collections.Generic;
using Ixtarex.DeltaDNA;

namespace Game.Tracking
{
	/// <summary>
	/// The parameters of a milestone: the player's action and its value, the player's level and the given stats.
	/// </summary>
	public class ParameterEvent
	{
		public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

		public ParameterEvent(string action, string value, PlayerProfileComponent player, Dictionary<string, object> stats)
		{
			Parameters["action"] = action;
			Parameters["value"] = value;
			Parameters["playerLevel"] = player != null ? player.Level : 0;
			foreach (KeyValuePair<string, object> stat in stats)
				Parameters[stat.Key] = stat.Value;
		}
	}

	/// <summary>
	/// A player's action, recorded as a "playerAction" analytics event.
	/// </summary>
	public static class PlayerAction
	{
		public static void RecordAction(string action)
		{
			if (DDNA.Instance != null)
				DDNA.Instance.RecordEvent(new GameEvent("playerAction").AddParam("action", action));
		}
	}
}
