/*
 * Describes one gear piece row, keyed by an int: its slot, gear set name, level and quality, a
 * main stat given as a name and a value, and up to four sub stats in the same form. StatType turns
 * the main stat name into a GearStatsType, and GetBonus applies the main stat value to a stat
 * value passed in. The nested GearStatsWrapper is built from a definition and exposes a main stat
 * and four sub stats, each with a flag telling whether it is present.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Data
{
    public class GearSetDefinition : GameData<int>
    {
        /// <summary>
        /// A row of its table, as the table's loader hands it on.
        /// </summary>
        public GearSetDefinition(ElementInfos data) : base(data)
        {
        }

        /// <summary>
        /// Groups the piece's stats as one main stat and four sub stats, each paired with a Has
        /// flag so callers can test for a stat before reading it.
        /// </summary>
        public class GearStatsWrapper
        {
            private static System.Func<string, string>[] alternatives;

            private static readonly GearStatsType INVALID_STAT_TYPE;

            private GearSetDefinition input;
            private static bool DoAsserts;

            public GearStatsWrapper(GearSetDefinition from)
            {

            }

            private GearStatsType MainStatType { get; }
            private GearStatsType SubStat1Type { get; }
            private GearStatsType SubStat2Type { get; }
            private GearStatsType SubStat3Type { get; }
            private GearStatsType SubStat4Type { get; }

            public bool HasMain { get; }
            public bool HasSub1 { get; }
            public bool HasSub2 { get; }
            public bool HasSub3 { get; }
            public bool HasSub4 { get; }

            public MainStats Main { get; }
            public SubStats Sub1 { get; }
            public SubStats Sub2 { get; }
            public SubStats Sub3 { get; }
            public SubStats Sub4 { get; }
        }

        private int slot;
        private string gearSet;
        private int level;
        private string quality;
        private string mainStat;
        private float mainStatValue;
        private string subStat1;
        private float subStat1Value;
        private string subStat2;
        private float subStat2Value;
        private string subStat3;
        private float subStat3Value;
        private string subStat4;
        private float subStat4Value;
        private GearStatsWrapper statsWrapper;

        /// <summary>
        /// A public field rather than a property, so callers can replace the list itself, not only
        /// its items.
        /// </summary>
        public List<GearInstance> Gears;

        public override int Id { get; }
        public int Slot { get { return slot; } set { slot = value; } }
        public string GearSet { get { return gearSet; } set { gearSet = value; } }
        public int Level { get { return level; } set { level = value; } }
        public string Quality { get { return quality; } set { quality = value; } }
        public string MainStat { get { return mainStat; } set { mainStat = value; } }
        public float MainStatValue { get { return mainStatValue; } set { mainStatValue = value; } }
        public string SubStat1 { get { return subStat1; } set { subStat1 = value; } }
        public float SubStat1Value { get { return subStat1Value; } set { subStat1Value = value; } }
        public string SubStat2 { get { return subStat2; } set { subStat2 = value; } }
        public float SubStat2Value { get { return subStat2Value; } set { subStat2Value = value; } }
        public string SubStat3 { get { return subStat3; } set { subStat3 = value; } }
        public float SubStat3Value { get { return subStat3Value; } set { subStat3Value = value; } }
        public string SubStat4 { get { return subStat4; } set { subStat4 = value; } }
        public float SubStat4Value { get { return subStat4Value; } set { subStat4Value = value; } }
        public World World { set { } }
        public GearSetData.Type GearType { get; }
        public Rarity.Type GearRarity { get; }

        public GearStatsWrapper ParsedStats { get; }

        /// <summary>
        /// The stat the piece's main stat raises (its MainStat column, by the stat's name);
        /// Invalid when the name is none of them.
        /// </summary>
        public GearStatsType StatType
        {
            get
            {
                GearStatsType type;
                // Matching ignores letter case, so a name that differs from a member only in
                // capitals still maps to that member; a null or unmatched name makes TryParse
                // return false and gives Invalid. Enum.TryParse also accepts numeric text, so "2"
                // yields the value 2 even if no member is declared with it.
                return System.Enum.TryParse(mainStat, true, out type) ? type : GearStatsType.Invalid;
            }
        }

        /// <summary>
        /// The value of a stat of a champion of that level once this piece is worn: the value it
        /// had, raised by the piece's main stat value.
        /// </summary>
        public float GetBonus(int championLevel, float current)
        {
            // championLevel plays no part: with current 100 and a main stat value of 25 the result
            // is 125 at any level.
            return current + mainStatValue;
        }
    }
}
