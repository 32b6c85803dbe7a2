using System;

namespace Game
{
    /// <summary>
    /// A gift for a clan, holding the date it was received and its reward.
    /// </summary>
    public class ClanGiftData
    {
        private const Int32 ExpirationDelayInDays = 1;

        private DateTime giftDateReceived;
        private LevelRewardData giftRewardData;
        private String giftDestClanId;

        public DateTime GiftDateReceived { get { return giftDateReceived; } set { giftDateReceived = value; } }
        public LevelRewardData GiftRewardData { get { return giftRewardData; } set { giftRewardData = value; } }
        public String ClanId { set { giftDestClanId = value; } }

        /// <summary>
        /// What a gift holds: an item, or the game's meta currency.
        /// </summary>
        public enum GiftType
        {
            ITEM,
            METACURRENCY
        }

        /// <summary>
        /// What this gift holds, as its data gives it.
        /// </summary>
        public GiftType type;

    }
}
