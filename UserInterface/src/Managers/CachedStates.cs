using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Managers
{
	/// <summary>
	/// What the UI keeps of the player's current situation for its views to read (shared by all).
	/// </summary>
	public class CachedStates
	{
		/// <summary>
		/// The scenes (views) the UI tells apart.
		/// </summary>
		public class Scenes
		{
			public readonly string MAIN_HOME_SCENE = "MainHome";
			public readonly string CHAMPION_ENHANCE_SCENE = "ChampionEnhance";
			public readonly string STORE_SHOP_SCENE = "StoreShop";
		}

		public static CachedStates Shared { get; } = new CachedStates();

		public Scenes Cache { get; } = new Scenes();

		/// <summary>
		/// The scene the player is in.
		/// </summary>
		public string CachedScene { get; set; }

		public ChampionVO CurrentChampion { get; set; }

		/// <summary>
		/// The text of the message shown last.
		/// </summary>
		public string ErrorMessageId { get; set; }

		public bool IsHardmode { get; set; }

		/// <summary>
		/// The character of the player in normal mode.
		/// </summary>
		public int NormalPlayerId { get; set; }

		/// <summary>
		/// The scrolling view shown last.
		/// </summary>
		public string CurrentScrollViewId { get; set; }
	}
}
