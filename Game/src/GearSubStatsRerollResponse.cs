using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Reply to a gear sub-stat reroll. It holds both the old and new sub-stat lists for the gear
    /// given by GearUID.
    /// </summary>
    public class GearSubStatsRerollResponse : UserInterfaceRequestResponse
    {
        private GearSubStatsRerollStatus subStatus;
        private List<SubStats> oldSubStats;
        private List<SubStats> newSubStats;
        private int gearUID;

        public GearSubStatsRerollResponse() : base()
        {
        }

        public GearSubStatsRerollStatus SubStatus { set { this.subStatus = value; } }
        public List<SubStats> OldSubStats { set { this.oldSubStats = value; } }
        public List<SubStats> NewSubStats { set { this.newSubStats = value; } }
        public int GearUID { set { this.gearUID = value; } }

        /// <summary>
        /// The reroll's outcome, when the server rerolled.
        /// </summary>
        public GearSubStatsRerollParameters rerollResult;
    }

    /// <summary>
    /// A reroll's outcome: the gear, its candidate sub-stats, what the reroll cost (and which
    /// cost was chosen), and the sub-stats it had before.
    /// </summary>
    public class GearSubStatsRerollParameters
    {
        public int itemUID;
        public GearInstance subStatsCandidates;
        public object rerollCost;
        public int costIndex;
        public List<int> actualSubStatTypes;
        public List<int> actualSubStatValues;
    }
}
