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
    }
}
