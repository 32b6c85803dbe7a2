/*
 * Pairs a gear item's uid with its list of sub-stats; the two-argument constructor builds the pair
 * from two gear instances.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Newtonsoft.Json;

namespace Game
{
    public class GearSubStats
    {
        int uid;

        List<SubStats> subStats = new List<SubStats>();

        public int Instance { get { return uid; } set { uid = value; } }

        public List<SubStats> SubStats { get { return subStats; } set { subStats = value; } }

        public GearSubStats()
        {
        }

        public GearSubStats(GearInstance oldGear, GearInstance newGear)
        {
            // The uid comes from the old gear, while the sub-stats come from the new one.
            uid = oldGear.Instance;
            subStats = newGear.SubStats;
        }
    }
}
