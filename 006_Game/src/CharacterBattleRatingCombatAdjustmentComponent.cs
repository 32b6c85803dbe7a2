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
            // Registers this component as a modifier for every stat type. With no BattleManager,
            // nothing is registered.
            if (Game.Singleton.BattleManager)
            {
                foreach (var idx in Enum.GetValues(typeof(CharacterStatType)))
                {
                    Game.Singleton.BattleManager.combatPowerContainer.RegisterModifier(this, (CharacterStatType)idx);
                }
            }
        }

        public override void OnStop()
        {
            // Mirrors OnStart, unregistering from every stat type.
            if (Game.Singleton.BattleManager)
            {
                foreach (var idx in Enum.GetValues(typeof(CharacterStatType)))
                {
                    Game.Singleton.BattleManager.combatPowerContainer.UnRegisterModifier(this, (CharacterStatType)idx);
                }
            }
        }
    }
}
