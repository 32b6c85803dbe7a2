/*
 * Holds the criteria for a gear search: equipped state, a star range, a minimum level, slots, set
 * type, rarities and sort order. The constructor routes each optional argument through the
 * setters, where star and level values are bounded by Utils.BONUS_ONE_STAR. Only the star bounds
 * can be read back.
 */
using System.Collections.Generic;
using Game;
using UserInterface.Managers;

namespace UserInterface.Bridges.PlayerProfile
{
    public class GearFilter
    {
        private bool? _isEquipped;
        private int _starMin;
        private int _starMax;
        private int _levelMin;
        private List<int> _slotIndexes;
        private GearSetData.Type _gearSetType;
        private Rarity.Type[] _rarityType;
        private bool _sortDescending;

        public int Star { set { StarMin = StarMax = value; } }
        public bool? IsEquipped { set => _isEquipped = value; }
        /// <summary>
        /// A value below Utils.BONUS_ONE_STAR is dropped, and the field keeps what it had (0 on a
        /// new filter). So the constructor's default star of -1 leaves both bounds at 0 whenever -1
        /// is below that constant.
        /// </summary>
        public int StarMin { get => _starMin; private set { if (value >= Utils.BONUS_ONE_STAR) { _starMin = value; } } }
        public int StarMax { get => _starMax; private set { if (value >= Utils.BONUS_ONE_STAR) { _starMax = value; } } }
        /// <summary>
        /// Unlike the star setters, a value that is too low is not dropped but replaced by
        /// LevelRequirement.Mythical's int value.
        /// </summary>
        public int LevelMin { set => _levelMin = value >= Utils.BONUS_ONE_STAR ? value : (int)LevelRequirement.Mythical; }
        public List<int> SlotIndexes { set => _slotIndexes = value; }
        public GearSetData.Type GearSetType { set => _gearSetType = value; }
        public Rarity.Type[] RarityType { set => _rarityType = value; }
        public bool SortDescending { set => _sortDescending = value; }

        /// <summary>
        /// Star sets StarMin and StarMax together, so a filter built here always searches a single
        /// star value, or none.
        /// </summary>
        public GearFilter(bool? isEquipped = null, int star = -1, int levelMin = -1, List<int> slotIndexes = null, GearSetData.Type gearSetType = GearSetData.Type.None, Rarity.Type[] rarityType = null, bool sortDescending = true)
        {
            IsEquipped = isEquipped;
            Star = star;
            LevelMin = levelMin;
            SlotIndexes = slotIndexes;
            GearSetType = gearSetType;
            RarityType = rarityType;
            SortDescending = sortDescending;
        }
    }
}
