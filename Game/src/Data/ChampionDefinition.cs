/*
 * Holds one champion row of a test team: its id, tier, level, flat and percent stat bonuses, two
 * on/off bonus flags, a gear set id and a comma-separated list of skill levels. SetGear takes a
 * gear table and folds each of its rows with the champion's gear id into the matching bonus field,
 * so ChampionLevel and the row's own bonus values must be in place before it is called. The skill
 * list is kept as text and read on demand: SkillLevels, the Skill1 to Skill4 accessors,
 * SkillUpsDict and UniqueId each parse it again on every read. HasSkillUps tells whether there is
 * a list to parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Game.Data
{
    /// <summary>
    /// Its key is the champion id as ChampionID stores it, always in upper case.
    /// </summary>
    public class ChampionDefinition : GameData<string>
    {
        /// <summary>
        /// A row of its table, as the table's loader hands it on.
        /// </summary>
        public ChampionDefinition(ElementInfos data) : base(data)
        {
        }

        public override string Id
        {
            get { return this.championId; }
        }

        private string championId;

        public string ChampionID
        {
            set
            {
                // Uppercased on the way in, so ids that differ only in case give the same Id; a
                // null value throws here. There is no getter, so the stored value is read through
                // Id.
                championId = value.ToUpper();
            }
        }

        /// <summary>
        /// Forms the leading digits of UniqueId.
        /// </summary>
        private int championTier;

        public int ChampionTier
        {
            get { return championTier; }
            set
            {
                championTier = value;
            }
        }

        /// <summary>
        /// Passed to every GetBonus call in SetGear, so it must be set before SetGear runs.
        /// </summary>
        private int championLevel;

        public int ChampionLevel
        {
            get { return championLevel; }
            set
            {
                championLevel = value;
            }
        }
        /// <summary>
        /// Each bonus field holds the row's value until SetGear replaces it with the GetBonus
        /// result for a gear row of the matching stat type.
        /// </summary>
        private float bonusAttack;

        public float BonusAttack
        {
            get { return bonusAttack; }
            set
            {
                bonusAttack = value;
            }
        }
        private float bonusAttackPercent;

        public float BonusAttackPercent
        {
            get { return bonusAttackPercent; }
            set
            {
                bonusAttackPercent = value;
            }
        }
        private float bonusAttackSpeed;

        public float BonusAttackSpeed
        {
            get { return bonusAttackSpeed; }
            set
            {
                bonusAttackSpeed = value;
            }
        }
        private float bonusDefense;

        public float BonusDefense
        {
            get { return bonusDefense; }
            set
            {
                bonusDefense = value;
            }
        }
        private float bonusDefensePercent;

        public float BonusDefensePercent
        {
            get { return bonusDefensePercent; }
            set
            {
                bonusDefensePercent = value;
            }
        }
        private float bonusHealth;

        public float BonusHealth
        {
            get { return bonusHealth; }
            set
            {
                bonusHealth = value;
            }
        }
        private float bonusHealthPercent;

        public float BonusHealthPercent
        {
            get { return bonusHealthPercent; }
            set
            {
                bonusHealthPercent = value;
            }
        }
        private float bonusCritRate;

        public float BonusCritRate
        {
            get { return bonusCritRate; }
            set
            {
                bonusCritRate = value;
            }
        }
        private float bonusCritDamage;

        public float BonusCritDamage
        {
            get { return bonusCritDamage; }
            set
            {
                bonusCritDamage = value;
            }
        }
        private float bonusCooldownSpeed;

        public float BonusCooldownSpeed
        {
            get { return bonusCooldownSpeed; }
            set
            {
                bonusCooldownSpeed = value;
            }
        }
        private float bonusAccuracy;

        public float BonusAccuracy
        {
            get { return bonusAccuracy; }
            set
            {
                bonusAccuracy = value;
            }
        }
        private float bonusResistance;

        public float BonusResistance
        {
            get { return bonusResistance; }
            set
            {
                bonusResistance = value;
            }
        }
        private float bonusMoveSpeed;

        public float BonusMoveSpeed
        {
            get { return bonusMoveSpeed; }
            set
            {
                bonusMoveSpeed = value;
            }
        }

        /// <summary>
        /// SetGear only ever turns these flags on, for leech and stun gear rows; nothing here
        /// clears them.
        /// </summary>
        private bool bonusLeech;

        public bool BonusLeech
        {
            get { return bonusLeech; }
            set
            {
                bonusLeech = value;
            }
        }

        private bool bonusStun;

        public bool BonusStun
        {
            get { return bonusStun; }
            set
            {
                bonusStun = value;
            }
        }

        /// <summary>
        /// Gear set id as text. Null, empty or "0" mean no gear set; any other text must parse as
        /// an int, or SetGear throws.
        /// </summary>
        private string gearSet;

        public string GearSet
        {
            get { return gearSet; }
            set
            {
                gearSet = value;
            }
        }

        /// <summary>
        /// Comma-separated integer skill levels. "0", empty or null mean there is no list.
        /// </summary>
        private string skillUps;

        public string SkillUps
        {
            get { return skillUps; }
            set
            {
                skillUps = value;
            }
        }

        public int UniqueId
        {
            get
            {
              // Appends each digit of the skill list to the tier in base ten, with the commas
              // dropped: tier 3 with "1,1,0,3" goes 3, 31, 311, 3110, 31103. A two-digit level
              // such as 12 adds both of its digits, and a null list throws.
              return 
                  (from s in skillUps.ToCharArray() where char.IsDigit(s)  select s - '0').Aggregate(
                    this.championTier, (b, c) => b*10 + c);
            }
        }

        private bool HasGearSet
        {
            get
            {
                // False for null, empty and the literal "0". Any other text counts as a gear set,
                // even text that does not parse.
                return !string.IsNullOrEmpty(this.gearSet) && this.gearSet != "0";
            }
        }

        public string GearSetID
        {
            get
            {
                // Returns the same raw text as GearSet.
                return gearSet;
            }
        }

        /// <summary>
        /// Stays null until SetGear runs for a champion that has a gear set.
        /// </summary>
        private DataTable<int, GearSetDefinition> gear;

        public void SetGear(DataTable<int, GearSetDefinition> userGear)
        {
            // Returns before the table is stored, so with no gear set Gear stays null or keeps an
            // earlier table.
            if (!HasGearSet) return;

            // Throws on text that is not a whole number, before any bonus is changed.
            var gearID = int.Parse(this.gearSet);

            this.gear = userGear;

            // Rows whose Id equals the gear id are applied in table order. Each GetBonus call gets
            // the field's current value, so several matching rows, or a second SetGear call, build
            // on what the earlier ones left.
            this.gear.Where( set => set.Id == gearID)
                .ForEach(set =>
                    {
                        // A stat type not listed here leaves every field untouched.
                        switch (set.StatType)
                        {
                            case GearStatsType.Attack_Flat:
                                {
                                    this.bonusAttack = set.GetBonus(championLevel, this.bonusAttack);

                                    break;
                                }
                            case GearStatsType.Defense_Flat:
                                {
                                    this.bonusDefense = set.GetBonus(championLevel, this.bonusDefense);

                                    break;
                                }
                            case GearStatsType.Health_Flat:
                                {
                                    this.bonusHealth = set.GetBonus(championLevel, this.bonusHealth);


                                    break;
                                }
                            case GearStatsType.Attack_Percent:
                                {
                                    this.bonusAttackPercent = set.GetBonus(championLevel, this.bonusAttackPercent);

                                    break;
                                }
                            case GearStatsType.Defense_Percent:
                                {
                                    this.bonusDefensePercent = set.GetBonus(championLevel, this.bonusDefensePercent);

                                    break;
                                }
                            case GearStatsType.Health_Percent:
                                {
                                    this.bonusHealthPercent = set.GetBonus(championLevel, this.bonusHealthPercent);

                                    break;
                                }
                            case GearStatsType.CritRate_Flat:
                                {
                                    this.bonusCritRate = set.GetBonus(championLevel, this.bonusCritRate);

                                    break;
                                }
                            case GearStatsType.CritDamage_Flat:
                                {
                                    this.bonusCritDamage = set.GetBonus(championLevel, this.bonusCritDamage);

                                    break;
                                }
                            case GearStatsType.SkillCooldownSpeed_Flat:
                                {
                                    this.bonusCooldownSpeed = set.GetBonus(championLevel, this.bonusCooldownSpeed);

                                    break;
                                }
                            case GearStatsType.Accuracy_Flat:
                                {
                                    this.bonusAccuracy = set.GetBonus(championLevel, this.bonusAccuracy);

                                    break;
                                }
                            case GearStatsType.Resistance_Flat:
                                {
                                    this.bonusResistance = set.GetBonus(championLevel, this.bonusResistance);

                                    break;
                                }
                            case GearStatsType.MoveSpeed_Percent:
                                {
                                    this.bonusMoveSpeed = set.GetBonus(championLevel, this.bonusMoveSpeed);

                                    break;
                                }
                            // Leech and stun rows only switch their flag on; no level or bonus
                            // value is read for them.
                            case GearStatsType.HealthLeech_Flat:
                                {
                                    this.bonusLeech = true;

                                    break;
                                }
                            case GearStatsType.StunRate_Flat:
                                {
                                    this.bonusStun = true;

                                    break;
                                }
                        }
                    }
                );
        }

        public DataTable<int, GearSetDefinition> Gear
        {
            get
            {
                return gear;
            }
        }

        public bool HasSkillUps
        {
            get
            {
                // Uses the same rule as HasGearSet. Check this before reading SkillLevels or the
                // Skill accessors, which throw on a null or empty list.
                if (skillUps == "0" || string.IsNullOrEmpty(skillUps)) return false;
                
                return true;
            }
        }

        public int[] SkillLevels
        {
            get
            {
                // Builds a new array on every read. Any entry that is not an integer throws, and
                // "0" yields the single level 0.
                return skillUps.Split(',').Select(s => int.Parse(s)).ToArray();
            }
        }

        public int Skill1
        {
            get
            {
                // Skill1 to Skill4 read the list from its end: Skill1 is the fourth entry and
                // Skill4 the first, so "1,1,0,3" gives Skill1 = 3 and Skill4 = 1. A list with
                // fewer than four entries throws.
                return SkillLevels[3];
            }
        }

        public int Skill2
        {
            get
            {
                return SkillLevels[2];
            }
        }

        public int Skill3
        {
            get
            {
                return SkillLevels[1];
            }
        }

        public int Skill4
        {
            get
            {
                return SkillLevels[0];
            }
        }

        /// <summary>
        /// Each entry's place in the list is its HUD position key, and the entry its level. For
        /// example, "1,1,0,3" maps FirstSkill→1, SecondSkill→1, ThirdSkill→0 and FourthSkill→3.
        /// </summary>
        public Dictionary<SkillComponent.SkillHudPositionId, int> SkillUpsDict
        {
            get
            {
                // Keys are the entry positions 0, 1, 2 and so on, cast to the enum, so its values
                // must start at 0 in HUD order. This runs opposite to Skill1 to Skill4, where
                // Skill1 is the last entry.
                var skillQuery = from s in this.skillUps.Split(',').Select((s, i) => i).ToArray()
                                 select (SkillComponent.SkillHudPositionId)s;
                // Parsed apart from the keys; a non-integer entry throws here.
                var skillLevelQuery =  this.skillUps.Split(',').Select(s => int.Parse(s)).ToArray();
                // Each key indexes the level array by its own number. With more entries than the
                // enum names, the extra positions are still added as plain cast ints.
                var dictionaryQuery = skillQuery.ToDictionary(d => d,
                                                              d => skillLevelQuery[(int)d]);

                return dictionaryQuery;
            }
        }
    }
}
