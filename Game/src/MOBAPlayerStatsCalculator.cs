using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game
{
    class MOBAPlayerStatsCalculator : IStatModifier
    {
        public event System.EventHandler StatModifierChanged;

        /// <summary>
        /// The MOBA level's per-level increments, each added to its stat.
        /// </summary>
        IEnumerable<StatValue> IStatModifier.ModifiedStats
        {
            get { return System.Linq.Enumerable.Select(perLevelIncrements, increment => new StatValue { Type = increment.Key, Flat = increment.Value }); }
        }
        
        Dictionary<Stats.Type, float> perLevelIncrements = new Dictionary<Stats.Type, float>();
        
        private GameDatabase gameDatabase = null;
        private MOBADataComponent mobaData = null;
        private Database database = null;
        private string heroID;
        private int heroZeroBasedStar;
        private int heroZeroBasedLevel;
        private int _mobaLevel;


        public MOBAPlayerStatsCalculator(World world)
        {
            gameDatabase = world.Root.GetComponent<GameDatabase>(true);
            mobaData = world.Root.GetComponent<MOBADataComponent>(true);
        }
        
        public void Setup (string heroID, int zeroBasedStar, int zeroBasedLevel)
        {
            this.heroID = heroID;
            this.heroZeroBasedStar = zeroBasedStar;
            this.heroZeroBasedLevel = zeroBasedLevel;
            UpdatePerLevelIncrements();
        }

        public void Reset()
        {
            perLevelIncrements.Clear();
            foreach (Stats.Type statType in System.Enum.GetValues(typeof(Stats.Type)))
            {
                perLevelIncrements.Add(statType, 0f);
            }
        }
        
        public int MOBALevel
        {
            // Stores the level, recomputes the increments, and notifies listeners.
            set
            {
                _mobaLevel = value;
                UpdatePerLevelIncrements();
                StatModifierChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

 
        /// <summary>
        /// Each bonus grows with the square of the MOBA level: the champion's base × level² / 4000.
        /// Level 10 gives 100 / 4000 = 2.5% of the base, and level 20 gives 10%.
        /// </summary>
        private void UpdatePerLevelIncrements()
        {
            // Reset first so every stat type has a zero entry and nothing from a previous hero
            // remains.
            Reset();

            perLevelIncrements[Stats.Type.Health] = BaseStat(Stats.Type.Health) * _mobaLevel * _mobaLevel / 4000f;

            perLevelIncrements[Stats.Type.Attack] = BaseStat(Stats.Type.Attack) * _mobaLevel * _mobaLevel / 4000f;
        }

        private MOBAChampionsStatTableData statData;

        /// <summary>
        /// The champion's MOBA base value of a stat (0 before RefreshPlayerStats gives its data).
        /// </summary>
        private float BaseStat(Stats.Type type)
        {
            return statData != null ? statData.BaseStats[type] : 0f;
        }

        /// <summary>
        /// Recomputes the MOBA-level bonus from a champion's MOBA stat data.
        /// </summary>
        public void RefreshPlayerStats(MOBAChampionsStatTableData statData)
        {
            this.statData = statData;
            UpdatePerLevelIncrements();
        }

        /// <summary>
        /// The bonus stats of the MOBA level, one value per stat kind.
        /// </summary>
        public Stats GetCharacterTotalStats()
        {
            Stats total = new Stats();
            foreach (KeyValuePair<Stats.Type, float> increment in perLevelIncrements)
            {
                if (increment.Key != Stats.Type.Count)
                    total[increment.Key] = increment.Value;
            }
            return total;
        }

    }
}
