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
            get { return health; }
            set
            {
                health = value;
            }
        }
        public float Attack
        {
            get { return attack; }
            set
            {
                attack = value;
            }
        }
        public float Defense
        {
            get { return defense; }
            set
            {
                defense = value;
            }
        }
        public float MoveSpeed
        {
            get { return moveSpeed; }
            set
            {
                moveSpeed = value;
            }
        }
        public float AttackSpeed
        {
            get { return attackSpeed; }
            set
            {
                attackSpeed = value;
            }
        }
        public float Range
        {
            get { return range; }
            set
            {
                range = value;
            }
        }
        public float CritRate
        {
            get { return critRate; }
            set
            {
                critRate = value;
            }
        }
        public float CritDamage
        {
            get { return critDamage; }
            set
            {
                critDamage = value;
            }
        }
        public float Accuracy
        {
            get { return accuracy; }
            set
            {
                accuracy = value;
            }
        }
        public float Resistance
        {
            get { return resistance; }
            set
            {
                resistance = value;
            }
        }
        public float SkillCooldownSpeed
        {
            get { return skillCooldownSpeed; }
            set
            {
                skillCooldownSpeed = value;
            }
        }
        public float StunRate
        {
            get { return stunRate; }
            set
            {
                stunRate = value;
            }
        }
        public float HealthLeech
        {
            get { return healthLeech; }
            set
            {
                healthLeech = value;
            }
        }
    }
}
