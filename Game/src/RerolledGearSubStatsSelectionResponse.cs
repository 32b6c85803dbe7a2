namespace Game
{
    /// <summary>
    /// Reply to picking among rerolled sub-stats. Only a status comes back.
    /// </summary>
    public class RerolledGearSubStatsSelectionResponse : UserInterfaceRequestResponse
    {
        private RerolledGearSubStatsSelectionStatus subStatus;

        public RerolledGearSubStatsSelectionResponse() : base()
        {
        }

        public RerolledGearSubStatsSelectionStatus SubStatus { set { this.subStatus = value; } }

        /// <summary>
        /// The taken reroll (the gear's old and new sub-stats), when the player chose the new sub-stats.
        /// </summary>
        public GearSubStatsRerollParameters gearSubStatsSelectionResult;
    }
}
