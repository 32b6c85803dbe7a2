/*
 * Guild war defense loadout type: a list of hero collections as defenders, and a map from string
 * keys to integers for the defense guardian skills.
 */
using System.Collections.Generic;

namespace Game
{
    public class GuildwarDefenseLoadout
    {
        private List<LoadoutHeroCollection> _Defenders;
        public List<LoadoutHeroCollection> HeroCollectionList
        {
            set { }
        }

        private System.Collections.Generic.Dictionary<string, int> _DefenseGuardianSkills;
        public System.Collections.Generic.Dictionary<string, int> DefenseGuardianSkills
        {
            set { }
        }
    }
}
