using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Game
{
    public class OutfitData
    {
        private string outfitID;
        /// <summary>
        /// Members take the values 0 to 9 in declaration order; inserting or reordering changes
        /// their numbers.
        /// </summary>
        public enum OutfitRarity
        {
            Classic,
            Basic,
            Elite,
            Heroic,
            Rare,
            Epic,
            Legendary,
            Event,
            Legacy,
            Limited,
        }
        private OutfitRarity rarity;
        private string nameLocID;
        private string descLocID;
        private string outfitUpTable;
        private string purchaseSetting;
        private List<OutfitUnlockCost> unlockCost;
        private List<OutfitSellingPointData> sellingPoints;
        private bool debug;
        private bool hasLowEndVersion;
        private bool hasChinaVersion;

        /// <summary>
        /// A public field, unlike the setter-only properties around it.
        /// </summary>
        public List<OutfitUpData> OutfitUps;
        public string OutfitID
        {
            set { outfitID = value; }
        }
        public OutfitRarity Rarity
        {
            set { rarity = value; }
        }
        public string NameLocID
        {
            set { nameLocID = value; }
        }
        public string DescLocID
        {
            set { descLocID = value; }
        }
        public string OutfitUpTable
        {
            set { outfitUpTable = value; }
        }
        public string PurchaseSetting
        {
            set { purchaseSetting = value; }
        }
        public List<OutfitUnlockCost> UnlockCost
        {
            set {unlockCost = value; }
        }

        public List<OutfitSellingPointData> SellingPoints
        {
            set {sellingPoints = value; }
        }
        public bool Debug
        {
            set { debug = value; }
        }
        public bool HasLowEndVersion
        {
            set { hasLowEndVersion = value; }
        }
        public bool HasChinaVersion
        {
            set { hasChinaVersion = value; }
        }
        public string HeroFamily
        {
            get
            {
                // Drops the last two characters of outfitID and appends "Hero"; for example
                // "Knight01" becomes "KnightHero". A null outfitID throws NullReferenceException,
                // and one shorter than two characters throws ArgumentOutOfRangeException.
                return string.Concat(outfitID.Substring(0, outfitID.Length - 2), "Hero");
            }
        }
    }
}
