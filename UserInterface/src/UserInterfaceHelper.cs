using System.Collections.Generic;
using Game;
using UserInterface.Managers;

namespace UserInterface
{
    /// <summary>
    /// Texts the UI's menus build from the game's data.
    /// </summary>
    public static class UserInterfaceHelper
    {
        /// <summary>
        /// The ranks a league spans: from its minimum rank to the rank before the next league's
        /// minimum ("5 - 9"), or from its minimum on for the last league ("10+").
        /// </summary>
        public static string GetArenaLeagueRange(List<ArenaTableComponent.LeagueInfo> leagues, ArenaTableComponent.LeagueInfo league)
        {
            int index = leagues.IndexOf(league);
            if (index < 0 || index + 1 >= leagues.Count)
                return league.MinimumRank + "+";
            return league.MinimumRank + " - " + (leagues[index + 1].MinimumRank - 1);
        }

        /// <summary>
        /// The league's name in the current language; its id is "arena_league_" and the league's id,
        /// as ArenaLeagueVO names it.
        /// </summary>
        public static string GetArenaLeagueNameLocalized(ArenaTableComponent.LeagueInfo league)
        {
            return LocalizationManager.GetString(string.Format("arena_league_{0}", league.id));
        }

        /// <summary>
        /// The text cut to its first length characters with the ending after them when it is longer
        /// ("Alexandrina", 10, "..": "Alexandrin.."); shorter texts stay as they are.
        /// </summary>
        public static string Truncate(string text, int length, string ending)
        {
            return text == null || text.Length <= length ? text : text.Substring(0, length) + ending;
        }
    }
}
