using System.Linq;
using Game;
using UserInterface.Managers;

namespace UserInterface.Utilities
{
    /// <summary>
    /// Random picks of the screens.
    /// </summary>
    public static class RandomUtils
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// The localized title of one of the game's loading hints, picked at random; empty when the game has
        /// none.
        /// </summary>
        public static string GetLoadingTip()
        {
            LoadingHintData[] hints = GameDatabase.LoadingHints.Hints.Values.ToArray();
            return hints.Length == 0 ? string.Empty : LocalizationManager.GetString(hints[random.Next(hints.Length)].Title);
        }
    }
}
