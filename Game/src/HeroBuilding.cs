/*
 * Building subtype that adds a champion stat type and an element, both of which can only be set.
 */
using System;

namespace Game
{
    public class HeroBuilding : Building
    {
        private Stats.Type _Type;
        public Stats.Type Stat
        {
            set { }
        }

        private Element _Element;
        public Element Element
        {
            set { }
        }
    }
}
