using Game.Data;

namespace Game.Data
{
    /// <summary>
    /// Stat bonuses granted by a set, keyed by a string id through GameData&lt;string&gt;. All
    /// inputs are write-only setters storing into private fields.
    /// </summary>
    public class BonusSetDefinition : GameData<string>
    {
        private string bonusSetId;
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
        private bool bonusLeech;
        private bool bonusStun;
        private string gearSet1;
        private int gearSetAmount1;
        private string gearSet2;
        private int gearSetAmount2;
        private string gearSet3;
        private int gearSetAmount3;

        public override string Id { get; }
        public string BonusSetID { set { bonusSetId = value; } }
        /// <summary>
        /// Attack, defense and health each have a flat value and a separate percent value, stored
        /// independently of each other.
        /// </summary>
        public float BonusAttack { set { bonusAttack = value; } }
        public float BonusAttackPercent { set { bonusAttackPercent = value; } }
        public float BonusAttackSpeed { set { bonusAttackSpeed = value; } }

        public float BonusDefense { set { bonusDefense = value; } }
        public float BonusDefensePercent { set { bonusDefensePercent = value; } }

        public float BonusHealth { set { bonusHealth = value; } }
        public float BonusHealthPercent { set { bonusHealthPercent = value; } }

        public float BonusCritRate { set { bonusCritRate = value; } }
        public float BonusCritDamage { set { bonusCritDamage = value; } }

        public float BonusCooldownSpeed { set { bonusCooldownSpeed = value; } }
        public float BonusAccuracy { set { bonusAccuracy = value; } }
        public float BonusResistance { set { bonusResistance = value; } }
        public float BonusMoveSpeed { set { bonusMoveSpeed = value; } }

        /// <summary>
        /// Yes/no effects rather than amounts; false when never set.
        /// </summary>
        public bool BonusLeech { set { bonusLeech = value; } }
        public bool BonusStun { set { bonusStun = value; } }

        /// <summary>
        /// Up to three gear set requirements, where GearSetN pairs with GearSetAmountN. A pair that
        /// is never set keeps a null name and an amount of 0.
        /// </summary>
        public string GearSet1 { set { gearSet1 = value; } }
        public int GearSetAmount1 { set { gearSetAmount1 = value; } }

        public string GearSet2 { set { gearSet2 = value; } }
        public int GearSetAmount2 { set { gearSetAmount2 = value; } }

        public string GearSet3 { set { gearSet3 = value; } }
        public int GearSetAmount3 { set { gearSetAmount3 = value; } }
    }
}
