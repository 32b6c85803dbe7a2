using Game;
using UserInterface.Managers;

namespace UserInterface.Bridges.PlayerProfile.VO
{
    public class GearSetVO : VariableObject
    {
        private GearSetData.Type _gearSetType;
        private GearSetEffect _gearSetEffect;
        private GearStatsDefinition _gearStatsDef;
        private Rarity.Type? _gearsMaxRarity;
        private int? _gearsMaxTiers;
        private int? _gearSlot;

        /// <summary>
        /// The enum is sent to the UI as int, and the nullable rarity as int?, so null reaches the
        /// UI as null.
        /// </summary>
        public GearSetData.Type GearSetType { set => SetVariable(nameof(GearSetType), (int)value, ref _gearSetType); }
        public GearSetEffect GearSetEffect { set => SetVariable(nameof(GearSetEffect), value, ref _gearSetEffect); }
        public GearStatsDefinition GearStatsDef { set => SetVariable(nameof(GearStatsDef), value, ref _gearStatsDef); }
        public Rarity.Type? GearsMaxRarity { set => SetVariable(nameof(GearsMaxRarity), (int?)value, ref _gearsMaxRarity); }
        public int? GearsMaxTiers { set => SetVariable(nameof(GearsMaxTiers), value, ref _gearsMaxTiers); }
        public int? GearSlot { set => SetVariable(nameof(GearSlot), value, ref _gearSlot); }

        /// <summary>
        /// Fields stay at their defaults until set; each setter pushes its value to the UI.
        /// </summary>
        public GearSetVO() { }

        /// <summary>
        /// The set's id: its type's name.
        /// </summary>
        public string Id => _gearSetType.ToString();

        /// <summary>
        /// The set's name, its id's string.
        /// </summary>
        public string Name => LocalizationManager.GetString(Id);

        /// <summary>
        /// The set's quality: the highest rarity its gears reach (the lowest when unset).
        /// </summary>
        public int Quality => (int)(_gearsMaxRarity ?? default(Rarity.Type));

        /// <summary>
        /// The bonus the set's effect gives the gear's stat (0 when its effect is another stat's).
        /// </summary>
        public float GetSetBonusForStat(GearVO gearVO)
        {
            return _gearSetEffect != null && _gearSetEffect.StatsType == gearVO.Stat ? _gearSetEffect.StatsValue : 0f;
        }
    }
}
