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
