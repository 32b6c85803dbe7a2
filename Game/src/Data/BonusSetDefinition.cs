/*
 * Holds one row of the bonus-set table, keyed by a string. A row carries flat and percent bonuses
 * for attack, defense and health, further float bonuses such as crit rate, cooldown speed and move
 * speed, two on/off effects, and up to three gear-set names, each paired with a count. The
 * constructor only hands the row to the base class. Every field keeps its type's default (0, false
 * or null) until its property is set, and each property reads and writes its own field with no
 * checks.
 */
using Game.Data;

namespace Game.Data
{
    public class BonusSetDefinition : GameData<string>
    {
        /// <summary>
        /// A row of its table, as the table's loader hands it on.
        /// </summary>
        public BonusSetDefinition(ElementInfos data) : base(data)
        {
        }

        private string bonusSetId;
        /// <summary>
        /// Attack, defense and health each come as a flat value and a separate percent value;
        /// nothing here combines the two, so a row may set either, both or neither.
        /// </summary>
        private float bonusAttack;
        private float bonusAttackPercent;
        private float bonusAttackSpeed;
        private float bonusDefense;
        private float bonusDefensePercent;
        private float bonusHealth;
        private float bonusHealthPercent;
        private float bonusCritRate;
        private float bonusCritDamage;
        private float bonusCooldownSpeed;
        private float bonusAccuracy;
        private float bonusResistance;
        private float bonusMoveSpeed;
        /// <summary>
        /// Unlike the other bonuses these two are flags, not amounts, and stay false unless the row
        /// turns them on.
        /// </summary>
        private bool bonusLeech;
        private bool bonusStun;
        /// <summary>
        /// Three slots, each a gear-set name with an amount; a slot left unset keeps a null name
        /// and an amount of 0, and nothing here checks that names and amounts are filled in pairs.
        /// </summary>
        private string gearSet1;
        private int gearSetAmount1;
        private string gearSet2;
        private int gearSetAmount2;
        private string gearSet3;
        private int gearSetAmount3;

        public override string Id { get; }
        public string BonusSetID { get { return bonusSetId; } set { bonusSetId = value; } }
        public float BonusAttack { get { return bonusAttack; } set { bonusAttack = value; } }
        public float BonusAttackPercent { get { return bonusAttackPercent; } set { bonusAttackPercent = value; } }
        public float BonusAttackSpeed { get { return bonusAttackSpeed; } set { bonusAttackSpeed = value; } }

        public float BonusDefense { get { return bonusDefense; } set { bonusDefense = value; } }
        public float BonusDefensePercent { get { return bonusDefensePercent; } set { bonusDefensePercent = value; } }

        public float BonusHealth { get { return bonusHealth; } set { bonusHealth = value; } }
        public float BonusHealthPercent { get { return bonusHealthPercent; } set { bonusHealthPercent = value; } }

        public float BonusCritRate { get { return bonusCritRate; } set { bonusCritRate = value; } }
        public float BonusCritDamage { get { return bonusCritDamage; } set { bonusCritDamage = value; } }

        public float BonusCooldownSpeed { get { return bonusCooldownSpeed; } set { bonusCooldownSpeed = value; } }
        public float BonusAccuracy { get { return bonusAccuracy; } set { bonusAccuracy = value; } }
        public float BonusResistance { get { return bonusResistance; } set { bonusResistance = value; } }
        public float BonusMoveSpeed { get { return bonusMoveSpeed; } set { bonusMoveSpeed = value; } }

        public bool BonusLeech { get { return bonusLeech; } set { bonusLeech = value; } }
        public bool BonusStun { get { return bonusStun; } set { bonusStun = value; } }

        public string GearSet1 { get { return gearSet1; } set { gearSet1 = value; } }
        public int GearSetAmount1 { get { return gearSetAmount1; } set { gearSetAmount1 = value; } }

        public string GearSet2 { get { return gearSet2; } set { gearSet2 = value; } }
        public int GearSetAmount2 { get { return gearSetAmount2; } set { gearSetAmount2 = value; } }

        public string GearSet3 { get { return gearSet3; } set { gearSet3 = value; } }
        public int GearSetAmount3 { get { return gearSetAmount3; } set { gearSetAmount3 = value; } }
    }
}
