using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A notification of a game event for the player's local inbox; its text is localized with the tags'
	/// values.
	/// </summary>
	public class LocalInboxEventNotification
	{
		/// <summary>
		/// The value of each tag of the notification's localized text.
		/// </summary>
		public Dictionary<string, string> TagsLocalizationDictionary = new Dictionary<string, string>();
	}
}
