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
    }
}
