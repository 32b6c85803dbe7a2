using System.Collections.Generic;

namespace UserInterface.Bridges.Quest
{
	/// <summary>
	/// The champion card's profile as a quest redirection opens it.
	/// </summary>
	public static class CardProfile
	{
		/// <summary>
		/// Which champion's card to show and on which tab (CARDS, INFO, LEVEL), by key.
		/// </summary>
		public class CardTabVO
		{
			public const string KEY_CHAMPION_ID = "KEY_CHAMPION_ID";
			public const string KEY_LEVEL_UPDATED = "KEY_LEVEL_UPDATED";
			public const string KEY_TARGET_TAB = "KEY_TARGET_TAB";

			public Dictionary<string, object> Dict { get; set; }
		}
	}
}
