/*
 * Holds the champions of one loadout as a list of hero holders, along with a LeaderTraitIdx
 * integer.
 */
using System.Collections.Generic;

namespace Game
{
    public class LoadoutHeroCollection
    {
        private List<HeroHolder> _Champions;
        public List<HeroHolder> Champions
        {
            get { return _Champions; }
            set { _Champions = value; }
        }
        public int LeaderTraitIdx;
    }
}
