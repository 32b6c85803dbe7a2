using Game;

namespace UserInterface.Utilities
{
	/// <summary>
	/// A hero's display data as the game's tables give it.
	/// </summary>
	public static class HeroDataHelper
	{
		/// <summary>
		/// The portrait (icon) path of the hero of that id in the champions table; null when none.
		/// </summary>
		public static string GetPortraitPath(string heroId)
		{
			return GameDatabase.Instance.GetHeroDefinition(heroId)?.IconPath;
		}
	}
}
