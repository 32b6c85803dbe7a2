/*
 * Holds the fusion table as plain data. A FusionCombinationData recipe names the fusion, the hero
 * it makes, the currency and amount it costs, the hero rewards it grants and the list of
 * FusionMaterialData entries it consumes. Each material names a hero with the star and level shown
 * for it, plus zero-based star and level values. The properties store values as given, with no
 * checks.
 */
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One recipe of the fusion table: the hero it makes, what it costs and the material heroes it
    /// takes.
    /// </summary>
    public class FusionCombinationData
    {
        public string FusionId
        {
            get { return fusionId; }
            set
            {
                fusionId = value;
            }
        }

        public string HeroId
        {
            get { return heroId; }
            set
            {
                heroId = value;
            }
        }

        public string CurrencyId
        {
            get { return currencyId; }
            set
            {
                currencyId = value;
            }
        }

        /// <summary>
        /// Any int is kept as given, including zero or a negative number. The cost pairs with
        /// CurrencyId, which names the currency charged.
        /// </summary>
        public int CostAmount
        {
            get { return costAmount; }
            set
            {
                costAmount = value;
            }
        }

        public List<HeroReward> HeroRewards
        {
            get { return heroRewards; }
            set
            {
                heroRewards = value;
            }
        }

        /// <summary>
        /// Null until assigned; each entry describes one material hero for this recipe.
        /// </summary>
        public List<FusionMaterialData> Materials
        {
            get { return materials; }
            set
            {
                materials = value;
            }
        }

        public bool ShowCombinations
        {
            set
            {
                showCombinations = value;
            }
        }

        public bool Enabled
        {
            set
            {
                enabled = value;
            }
        }

        private string fusionId;
        private string heroId;
        private string currencyId;
        private int costAmount;
        private List<HeroReward> heroRewards;
        private List<FusionMaterialData> materials;
        private bool showCombinations;
        private bool enabled;
    }

    public class FusionMaterialData
    {
        public string HeroId
        {
            get { return heroId; }
            set
            {
                heroId = value;
            }
        }

        /// <summary>
        /// Star value shown to the player, kept independently of ZeroBasedStar.
        /// </summary>
        public int DisplayStar
        {
            get { return displayStar; }
            set
            {
                displayStar = value;
            }
        }

        public int DisplayLevel
        {
            get { return displayLevel; }
            set
            {
                displayLevel = value;
            }
        }

        /// <summary>
        /// The setter is private, so only FusionMaterialData itself can change this value; other
        /// code reads 0 unless the class sets it.
        /// </summary>
        public int ZeroBasedStar
        {
            private set;
            get;
        }

        public int ZeroBasedLevel
        {
            private set;
            get;
        }

        public string CombinationRecipe
        {
            set
            {
                combinationRecipe = value;
            }
        }

        private string heroId;
        private int displayStar;
        private int displayLevel;
        private string combinationRecipe;
    }
}
