using Ixtarex.Engine;

namespace Game.Output
{
    /// <summary>
    /// Flat snapshot of thirteen stat values for one member. Fields are only written through
    /// setters, so a default instance holds all zeros.
    /// </summary>
    public struct MemberStats
    {
        float health;
        float attack;
        float defense;
        float moveSpeed;
        float attackSpeed;
        float range;
        float critRate;
        float critDamage;
        float accuracy;
        float resistance;
        float skillCooldownSpeed;
        float stunRate;
        float healthLeech;

        /// <summary>
        /// The ": this()" call zeroes every field first, which C# requires before property setters
        /// can run inside a struct constructor. A null stats argument only logs, and every value
        /// stays zero.
        /// </summary>
        public MemberStats(StatsComponent stats, CalculatedStatLevel level = CalculatedStatLevel.PreCombat) : this()
        {
            var gameDatabase = World.Any.GameDatabase;
            CalculatedStatsComponent calculatedStat = null;

            if (stats != null)
            {
                // Rows from the Equipments table take a separate path from heroes and other
                // entities.
                if (stats.Data.Table == gameDatabase.Equipments)
                {
                    calculatedStat = stats.Component<CalculatedStatsComponent>();
                }
                else
                {
                    // Values are copied one by one. CriticalRate and CriticalDamage map onto the
                    // shorter CritRate and CritDamage names.
                    var stat = StatsOutputHelper.CreateMemberStat(stats, level);
                    Health = stat.Health;
                    Attack = stat.Attack;
                    Defense = stat.Defense;
                    MoveSpeed = stat.MoveSpeed;
                    AttackSpeed = stat.AttackSpeed;
                    Range = stat.Range;
                    CritRate = stat.CriticalRate;
                    CritDamage = stat.CriticalDamage;
                    Accuracy = stat.Accuracy;
                    Resistance = stat.Resistance;
                    SkillCooldownSpeed = stat.SkillCooldownSpeed;
                    StunRate = stat.StunRate;
                    HealthLeech = stat.HealthLeech;
                }
            }
            else
                World.Any.Log("Could not create MemberStats because of NULL stats.");
        }

        public float Health
        {
            set
            {
                health = value;
            }
        }
        public float Attack
        {
            set
            {
                attack = value;
            }
        }
        public float Defense
        {
            set
            {
                defense = value;
            }
        }
        public float MoveSpeed
        {
            set
            {
                moveSpeed = value;
            }
        }
        public float AttackSpeed
        {
            set
            {
                attackSpeed = value;
            }
        }
        public float Range
        {
            set
            {
                range = value;
            }
        }
        public float CritRate
        {
            set
            {
                critRate = value;
            }
        }
        public float CritDamage
        {
            set
            {
                critDamage = value;
            }
        }
        public float Accuracy
        {
            set
            {
                accuracy = value;
            }
        }
        public float Resistance
        {
            set
            {
                resistance = value;
            }
        }
        public float SkillCooldownSpeed
        {
            set
            {
                skillCooldownSpeed = value;
            }
        }
        public float StunRate
        {
            set
            {
                stunRate = value;
            }
        }
        public float HealthLeech
        {
            set
            {
                healthLeech = value;
            }
        }
    }
}
