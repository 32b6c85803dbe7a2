using System;

namespace Game
{
    /// <summary>
    /// A source of stat changes (gear, outfit, buffs, foes, leader trait, bonuses) that a
    /// StatsComponent takes in with AddStatModifier. The modifier raises StatModifierChanged when
    /// the stats it gives change, so the stats are computed again.
    /// </summary>
    public interface IStatModifier
    {
        event EventHandler StatModifierChanged;

        /// <summary>
        /// The stat values the modifier gives now, each a stat kind with its flat and percent parts.
        /// </summary>
        System.Collections.Generic.IEnumerable<StatValue> ModifiedStats { get; }
    }
}
