/*
 * Localization ids as string constants, each equal to its own name, so a call site names an id
 * through the compiler: a misspelled constant fails to build, where a misspelled literal would
 * still compile.
 */
namespace UserInterface
{
    /// <summary>
    /// Localization ids the UI looks up; each id is its own name in the localization table.
    /// </summary>
    public static class ConstantsLoc
    {
        /// <summary>
        /// Renaming a constant here changes only its C# name; the string value is the lookup key,
        /// so it has to be edited separately when the table entry changes.
        /// </summary>
        public const string ARENAVIRTUALITEM_NEXT_LEAGUE = "ARENAVIRTUALITEM_NEXT_LEAGUE";
        public const string ARENAVIRTUALITEM_REQUIRED = "ARENAVIRTUALITEM_REQUIRED";
        public const string VALUE_X_WHOLE = "VALUE_X_WHOLE";
        public const string GENERAL_RANK = "GENERAL_RANK";
        public const string WEEKLY_REWARDS = "WEEKLY_REWARDS";
        public const string TEAM_WEAK = "TEAM_WEAK";
        public const string DEFEATED = "DEFEATED";
        public const string DEFEATED_BY = "DEFEATED_BY";
        public const string LEADER_SKILL = "LEADER_SKILL";
        public const string SKILLS_TITLE = "SKILLS_TITLE";
        public const string SET_LEADER_DESCRIPTION = "SET_LEADER_DESCRIPTION";
        public const string CONFIRM = "CONFIRM";
        public const string CHAMPIONS = "CHAMPIONS";
        /// <summary>
        /// Currency, XP and drop each get a DOUBLED id and a BONUS id, six constants kept in
        /// parallel.
        /// </summary>
        public const string CURRENCY_DOUBLED = "CURRENCY_DOUBLED";
        public const string XP_DOUBLED = "XP_DOUBLED";
        public const string DROP_DOUBLED = "DROP_DOUBLED";
        public const string CURRENCY_BONUS = "CURRENCY_BONUS";
        public const string XP_BONUS = "XP_BONUS";
        public const string DROP_BONUS = "DROP_BONUS";
        public const string ENDS_LABEL = "ENDS_LABEL";
    }
}
