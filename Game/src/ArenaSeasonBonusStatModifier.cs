/*
 * Stat modifier for the arena season bonus, exposing its stat values and a change event through
 * IStatModifier; the constructor takes world, attacker side and element but sets no field.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    //===================================
    internal class ArenaSeasonBonusStatModifier : IStatModifier
    {
        private Dictionary<Stats.Type, StatValue> modifiedStats;

        /// <summary>
        /// Private backing delegate for StatModifierChanged; the event's add and remove accessors
        /// combine handlers into it.
        /// </summary>
        private EventHandler StatModifierChangedEvent;
        public event EventHandler StatModifierChanged
        {
            add { StatModifierChangedEvent += value; }
            remove { StatModifierChangedEvent -= value; }
        }

        System.Collections.Generic.IEnumerable<StatValue> IStatModifier.ModifiedStats
        {
            // Gives null rather than an empty sequence while the dictionary is null, otherwise its
            // values in dictionary order.
            get { return modifiedStats != null ? modifiedStats.Values : null; }
        }

        //===================================
        public ArenaSeasonBonusStatModifier(World world, bool isAttacker, Element element)
        {
        }
    }
}
