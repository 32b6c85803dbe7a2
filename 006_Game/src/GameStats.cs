using System.Collections.Generic;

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
	}
}
