using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Game
{
    public class OutfitData
    {
        private string outfitID;
        /// <summary>
        /// Members take the values 0 to 10 in declaration order; inserting or reordering changes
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
            DLC,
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
            get { return outfitID; }
            set { outfitID = value; }
        }
        public OutfitRarity Rarity
        {
            get { return rarity; }
            set { rarity = value; }
        }
        public string NameLocID
        {
            get { return nameLocID; }
            set { nameLocID = value; }
        }
        public string DescLocID
        {
            get { return descLocID; }
            set { descLocID = value; }
        }
        public string OutfitUpTable
        {
            get { return outfitUpTable; }
            set { outfitUpTable = value; }
        }
        public string PurchaseSetting
        {
            get { return purchaseSetting; }
            set { purchaseSetting = value; }
        }
        public List<OutfitUnlockCost> UnlockCost
        {
            get { return unlockCost; }
            set {unlockCost = value; }
        }

        public List<OutfitSellingPointData> SellingPoints
        {
            get { return sellingPoints; }
            set {sellingPoints = value; }
        }
        public bool Debug
        {
            get { return debug; }
            set { debug = value; }
        }
        public bool HasLowEndVersion
        {
            get { return hasLowEndVersion; }
            set { hasLowEndVersion = value; }
        }
        public bool HasChinaVersion
        {
            get { return hasChinaVersion; }
            set { hasChinaVersion = value; }
        }
        /// <summary>
        /// The showcase of the outfit on the menu's hero: the animation it plays and the
        /// animation sequence (message) it sends; empty for none.
        /// </summary>
        public string Animation { get; set; }
        public string Sequence { get; set; }

        /// <summary>
        /// Whether it is a whole outfit or a modification of one (which only changes the hero's
        /// skin), set by the data.
        /// </summary>
        public OutfitTypeCategory type { get; set; }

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

    /// <summary>
    /// The kinds of outfit.
    /// </summary>
    public enum OutfitTypeCategory
    {
        Outfit,
        Modification
    }
}
