/*
 * Holds the cost of upgrading to one star level: a currency amount and the number of champions
 * needed at each star level from 1 to 5. Setting the level through ZeroBasedStar stores it one
 * higher, so Star reads it back as a 1-based value.
 */
using System.Runtime.CompilerServices;

namespace Game
{
    /// <summary>
    /// Upgrade cost for reaching a star level: a currency id and quantity, plus a champion count
    /// for each star level from 1 to 5. ZeroBasedStar is write-only.
    /// </summary>
    public class EvolutionCostData
    {
        /// <summary>
        /// Written either directly by Star or by ZeroBasedStar, which adds one first, so both
        /// setters end up in this one field.
        /// </summary>
        private int star;

        private string currencyId;

        private int currencyQty;

        private int numChampionsStar1;

        private int numChampionsStar2;

        private int numChampionsStar3;

        private int numChampionsStar4;

        private int numChampionsStar5;

        public int Star
        {
            get { return star; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Stored as given, with no range check; 0 or 6 are kept unchanged.
                star = value;
            }
        }

        public int ZeroBasedStar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Converts a 0-based level to the 1-based value read through Star: assigning 0
                // stores 1, and assigning 4 stores 5.
                star = value + 1;
            }
        }

        public string CurrencyId
        {
            get { return currencyId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                currencyId = value;
            }
        }

        /// <summary>
        /// The amount of the currency named by CurrencyId that this upgrade costs.
        /// </summary>
        public int CurrencyQty
        {
            get { return currencyQty; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                currencyQty = value;
            }
        }

        /// <summary>
        /// Each NumChampionsStarN property stores only a count for level N, and none of the five is
        /// checked against the others or against Star.
        /// </summary>
        public int NumChampionsStar1
        {
            get { return numChampionsStar1; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                numChampionsStar1 = value;
            }
        }

        public int NumChampionsStar2
        {
            get { return numChampionsStar2; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                numChampionsStar2 = value;
            }
        }

        public int NumChampionsStar3
        {
            get { return numChampionsStar3; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                numChampionsStar3 = value;
            }
        }

        public int NumChampionsStar4
        {
            get { return numChampionsStar4; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                numChampionsStar4 = value;
            }
        }

        public int NumChampionsStar5
        {
            get { return numChampionsStar5; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                numChampionsStar5 = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EvolutionCostData()
        {
        }
    }
}
