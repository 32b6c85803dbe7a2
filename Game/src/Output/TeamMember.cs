/*
 * Snapshots one champion of a test's team for the results: its identity, tier, level and stats
 * from the champion's object, the hero row with the same id, its battle reports, its skill levels
 * and its gear. The constructor reads everything in one pass and goes further only as each
 * component is found. A member with no object, no character or no stats keeps the zero values
 * this() leaves, plus an empty gear container. The public properties expose the snapshot; the
 * internal ones are for use inside the assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Data;
using Ixtarex.Engine;

namespace Game.Output
{
    public struct TeamMember
    {
        /// <summary>
        /// Backing fields of the properties below. Copying the struct copies these references, so
        /// the copies share the same lists and dictionaries.
        /// </summary>
        HeroData hero;
        CharacterComponent characterComponent;
        StatsComponent statsComponent;
        List<GearInstance> gearInstances;
        List<GearSetDefinition> gearSources;
        string id;
        int naturalTier;
        int level;
        int perfPoints;
        string element;
        string role;
        string universe;
        MemberStats baseStats;
        MemberStats finalStats;
        MemberStats combatStats;
        float dps;
        float dpsSkill;
        List<MemberPerfs> perfs;
        Dictionary<string, int> skillsLevel;
        Dictionary<string, float> skillDamage;
        List<string> kills;
        string skillUp;
        MemberGear gearContainer;

        /// <summary>
        /// Private names the constructor writes through this., because its locals have the same
        /// names.
        /// </summary>
        HeroData heroData { get => hero; set => hero = value; }
        CharacterComponent character { get => characterComponent; set => characterComponent = value; }
        StatsComponent stats { get => statsComponent; set => statsComponent = value; }
        List<GearInstance> gearInstance { get => gearInstances; set => gearInstances = value; }
        List<GearSetDefinition> gearSource { get => gearSources; set => gearSources = value; }

        /// <summary>
        /// Builds the member from the champion's definition and its object in the world. A null
        /// instance yields a member with only the hero row, DamageOverTime and an empty gear
        /// container set.
        /// </summary>
        public TeamMember(ChampionDefinition data, GameObject instance) : this()
        {
            // The hero of the champion's id; null when the game's tables hold none.
            var heroData = GameDatabase.Instance?.Heroes.FirstOrDefault(h => string.Equals(h.HeroID, data?.Id, StringComparison.OrdinalIgnoreCase));
            this.heroData = heroData;
            // Set to -1 instead of the zero this() leaves. It is set before the character check,
            // so it holds on every path.
            DamageOverTime = -1;

            var character = instance?.GetComponent<CharacterComponent>();
            this.character = character;
            if (character != null)
            {
                // Id comes from the character, not from the definition; NaturalTier is its team
                // position.
                Id = character.HeroID;
                NaturalTier = character.TeamPosition;
                // Tier is the hero row's MinStar, or 0 when no hero row matched.
                Tier = heroData?.MinStar ?? 0;
                // Levels are stored zero-based, so a ZeroBasedLevel of 0 reads as Level 1.
                Level = character.Stats.ZeroBasedLevel + 1;
                Element = character.Element.ToString();
                Role = character.Role.ToString();
                Universe = heroData?.Universe.ToString();

                var stats = instance != null ? instance.GetComponent<StatsComponent>() : null;
                if (stats != null)
                {
                    // Base and Stats are separate MemberStats objects built the same way. Combat
                    // is not set here and stays null.
                    Base = new MemberStats(stats, CalculatedStatLevel.Base);
                    Stats = new MemberStats(stats, CalculatedStatLevel.Base);

                    var gear = instance.GetComponent<GearComponent>();
                    if (gear != null)
                    {
                        // Gear is kept only when the object has both stats and a gear component.
                        // Otherwise the container at the end is built from an empty list.
                        gearInstance = gear.Gear;
                        gearSource = data.Gear?.List;
                    }

                    // Reports are read from the world's root object, which all members share. A
                    // missing report component leaves Perfs null, whereas reports with no match
                    // for this character give an empty list.
                    var perfs = instance.World.Root.GetComponent<BattleReportComponent>(true)?.ChampionReports;
                    if (perfs != null)
                    {
                        // The level's battle reports of this character, one per spawn. Only non-null
                        // entries become MemberPerfs. If none qualify, Perfs is still set to an empty
                        // list.
                        List<MemberPerfs> perfsList = new List<MemberPerfs>();
                        foreach (var perf in perfs.Where(report => report.Key.Character == character).Select(report => report.Value))
                        {
                            if (perf != null)
                            {
                                perfsList.Add(new MemberPerfs(perf));
                            }
                        }
                        Perfs = perfsList;
                    }

                    var skills = instance.GetComponent<SkillComponent>();
                    if (skills != null)
                    {
                        // Maps each skill id to its highest skill-up level, taken from each child
                        // object whose SkillComponent has a SkillUpComponent; other children are
                        // skipped.
                        var skillDict = new Dictionary<string, int>();

                        if (skills.GameObject.Children != null)
                            foreach (SkillComponent skill in skills.GameObject.Children.Select(child => child.GetComponent<SkillComponent>()))
                            {
                                if (skill != null)
                                {
                                    var ups = skill.GetComponent<SkillUpComponent>();

                                    if (ups != null)
                                    {
                                        // Starting at 0, an empty skill-up list gives 0, and
                                        // levels 1, 3, 2 give 3.
                                        int maxValue = 0;

                                        ups.SkillUps.ForEach((SkillUpData up) =>
                                        {
                                            maxValue = System.Math.Max(maxValue, up.SkillUpLevel);
                                        });

                                        // Add throws when a second child has the same SkillID,
                                        // which aborts the whole constructor.
                                        skillDict.Add(skill.SkillData.SkillID, maxValue);
                                    }
                                }
                            }
                        Skills = skillDict;
                    }

                    // The object's own skill-up levels, in list order, joined by commas: levels 1,
                    // 2, 2 give "1,2,2". SkillsUp stays null when the component or its list is
                    // missing.
                    SkillUpComponent ups2 = instance.GetComponent<SkillUpComponent>();
                    if (ups2 != null && ups2.SkillUps != null)
                    {
                        List<int> skillLevels = new List<int>();
                        ups2.SkillUps.ForEach((SkillUpData up) =>
                        {
                            skillLevels.Add(up.SkillUpLevel);
                        });

                        SkillsUp = string.Join(",", skillLevels);
                    }
                }
            }

            // The member's gear by slot, from the gear read above (none without a gear component).
            GearContainer = new MemberGear(gearInstance ?? new List<GearInstance>());
        }

        public string Id { get => id; set => id = value; }
        public int NaturalTier { get => naturalTier; set => naturalTier = value; }
        public int Tier { get => perfPoints; set => perfPoints = value; }
        public int Level { get => level; set => level = value; }
        public string Element { get => element; set => element = value; }
        public string Role { get => role; set => role = value; }
        public string Universe { get => universe; set => universe = value; }
        public MemberStats Base { get => baseStats; set => baseStats = value; }
        public MemberStats Stats { get => finalStats; set => finalStats = value; }
        public MemberStats Combat { get => combatStats; set => combatStats = value; }
        internal float DamageOverTime { get => dps; set => dps = value; }
        internal float DamageWithSkills { get => dpsSkill; set => dpsSkill = value; }
        public List<MemberPerfs> Perfs { get => perfs; set => perfs = value; }
        internal Dictionary<string, int> Skills { get => skillsLevel; set => skillsLevel = value; }
        internal Dictionary<string, float> Damages { get => skillDamage; set => skillDamage = value; }
        internal List<string> Kills { get => kills; set => kills = value; }
        public string SkillsUp { get => skillUp; set => skillUp = value; }
        MemberGear GearContainer { get => gearContainer; set => gearContainer = value; }

        /// <summary>
        /// Reads the container the constructor always sets. A TeamMember made with default rather
        /// than the constructor has none, so reading Gear then throws.
        /// </summary>
        public Dictionary<string, GearSlot> Gear
        {
            get
            {
                return gearContainer.ResultsBySlot;
            }
        }
    }
}
