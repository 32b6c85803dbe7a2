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

        public DateTime GiftDateReceived { set { giftDateReceived = value; } }
        public LevelRewardData GiftRewardData { set { giftRewardData = value; } }
        public String ClanId { set { giftDestClanId = value; } }

    }
}
