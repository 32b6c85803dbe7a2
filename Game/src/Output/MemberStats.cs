/*
 * Turns a stats component's calculated values at one level into a flat record of thirteen floats
 * for the test report. StatsOutputHelper.CreateMemberStat picks the component's calculated stats
 * for the requested level, falling back to the default stats. MemberStat reads each stat type out
 * of that object by its Stats.Type. The MemberStats constructor then copies those values into its
 * own fields, so later reads touch neither the component nor the database.
 */
using Ixtarex.Engine;

namespace Game.Output
{
    /// <summary>
    /// Flat snapshot of thirteen stat values for one member. Fields are only written through
    /// setters, so a default instance holds all zeros.
    /// </summary>
    public struct MemberStats
    {
        /// <summary>
        /// Each field backs the property of the same name below. MemberStats is a struct, so
        /// assigning it to another variable or to a TeamMember property copies all thirteen values
        /// at once.
        /// </summary>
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
            // This is read before the null check but used only when stats is set, so a non-null
            // stats with no GameDatabase.Instance throws a NullReferenceException at the
            // Equipments comparison.
            var gameDatabase = GameDatabase.Instance;
            StatsComponent calculatedStat = null;

            if (stats != null)
            {
                // Rows from the Equipments table take a separate path from heroes and other
                // entities.
                if (stats.StatTable == gameDatabase.Equipments)
                {
                    calculatedStat = stats.GameObject.GetComponent<StatsComponent>();
                }
                else
                {
                    // Values are copied one by one. CriticalRate and CriticalDamage map onto the
                    // shorter CritRate and CritDamage names.
                    var stat = StatsOutputHelper.CreateMemberStat(stats, level);
                    // The level passed in (PreCombat by default) decides which calculated slot
                    // these values come from; TeamMember passes Base for both its Base and Stats
                    // snapshots.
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
                Ixtarex.Log.Warning("Could not create MemberStats because of NULL stats.");
        }

        /// <summary>
        /// The setters store the value as given, with no clamping or checks, so negative or NaN
        /// stats pass through to the report unchanged.
        /// </summary>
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

    /// <summary>
    /// Reads a member's stats for the report.
    /// </summary>
    public static class StatsOutputHelper
    {
        /// <summary>
        /// The stats the component has calculated at that level (all zeros before it has).
        /// </summary>
        public static MemberStat CreateMemberStat(StatsComponent stats, CalculatedStatLevel level)
        {
            // The enum's integer value indexes CalculatedStats. For example, with an array of
            // length 3, a level whose value is 3 or more gives null here, as a missing array does,
            // rather than throwing.
            Stats calculated = stats.CalculatedStats != null && (int)level < stats.CalculatedStats.Length ? stats.CalculatedStats[(int)level] : null;
            // Stats.Default also covers a slot in the array that holds null, so every path yields
            // a MemberStat rather than null.
            return new MemberStat(calculated ?? Stats.Default);
        }

        /// <summary>
        /// One member's stats under the names of the report.
        /// </summary>
        public class MemberStat
        {
            /// <summary>
            /// Each property takes the Stats indexer's value for one Stats.Type when the object is
            /// built. The properties are get-only, so a MemberStat is a fixed snapshot even if the
            /// Stats object changes later.
            /// </summary>
            public MemberStat(Stats stats)
            {
                Health = stats[Stats.Type.Health];
                Attack = stats[Stats.Type.Attack];
                Defense = stats[Stats.Type.Defense];
                MoveSpeed = stats[Stats.Type.MoveSpeed];
                AttackSpeed = stats[Stats.Type.AttackSpeed];
                Range = stats[Stats.Type.Range];
                CriticalRate = stats[Stats.Type.CritRate];
                CriticalDamage = stats[Stats.Type.CritDamage];
                Accuracy = stats[Stats.Type.Accuracy];
                Resistance = stats[Stats.Type.Resistance];
                SkillCooldownSpeed = stats[Stats.Type.SkillCooldownSpeed];
                StunRate = stats[Stats.Type.StunRate];
                HealthLeech = stats[Stats.Type.HealthLeech];
            }

            /// <summary>
            /// These names follow the report (CriticalRate, CriticalDamage) while MemberStats
            /// shortens them, so renaming a property on either side means updating the copy in the
            /// MemberStats constructor.
            /// </summary>
            public float Health { get; }
            public float Attack { get; }
            public float Defense { get; }
            public float MoveSpeed { get; }
            public float AttackSpeed { get; }
            public float Range { get; }
            public float CriticalRate { get; }
            public float CriticalDamage { get; }
            public float Accuracy { get; }
            public float Resistance { get; }
            public float SkillCooldownSpeed { get; }
            public float StunRate { get; }
            public float HealthLeech { get; }
        }
    }
}
