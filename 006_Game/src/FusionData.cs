using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Every property here is write-only from outside, so the values can be read back only within
    /// this class.
    /// </summary>
    public class FusionCombinationData
    {
        public string FusionId
        {
            set
            {
                fusionId = value;
            }
        }

        public string HeroId
        {
            set
            {
                heroId = value;
            }
        }

        public string CurrencyId
        {
            set
            {
                currencyId = value;
            }
        }

        /// <summary>
        /// The setter has no range check, so zero or negative costs are stored as given.
        /// </summary>
        public int CostAmount
        {
            set
            {
                costAmount = value;
            }
        }

        public List<HeroReward> HeroRewards
        {
            set
            {
                heroRewards = value;
            }
        }

        public List<FusionMaterialData> Materials
        {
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

        /// <summary>
        /// Enabled and ShowCombinations are false until they are set.
        /// </summary>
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
            set
            {
                heroId = value;
            }
        }

        public int DisplayStar
        {
            set
            {
                displayStar = value;
            }
        }

        public int DisplayLevel
        {
            set
            {
                displayLevel = value;
            }
        }

        /// <summary>
        /// The setter is private, so only code inside FusionMaterialData can assign this value.
        /// Setting DisplayStar or DisplayLevel does not change it, and it stays 0 until assigned.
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
