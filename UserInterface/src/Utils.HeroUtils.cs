using UserInterface.Managers;

namespace UserInterface
{
	public static partial class Utils
	{
		/// <summary>
		/// Helpers on a hero named by its id.
		/// </summary>
		public static class HeroUtils
		{
			/// <summary>
			/// The hero's name in the current language (its id is its text key).
			/// </summary>
			public static string GetName(string heroId)
			{
				return LocalizationManager.GetString(heroId);
			}
		}
	}
}
