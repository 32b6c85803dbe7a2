using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// The game's shared keys and helpers for the social requests' extra data.
	/// </summary>
	public static class GameStats
	{
		/// <summary>
		/// The extra-data key that says whether a friend request needs the receiver's approval.
		/// </summary>
		public const string EXTRADATA_KEY_REQUIRED_APPROVAL = "required_approval";

		/// <summary>
		/// A new extra-data dictionary holding the one key and value given.
		/// </summary>
		public static Dictionary<string, string> ForceGenerateDictionary(string key, string value)
		{
			return new Dictionary<string, string> { { key, value } };
		}

		/// <summary>
		/// Records a friend action that succeeded on the target (a request sent, a connection ended)
		/// as a "playerAction" analytics event, with the source the request came from.
		/// </summary>
		public static void TrackFriendActionEvent(Credential target, Tracking.FriendAction action, string source, bool succeeded)
		{
			if (succeeded && DDNA.Instance != null)
				DDNA.Instance.RecordEvent(new GameEvent("playerAction")
					.AddParam("action", action.ToString())
					.AddParam("value", source)
					.AddParam("friend", target.Username));
		}
	}
}
