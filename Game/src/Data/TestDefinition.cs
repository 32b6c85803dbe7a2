/*
 * Describes one automated battle test and carries its run state. The row's own values name the
 * test, the team table to field, the difficulty, floor, level and timing, and the expected
 * outcome. Ready resolves the team, builds one member per champion paired with the game's hero
 * data, and makes sure a results list exists. Outcome properties such as Result, Duration and
 * ResultStats are plain storage with no checks. Variations are other tests that rows of the
 * champion choice table link to by test id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Collections;
using Ixtarex.Util;
using Game.Output;

namespace Game.Data
{
    public class TestDefinition : GameData<int>
    {
        /// <summary>
        /// A row of its table, as the table's loader hands it on.
        /// </summary>
        public TestDefinition(ElementInfos data) : base(data)
        {
        }

        public override int Id
        {
            get
            {
                return this.testId;
            }
        }

        private int testId;

        public int TestID
        {
            get { return testId; }
            set
            {
                testId = value;
            }
        }

        public string LongTestID
        {
            get
            {
                // Built on every read. For example, list "ARENA", description "BOSS" and floor 2
                // give "ARENA_BOSS_FLOOR_2"; a null string part prints as empty.
                return string.Format("{0}_{1}_FLOOR_{2}", this.championsListId, this.testDesc, this.floor);
            }
        }

        public string stringID;

        private string testDesc;

        public string TestDesc
        {
            get { return testDesc; }
            set
            {
                testDesc = value;
            }
        }
        private string championsListId;

        public string ChampionsListID
        {
            get { return championsListId; }
            set
            {
                championsListId = value;
            }
        }
        private string teamId;

        public string TeamID
        {
            get { return teamId; }
            set
            {
                teamId = value;
            }
        }
        private string difficulty;

        public string Difficulty
        {
            get { return difficulty; }
            set
            {
                difficulty = value;
            }
        }
        private int floor;

        public int Floor
        {
            get { return floor; }
            set
            {
                floor = value;
            }
        }
        private string levelPath;

        public string LevelPath
        {
            get { return levelPath; }
            set
            {
                levelPath = value;
            }
        }
        private int numberOfAttempts;

        public int NumberOfAttempts
        {
            get { return numberOfAttempts; }
            set
            {
                numberOfAttempts = value;
            }
        }

        private string expectedResult;

        public string ExpectedResult
        {
            get { return expectedResult; }
            set
            {
                expectedResult = value;
            }
        }

        public ResultType Expected
        {
            get
            {
                // Matched exactly and with case: "Win" maps to Victory, while "Defeat" and
                // "Timeout" map to the values of the same names. Any other text, null included,
                // gives Error.
                switch (expectedResult)
                {
                    case "Win":
                        {
                            return ResultType.Victory;
                        }
                    case "Defeat":
                        {
                            return ResultType.Defeat;
                        }
                    case "Timeout":
                        {
                            return ResultType.Timeout;

                        }
                }

                return ResultType.Error;
            }
        }

        public Difficulty GameDifficulty
        {
            get
            {
                Difficulty parsed;
                // Parsed ignoring case. A numeric string also parses, even to a number the enum
                // does not name, while null or unknown text falls back to the enum's zero value.
                if (Enum.TryParse(this.difficulty, true, out parsed))
                {
                    return parsed;
                }

                return default(Difficulty);
            }
        }

        private float timeScale;

        public float TimeScale
        {
            get { return timeScale; }
            set
            {
                timeScale = value;
            }
        }
        private int timeout;

        public int Timeout
        {
            get { return timeout; }
            set
            {
                timeout = value;
            }
        }

        private int attempts;

        public int Attempts
        {
            get { return attempts; }
            set
            {
                attempts = value;
            }
        }

        private Ixtarex.Engine.Database data;

        public Ixtarex.Engine.Database Data
        {
            get { return data; }
            set
            {
                data = value;
                
            }
        }

        /// <summary>
        /// TestVariations reads every row of this table, so it must be set before HasVariations is
        /// read with a bonus table present.
        /// </summary>
        private DataTable<int, ChampionChoiceDefinition> championsDb;

        public DataTable<int, ChampionChoiceDefinition> ChampionsDB
        {
            get { return championsDb; }
            set
            {
                championsDb = value;
            }
        }

        /// <summary>
        /// While this is null, HasVariations reports false.
        /// </summary>
        private DataTable<string, BonusSetDefinition> bonusDb;

        public DataTable<string, BonusSetDefinition> BonusDB
        {
            get { return bonusDb; }
            set
            {
                bonusDb = value;
            }
        }

        private string details;

        public string Details
        {
            get { return details; }
            set
            {
                details = value;
            }
        }

        private TimeSpan duration;
        public TimeSpan Duration
        {
            get { return duration; }
            set
            {
                duration = value;
            }
        }

        private ResultType result;
        public ResultType Result
        {
            get { return result; }
            set
            {
                result = value;
            }
        }

        private string objective;

        public string Objective
        {
            get { return objective; }
            set
            {
                objective = value;
            }
        }

        private int[] resultStats;

        public int[] ResultStats
        {
            get { return resultStats; }
            set
            {
                resultStats = value;
            }
        }

        private List<ResultEntry> results;

        public List<ResultEntry> Results 
        {
            get { return results; }
            set
            {
                results = value;
            }
        }

        /// <summary>
        /// Records one run. A constructor that omits a value leaves reason empty, factor at 1 and
        /// enemies null, and the constructor taking only a duration marks the result as Error.
        /// </summary>
        public struct ResultEntry
        {
            public ResultType result;
            public string reason;
            public TimeSpan duration;
            public float factor; // timescale of the test
            public IEnumerable<EnemyDescription> enemies;

            public ResultEntry(TimeSpan d)
            {
                result = ResultType.Error;
                reason = string.Empty;
                duration = d;
                factor = 1.0f;
                enemies = null;
            }
            public ResultEntry(ResultType r, TimeSpan d)
            {
                result = r;
                reason = string.Empty;
                duration = d;
                factor = 1.0f;
                enemies = null;
            }
            public ResultEntry(ResultType r, TimeSpan d, float timeScale)
            {
                duration = d;
                result = r;
                factor = timeScale;
                enemies = null;
                reason = string.Empty;
            }
            public ResultEntry(ResultType r, TimeSpan d, float timeScale, IEnumerable<EnemyDescription> aliveEnemies)
            {
                duration = d;
                result = r;
                factor = timeScale;
                enemies = aliveEnemies;
                reason = string.Empty;
            }

            public ResultEntry(ResultType r, string why, TimeSpan d, float timeScale, IEnumerable<EnemyDescription> aliveEnemies)
            {
                duration = d;
                result = r;
                factor = timeScale;
                enemies = aliveEnemies;
                reason = why;
            }
        }

        private DataTable<string, ChampionDefinition> team;

        /// <summary>
        /// A team set here before Ready is kept, and the TeamID lookup is skipped.
        /// </summary>
        public void SetTeam(DataTable<string, ChampionDefinition> userTeam)
        {
            team = userTeam;
        }

        public DataTable<string, ChampionDefinition> Team 
        {
            get
            {
                return team;
            }
        }

        public bool HasVariations
        {
            get
            {
                // bonusDb is checked first, so without a bonus table no variation list is built.
                // Otherwise TestVariations is built twice here, and it needs championsDb.
                return bonusDb != null && TestVariations != null && TestVariations.Count > 0;
            }
        }

        private DataTable<int, TestDefinition> tests;
        private List<TestDefinition> TestVariations 
        {
            get
            {
                var variations = new List<TestDefinition>();


                // Only rows marked as a variation and not as a champion count. Every test whose Id
                // equals such a row's TestID is added, so two rows naming the same test add it
                // twice.
                championsDb.Where(hero => !hero.IsChampion && hero.IsVariation)
                            .ForEach(hero =>
                                {
                                    variations.AddRange(tests.Where(t => t.Id == hero.TestID));
                                }
                                );


                return variations;
            }
        }

        public DataTable<int, TestDefinition> Variations 
        {
            get
            {
                return tests;
            }
        }

        /// <summary>
        /// Readies the test for a run: its party is its team's champions (each with the game's hero
        /// of its id; the team is the table of its database that its TeamID names, unless set), not
        /// spawned yet, and its results start.
        /// </summary>
        public void Ready()
        {
            // A team already present is kept. Otherwise the table named by TeamID is fetched from
            // Db, and a null Db or a missing table leaves team null and the member list empty.
            team = team ?? Db?.Get<DataTable<string, ChampionDefinition>>(teamId);
            // Each member's Champion is the first hero whose HeroID equals the row's Id ignoring
            // case; it is null when none matches or there is no game database instance. The member
            // list is rebuilt on every call, which drops earlier instances.
            members = team != null ? team.Select(champion => new DataAndInstance(champion, null) { Champion = GameDatabase.Instance?.Heroes.FirstOrDefault(hero => string.Equals(hero.HeroID, champion.Id, StringComparison.OrdinalIgnoreCase)) }).ToList() : new List<DataAndInstance>();
            // An existing results list is kept, so calling Ready again keeps the earlier entries.
            results = results ?? new List<ResultEntry>();
        }

        /// <summary>
        /// The enemies alive when the battle report was made, by their team's key.
        /// </summary>
        public Dictionary<string, EnemyDescription> EnemiesEvaluation { get; } = new Dictionary<string, EnemyDescription>();

        private List<DataAndInstance> members;
        public List<DataAndInstance> Members
        {
            get { return members; }
            set
            {
                members = value;
            }
        }

        /// <summary>
        /// Joins a team row, its game hero data and its spawned object. Instance stays null until
        /// it is set, and Template reads through it.
        /// </summary>
        public class DataAndInstance
        {
            public ChampionDefinition Data;
            public HeroData Champion;
            public GameObject Instance;

            /// <summary>
            /// How the member's character was spawned (its hero, faction, ...); null before it is.
            /// </summary>
            public CharacterSpawnInfo Template
            {
                get { return Instance?.GetComponent<CharacterComponent>()?.SpawnInfo; }
            }
            public DataAndInstance(ChampionDefinition data, GameObject instance)
            {
                Data = data;
                Instance = instance;
            }
        }
    }
}
