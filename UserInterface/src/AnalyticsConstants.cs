namespace UserInterface
{
    /// <summary>
    /// The names of the interface's analytics events and of their parameters, as the analytics
    /// service records them.
    /// </summary>
    public static class AnalyticsConstants
    {
        /// <summary>The event of the weekly challenges' button.</summary>
        public const string DDNA_EVENT_NAME_WEEKLY_CHALLENGES = "weeklyChallenges";
        /// <summary>Its parameter: what was done with the button.</summary>
        public const string DDNA_WEEKLY_CHALLENGES_CLICKED = "weeklyChallengesClicked";
    }
}
