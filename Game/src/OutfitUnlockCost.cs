/*
 * Holds an outfit's unlock price in up to two currencies, each given as an ID and a quantity, all
 * set through write-only properties.
 */
namespace Game
{
    public class OutfitUnlockCost
    {
        private string primaryCurrencyId;
        private int primaryCurrencyQty;
        private string secondaryCurrencyId;
        private int secondaryCurrencyQty;
        public string PrimaryCurrencyId
        {
            set { primaryCurrencyId = value; }
        }
        public int PrimaryCurrencyQty
        {
            set { primaryCurrencyQty = value; }
        }
        public string SecondaryCurrencyId
        {
            set { secondaryCurrencyId = value; }
        }
        public int SecondaryCurrencyQty
        {
            set { secondaryCurrencyQty = value; }
        }

        /// <summary>
        /// A get-only auto-property with no initializer and no constructor to assign it, so it
        /// always reads false.
        /// </summary>
        public bool MustUseSecondaryCurrency
        {
            get;
        }
    }

}
