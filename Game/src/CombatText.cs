using Ixtarex.Engine;
using System.Collections.Generic;
using Ixtarex.Util;
using Game.Character;

namespace Game
{
    /// <summary>
    /// Requesting Client Entity class for passing data to UI
    /// CombatTextItem to show Damage/Healing number.
    /// </summary>
    /// <summary>
    /// What a combat text stands for besides its kind.
    /// </summary>
    [System.Flags]
    public enum CombatTextFlags
    {
        None = 0,
        /// <summary>
        /// An amount a buff gives over time: shown on its own, not merged with its kind's hits.
        /// </summary>
        BuffBased = 1 << 0,
    }

    public class CombatText {

        int stackNum;
        /// <summary>
        /// How much damage we are adding to pool that we can use with regular hits to increase damage.
        /// </summary>
        public int StackNum
        {
            set
            {
                stackNum = value;
            }
        }

        private CombatTextType type;
        public CombatTextType Type {
            get {
                return type;
            }
            set {
                type = value;
            }
        }

        string text;
        public string Text { get { return this.text; } set { this.text = value; } }

        CharacterRole role;

        public CharacterRole SourceCharacterRole { get { return this.role; } set { this.role = value; } }

        ElementalRelation? elementalRelation;

        public ElementalRelation? ElementalRelation { get { return this.elementalRelation; } set { this.elementalRelation = value; } }

        /// <summary>
        /// The role of the character the text is shown over (none until given).
        /// </summary>
        public CharacterRole? TargetRole { get; set; }

        /// <summary>
        /// What the text stands for besides its kind: BuffBased for an amount a buff gives over time.
        /// </summary>
        public CombatTextFlags Flags { get; set; }

        /// <summary>
        /// The amount the text shows, as a range: both bounds -1 when it shows no amount.
        /// </summary>
        public AmountRange Amount { get; set; }

        /// <summary>
        /// The lowest and highest amount of the hits a text stands for.
        /// </summary>
        public struct AmountRange
        {
            public float Min;
            public float Max;

            public AmountRange(float min, float max)
            {
                Min = min;
                Max = max;
            }
        }

        /// <summary>
        /// A text with no amount.
        /// </summary>
        public CombatText() : this(-1, -1)
        {
        }

        /// <summary>
        /// A text of the amounts from min to max (equal for a single hit).
        /// </summary>
        public CombatText(float min, float max)
        {
            Amount = new AmountRange(min, max);
        }

        public Ixtarex.Engine.Vector2 Direction { set; private get; }

        /// <summary>
        /// Prelocalize all combat texts, because UI is not allowed to access World object
        /// </summary>
        static internal void PreloadCombatTextLocalization( World world)
        {
            // The map is rebuilt from scratch on every call, so earlier entries are discarded.
            combatTextsStrings = new Dictionary<string, string >();

            string [] resultEntries; 
            int count = world.Localization.GetStringIds (out resultEntries);

            // record format: CombatText_Skill_Ignore_Self
            for (int i = 0; i < count ; i++) {
                // ignore non match
                var recordId = resultEntries[i];
                if (!recordId.StartsWith ("CombatText"))
                    continue;

                var fields = recordId.Split ('_');

                // Exactly four underscore-separated parts are required. For example,
                // "CombatText_Skill_Ignore_Self" gives key "SkillIgnoreSelf"; ids with three or
                // five parts are skipped.
                if (fields.Length != 4)
                    continue;

                // no type indicator, generic
                var key = fields[1] + fields[2] + fields[3];
                var text = world.Localization.Get (recordId);
                // Indexer assignment, so a repeated key keeps the last record's text.
                combatTextsStrings [key] = text;
            }
        }

        /// <summary>
        /// Stays null until PreloadCombatTextLocalization runs.
        /// </summary>
        static Dictionary<string, string> combatTextsStrings = null;
    }
}
