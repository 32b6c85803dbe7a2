using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;

namespace Game
{
    class CharacterBattleRatingCombatAdjustmentComponent : Component, IStatModifier
    {
        private BRCombatAdjustment combatAdjustment;

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public BRCombatAdjustment CombatAdjustment
        {
            set
            {
                combatAdjustment = value;
            }
        }

        public event EventHandler StatModifierChanged;

        /// <summary>
        /// The adjustment's multipliers of the damage dealt and taken, given to the stats of those names.
        /// </summary>
        System.Collections.Generic.IEnumerable<StatValue> IStatModifier.ModifiedStats
        {
            get
            {
                return combatAdjustment == null ? null : new[]
                {
                    new StatValue { Type = Stats.Type.DamageDealtMultiplier, Flat = combatAdjustment.DamageDealtMultiplier },
                    new StatValue { Type = Stats.Type.DamageReceivedMultiplier, Flat = combatAdjustment.DamageTakenMultiplier },
                };
            }
        }

        public override void OnStart()
        {
            // Registers this component as a modifier of the character's combat stats. With no
            // StatsComponent, nothing is registered.
            StatsComponent stats = GameObject.GetComponent<StatsComponent>();
            if (stats != null)
            {
                stats.AddStatModifier(CalculatedStatLevel.Combat, this);
            }
        }

        public override void OnStop()
        {
            // Mirrors OnStart, unregistering from the combat stats.
            StatsComponent stats = GameObject.GetComponent<StatsComponent>();
            if (stats != null)
            {
                stats.RemoveStatModifier(CalculatedStatLevel.Combat, this);
            }
        }
    }
}
