/*
 * Describes one row of a champion test table, keyed by an int. The row names which champion to set
 * up, at what tier and level, which bonus set and gear set to give it by name, what skill ups to
 * apply as text, and whether to skip the test. Beside these stored columns it exposes lookup
 * tables for gear pieces and bonus sets, a single bonus set, and skill levels in array, per-skill
 * and per-HUD-position forms.
 */
using System.Collections.Generic;
using Ixtarex.Util;

namespace Game.Data
{
    public class ChampionChoiceDefinition : GameData<int>
    {
        /// <summary>
        /// A row of its table, as the table's loader hands it on.
        /// </summary>
        public ChampionChoiceDefinition(ElementInfos data) : base(data)
        {
        }

        private int testId;
        private string championId;
        private int championTier;
        private int championLevel;
        private string bonusSet;
        private string gearSet;
        private string skillUps;
        private bool skipTest;
        /// <summary>
        /// Tables of other definitions: gear pieces keyed by int and bonus sets keyed by string,
        /// matching the key types of GearSetDefinition and BonusSetDefinition.
        /// </summary>
        private DataTable<int, GearSetDefinition> gear;
        private DataTable<string, BonusSetDefinition> bonusDB;
        private BonusSetDefinition bonuses;

        public override int Id { get; }
        
        public int TestID
        {
            get { return testId; }
            set { testId = value; }
        }

        public string Description { get; }

        public string ChampionID
        {
            get { return championId; }
            set { championId = value; }
        }

        public int ChampionTier
        {
            get { return championTier; }
            set { championTier = value; }
        }

        public int ChampionLevel
        {
            get { return championLevel; }
            set { championLevel = value; }
        }

        public string BonusSet
        {
            get { return bonusSet; }
            set { bonusSet = value; }
        }

        public string GearSet
        {
            get { return gearSet; }
            set { gearSet = value; }
        }

        public string SkillUps
        {
            get { return skillUps; }
            set { skillUps = value; }
        }

        public bool SkipTest
        {
            get { return skipTest; }
            set { skipTest = value; }
        }

        /// <summary>
        /// The row chooses a champion for its test (its ChampionID column).
        /// </summary>
        public bool IsChampion { get; set; }

        /// <summary>
        /// The row names a variation of its test (the test of its TestID run again).
        /// </summary>
        public bool IsVariation { get; set; }

        public int UniqueId { get; }
        private bool HasBonusSet { get; }
        public string BonusSetID { get; }
        private bool HasGearSet { get; }
        public string GearSetID { get; }
        public DataTable<int, GearSetDefinition> Gear { get; }
        /// <summary>
        /// Readable by anyone, but only replaceable from inside this class through the private
        /// setter.
        /// </summary>
        public DataTable<string, BonusSetDefinition> BonusDB
        {
            get { return bonusDB; }
            private set { bonusDB = value; }
        }
        public BonusSetDefinition Bonuses { get; }
        public bool HasSkillUps { get; }
        public int[] SkillLevels { get; }
        public int Skill1 { get; }
        public int Skill2 { get; }
        public int Skill3 { get; }
        public int Skill4 { get; }
        /// <summary>
        /// Skill levels keyed by the HUD position a skill sits at, rather than by index as in
        /// SkillLevels.
        /// </summary>
        public Dictionary<SkillComponent.SkillHudPositionId, int> SkillUpsDict { get; }
    }
}
