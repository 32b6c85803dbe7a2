using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    partial class GameBalanceSliders
    {
        /// <summary>
        /// The balance values of each character the sliders reached, made at its first use.
        /// </summary>
        static readonly GameObjectInfoTable GameObjectInfos = new GameObjectInfoTable();

        /// <summary>
        /// The balance values by object; an object's are made, and join its character's combat
        /// stats as a stat modifier, the first time they are asked for.
        /// </summary>
        class GameObjectInfoTable
        {
            readonly Dictionary<GameObject, GameObjectInfo> infos = new Dictionary<GameObject, GameObjectInfo>();

            public GameObjectInfo this[GameObject gameObject]
            {
                get
                {
                    GameObjectInfo info;
                    if (!infos.TryGetValue(gameObject, out info))
                    {
                        infos[gameObject] = info = new GameObjectInfo();
                        gameObject.GetComponent<CharacterComponent>()?.Stats?.AddStatModifier(CalculatedStatLevel.Combat, info);
                    }
                    return info;
                }
            }

            public IEnumerable<GameObjectInfo> Values
            {
                get { return infos.Values; }
            }
        }

        /// <summary>
        /// A balance multiplier; 1 leaves its stat as it is.
        /// </summary>
        class BalanceValue
        {
            readonly Action changed;
            float value = 1;

            public BalanceValue(Action changed)
            {
                this.changed = changed;
            }

            public float Value
            {
                get { return value; }
                set { this.value = value; changed(); }
            }
        }

        /// <summary>
        /// The balance flags of a character.
        /// </summary>
        class BalanceStats
        {
            public bool NoCooldown { get; set; }
        }

        /// <summary>
        /// A character's balance values, given to its combat stats: each multiplier raises or lowers
        /// its stat by that factor (2 doubles it).
        /// </summary>
        class GameObjectInfo : IStatModifier
        {
            public readonly BalanceValue MovementSpeed, AttackSpeedMultiplier, CooldownMultiplier, HealthMultiplier,
                BuffDurationMultiplicativeModBalance, AttackDamageMultiplier, HealingBonusMultiplicativeModBalance;

            /// <summary>
            /// A speed the character keeps whatever the movement slider gives (none unless set).
            /// </summary>
            public float? StaticMovementOverride;

            public readonly BalanceStats Stats = new BalanceStats();

            public event EventHandler StatModifierChanged;

            public GameObjectInfo()
            {
                Action changed = () => StatModifierChanged?.Invoke(this, EventArgs.Empty);
                MovementSpeed = new BalanceValue(changed);
                AttackSpeedMultiplier = new BalanceValue(changed);
                CooldownMultiplier = new BalanceValue(changed);
                HealthMultiplier = new BalanceValue(changed);
                BuffDurationMultiplicativeModBalance = new BalanceValue(changed);
                AttackDamageMultiplier = new BalanceValue(changed);
                HealingBonusMultiplicativeModBalance = new BalanceValue(changed);
            }

            IEnumerable<StatValue> IStatModifier.ModifiedStats
            {
                get
                {
                    yield return Percent(Game.Stats.Type.MoveSpeed, MovementSpeed);
                    yield return Percent(Game.Stats.Type.AttackSpeed, AttackSpeedMultiplier);
                    yield return Percent(Game.Stats.Type.SkillCooldownSpeed, CooldownMultiplier);
                    yield return Percent(Game.Stats.Type.Health, HealthMultiplier);
                    yield return Percent(Game.Stats.Type.DamageDealtMultiplier, AttackDamageMultiplier);
                    yield return Percent(Game.Stats.Type.HealDealtMultiplier, HealingBonusMultiplicativeModBalance);
                }
            }

            static StatValue Percent(Game.Stats.Type type, BalanceValue multiplier)
            {
                return new StatValue(type, 0, (multiplier.Value - 1) * 100);
            }
        }
    }
}
