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
    }
}
