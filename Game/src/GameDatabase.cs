using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;
using Game.Util;
using Ixtarex.Templates;
using Game.Data;
using System.Collections;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Table = Ixtarex.Engine.Database.Table;

namespace Game
{
    public partial class GameDatabase : Component, IFastAccess
    {
        #region var
        private Dictionary<string, Dictionary<string, HeroData>> _heroes;
        private Dictionary<string, Dictionary<string, StrengthData>> _strengthsData;
        private Dictionary<string, Dictionary<string, ChampionsStatTableData[]>> _statTables;
        private Dictionary<string, MOBAChampionsStatTableData[]> _mobaStatTables;
        private List<BuffData> _buffs;
        private Dictionary<string, BuffData[]> _buffsByCategory;
        private Dictionary<string, EquationAndMultipliers> CombatEquations;
        private Dictionary<string, EquationAndMultipliers> PVECombatEquations;
        private Dictionary<string, EquationAndMultipliers> MOBACombatEquations;
        internal struct EquationAndMultipliers
        {
            public Equation Equation;
            public float PlayerAllyMultiplier;
            public float EnemyMultiplier;
        }
        private EventHandler combatEquationsChanged;
        /// <summary>
        /// Raised with the champions' database each time it changes.
        /// </summary>
        public event DatabaseLoader.TablesChangedDelegate OnDatabaseChanged;
        private Dictionary<string, SkillData> _skills;
        private Dictionary<string, List<SkillUpData>> skillUps;
        private Dictionary<string, QuestionMarkData> _questionMarks;
        private Dictionary<string, Dictionary<int, SocialChestData>> _socialChestsData;
        private Dictionary<string, int> _socialHeroSpawnData;
        private List<SpawnRoomData> _spawnRoomData;
        private List<AdsGuild> _socialHubAdsGuild;
        private Dictionary<string, ImmunityPreset> _immunityPresets;
        private List<BRCombatAdjustment> _BRCombatAdjustments;
        private Dictionary<Stats.Type, StatCap> _statCaps;
        private List<string> debugLevelList;
        private string baseCharacterTemplate;
        private bool useBakedCharacterSkillList;
        private GameObject baseCharacter;
        private MOBAPlayerStatsCalculator mobaPlayerStatsCalculator;
        private GameplayComponent gameplay;
        private DatabaseLoader championsDatabaseLoader;
        private DatabaseLoader mobaChampionsDatabaseLoader;
        private DatabaseLoader combatDatabaseLoader;
        private DatabaseLoader combatEquationsMOBADatabaseLoader;
        private DatabaseLoader skillsDatabaseLoader;
        private DatabaseLoader loadingHintsDatabaseLoader;
        private DatabaseLoader questionMarksDatabaseLoader;
        private DatabaseLoader socialHUBDatabaseLoader;
        private List<string> splitChampionDatabases;
        private List<DatabaseLoader> SplitChampionDatabaseLoader;

        private const string STRENGTH_KEY = "Strength";
        private const string STRENGTH_TAG_KEY = "tag";
        private const string STRENGTH_QUALITY_KEY = "quality";
        private const string RECOMMENDED_GEAR_KEY = "RecGear";

        private ClanBonus clanBonus;
        private GameClanComponent clanCmp;

        private static readonly List<Stats.Type> awakeningBonusStats;
        #endregion
        #region prop
        public IEnumerable<HeroData> Heroes
        {
            get
            {
                EnsureChampionsDatabaseLoaded();

                foreach (Dictionary<string, HeroData> heroDictionary in _heroes.Values)
                {
                    foreach (HeroData hero in heroDictionary.Values)
                    {
                        yield return hero;
                    }
                }
            }
        }
        /// <summary>
        /// The game's outfit tables (the game definition's outfit data).
        /// </summary>
        public OutfitDataComponent OutfitDatabase
        {
            get { return GameApplication.Instance.GameDefinition.GetComponent<OutfitDataComponent>(true); }
        }
        /// <summary>
        /// A query over the loaded data tables, reading those columns.
        /// </summary>
        public DatabaseQuery Select(string columns)
        {
            return new DatabaseQuery(columns);
        }

        /// <summary>
        /// A new HeroDef of the first champion of that class in the champions table (null when none).
        /// </summary>
        public HeroDef GetHeroDefByClass(CharacterComponent.CharClass charClass)
        {
            foreach (HeroData hero in Heroes)
            {
                if (hero.CharacterClass == charClass)
                    return new HeroDef { HeroID = hero.HeroID, Element = hero.Element.ToString(), VotingCategory = GlobalVoting.ConvertToVoteCategory(hero.Element.ToString()) };
            }
            return null;
        }
        /// <summary>
        /// The champion of that id in the champions table (null when none).
        /// </summary>
        public HeroData GetHeroDefinition(string heroID)
        {
            return Heroes.FirstOrDefault(hero => hero.HeroID == heroID);
        }
        /// <summary>
        /// The name of the champion of that id in the champions table (null when none).
        /// </summary>
        public string GetCharacterName(string heroID)
        {
            return GetHeroDefinition(heroID)?.Name;
        }
        void EnsureChampionsDatabaseLoaded()
        {
            ChampionsDatabaseLoader.EnsureLoaded();
        }
        internal Dictionary<string, MOBAChampionsStatTableData[]> MOBAStatTables
        {
            get { return _mobaStatTables; }
        }
        public List<BuffData> Buffs
        {
            get { return _buffs; }
        }
        public Dictionary<string, BuffData[]> BuffsByCategory
        {
            get { return _buffsByCategory; }
        }
        public event EventHandler CombatEquationsChanged
        {
            add { combatEquationsChanged += value; EnsureChampionsDatabaseLoaded(); }
            remove { combatEquationsChanged -= value; EnsureChampionsDatabaseLoaded(); }
        }
        public IEnumerable<string> CombatEquationIDs
        {
            get
            {
                EnsureChampionsDatabaseLoaded();

                foreach (string key in CombatEquations.Keys)
                {
                    yield return key;
                }
            }
        }
        /// <summary>
        /// The combat equation of this id with its multipliers; null when no equation has that id.
        /// </summary>
        internal EquationAndMultipliers? GetEquationAndMultipliers(string equationId)
        {
            EnsureChampionsDatabaseLoaded();

            EquationAndMultipliers equation;
            if (equationId != null && CombatEquations != null && CombatEquations.TryGetValue(equationId, out equation))
                return equation;
            return null;
        }
        public Dictionary<string, SkillData> Skills
        {
            get { return _skills; }
        }
        public Dictionary<string, QuestionMarkData> QuestionMarks
        {
            get { return _questionMarks; }
        }
        public Dictionary<string, Dictionary<int, SocialChestData>> SocialChestsData
        {
            get { return _socialChestsData; }
        }
        public Dictionary<string, int> SocialHeroSpawnData
        {
            get { return _socialHeroSpawnData; }
        }
        public List<SpawnRoomData> SpawnRoomData
        {
            get { return _spawnRoomData; }
        }
        public List<AdsGuild> SocialHubAdsGuild
        {
            get { return _socialHubAdsGuild; }
        }
        internal Dictionary<string, ImmunityPreset> ImmunityPresets
        {
            get { return _immunityPresets; }
        }
        internal List<BRCombatAdjustment> BRCombatAdjustments
        {
            get { return _BRCombatAdjustments; }
        }
        internal Dictionary<Stats.Type, StatCap> StatCaps
        {
            get { return _statCaps; }
        }
        [FileName("All", "*.level")]
        public List<string> DebugLevelList
        {
            get { return debugLevelList; }
            set { debugLevelList = value; }
        }
        [FileName("All", "*.tx")]
        public string BaseCharacterTemplate
        {
            get { return baseCharacterTemplate; }
            set { baseCharacterTemplate = value; }
        }
        public bool UseBakedCharacterSkillList
        {
            get { return useBakedCharacterSkillList; }
            set { useBakedCharacterSkillList = value; }
        }
        internal DatabaseLoader ChampionsDatabaseLoader
        {
            get { return championsDatabaseLoader; }
            private set { championsDatabaseLoader = value; }
        }
        internal DatabaseLoader MOBAChampionsDatabaseLoader
        {
            get { return mobaChampionsDatabaseLoader; }
            private set { mobaChampionsDatabaseLoader = value; }
        }
        public List<string> SplitChampionDatabases
        {
            set { splitChampionDatabases = value; }
        }
        #endregion
        #region base
        /// <summary>
        /// The running game database: set while the component lives.
        /// </summary>
        public static GameDatabase Instance { get; private set; }

        /// <summary>
        /// The game's data file (the engine's tab format) that the tables are read from. Its first table is
        /// the skills table; the arena champions, the combat formulas and the arena combat
        /// equations are the groups "MOBA.", "Combat." and "MOBAEquations." of its tables.
        /// </summary>
        public string ServerDatabasePath { get; set; }

        /// <summary>
        /// The stat table of equipment (set by the definition's template): stats read from it are
        /// an item's, not a character's.
        /// </summary>
        public string Equipments { get; set; }

        protected override void OnCreate()
        {
            Instance = this;
            OnCreateThreaded();
            foreach (string levelName in debugLevelList)
            {
                #if UNITY_EDITOR
                GameDebug.LevelList.Add(System.IO.Path.GetFileNameWithoutExtension(levelName));
                #endif
            }
        }
        void OnCreateThreaded()
        {
            World.AddHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);

            _heroes = new Dictionary<string, Dictionary<string, HeroData>>();
            _strengthsData = new Dictionary<string, Dictionary<string, StrengthData>>();

            _statTables = new Dictionary<string, Dictionary<string, ChampionsStatTableData[]>>();
            _mobaStatTables = new Dictionary<string, MOBAChampionsStatTableData[]>();
            _buffs = new List<BuffData>();

            _buffsByCategory = new Dictionary<string, BuffData[]>();
            CombatEquations = new Dictionary<string, EquationAndMultipliers>();
            PVECombatEquations = new Dictionary<string, EquationAndMultipliers>();
            MOBACombatEquations = new Dictionary<string, EquationAndMultipliers>();
            _skills = new Dictionary<string, SkillData>();
            skillUps = new Dictionary<string, List<SkillUpData>>();
            _questionMarks = new Dictionary<string, QuestionMarkData>();
            _socialChestsData = new Dictionary<string, Dictionary<int, SocialChestData>>();
            _socialHubAdsGuild = new List<AdsGuild>();
            _socialHeroSpawnData = new Dictionary<string, int>();
            _spawnRoomData = new List<SpawnRoomData>();
            _immunityPresets = new Dictionary<string, ImmunityPreset>();
            _BRCombatAdjustments = new List<BRCombatAdjustment>();
            _statCaps = new Dictionary<Stats.Type, StatCap>();
            
            GameplayComponent gameplay = World.Root.GetComponent<GameplayComponent>(true);
            PlayerProfileComponent profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);

            // Each loader's handler is subscribed before its load starts: a load that ends before the
            // world exists raises it at once.
            championsDatabaseLoader = new DatabaseLoader();
            championsDatabaseLoader.TablesChanged += OnChampionDatabaseChanged;
            championsDatabaseLoader.Load(ServerDatabasePath, World);

            mobaChampionsDatabaseLoader = new DatabaseLoader();
            mobaChampionsDatabaseLoader.TablesChanged += OnMOBAChampionsDatabaseChanged;
            mobaChampionsDatabaseLoader.Load(ServerDatabasePath + "#MOBA", World);

            ChampionsDatabaseLoader = championsDatabaseLoader;
            MOBAChampionsDatabaseLoader = mobaChampionsDatabaseLoader;

            //GET COMBAT EQUATIONS
            combatDatabaseLoader = new DatabaseLoader();
            combatDatabaseLoader.TablesChanged += OnCombatDataDatabaseChanged;
            combatDatabaseLoader.Load(ServerDatabasePath + "#Combat", World);

            //GET MOBA COMBAT EQUATIONS 
            combatEquationsMOBADatabaseLoader = new DatabaseLoader();
            combatEquationsMOBADatabaseLoader.TablesChanged += OnCombatEquationsMOBADatabaseChanged;
            combatEquationsMOBADatabaseLoader.Load(ServerDatabasePath + "#MOBAEquations", World);

            //GET SKILL DATA
            skillsDatabaseLoader = new DatabaseLoader();
            skillsDatabaseLoader.TablesChanged += OnSkillsDatabaseChanged;
            skillsDatabaseLoader.Load(ServerDatabasePath, World);

            //GET LOADING HINT DATA
            loadingHintsDatabaseLoader = new DatabaseLoader();
            loadingHintsDatabaseLoader.TablesChanged += OnLoadingHintDatabaseChanged;
            loadingHintsDatabaseLoader.Load(ServerDatabasePath, World);

            //GET Question marks
            questionMarksDatabaseLoader = new DatabaseLoader();
            questionMarksDatabaseLoader.TablesChanged += OnQuestionMarkDatabaseChanged;
            questionMarksDatabaseLoader.Load(ServerDatabasePath, World);

            //GET Social HUB
            socialHUBDatabaseLoader = new DatabaseLoader();
            socialHUBDatabaseLoader.TablesChanged += OnSocialHUBDatabaseChanged;
            socialHUBDatabaseLoader.Load(ServerDatabasePath, World);
            SplitChampionDatabaseLoader = new List<DatabaseLoader>();
            if (splitChampionDatabases != null)
            {
                string debugSplitDatabase = "";
                #if UNITY_EDITOR
                foreach (string item in DebugServerSideSettings.SplittingDatabaseToLoad)
                {
                    debugSplitDatabase += "," + item;
                }
                #endif
                foreach (string databaseCode in splitChampionDatabases)
                {
                    #if UNITY_EDITOR
                    if(!debugSplitDatabase.Contains(databaseCode))
                        continue;
                    #endif
                    DatabaseLoader loader = new DatabaseLoader();
                    loader.TablesChanged += OnChampionDatabaseChanged;
                    loader.Load(ServerDatabasePath, World);
                    SplitChampionDatabaseLoader.Add(loader);
                }
            }
        }
        public override void OnStart()
        {
            base.OnStart();
            CreateBaseCharacter();
        }
        async void ProfileLoaded(object sender, ProfileComponent.ProfileEventArgs e)
        {
            GameClanComponent Logclan = await GameClanComponent.instance;
            RegisterClanBonus(Logclan);
        }
        /// <summary>
        /// The player's clan bonus follows that clan component (the one a level made last) from now on.
        /// </summary>
        public void RegisterClanBonus(GameClanComponent clan)
        {
            UnregisterClanBonus();
            clanCmp = clan;
            clanCmp.ClanBonusUpdated += ClanCmp_ClanBonusUpdated;
            // The clan builds its bonus on its first read, which also makes the bonus follow the
            // clan's reloads (a clan joined later).
            _ = clanCmp.ClanBonus;
        }
        public void UnregisterClanBonus()
        {
            if (clanCmp != null)
            {
                clanCmp.ClanBonusUpdated -= ClanCmp_ClanBonusUpdated;
                clanCmp = null;
            }
        }

        void ClanCmp_ClanBonusUpdated(object sender, EventArgs e)
        {
            clanBonus = (clanCmp.Clan != null) ? clanCmp.ClanBonus : null;
        }

        /// <summary>
        /// The player's clan bonus, as its clan last told it; null without a clan.
        /// </summary>
        public ClanBonus ClanBonus
        {
            get { return clanBonus; }
        }


        /// <summary>
        /// The running player's heroes get their stats and skill-ups from the tables again (after their profile changed).
        /// </summary>
        public void Refresh()
        {
            if (PlayerProfileComponent.Instance == null)
                return;
            foreach (HeroDef hero in PlayerProfileComponent.Instance.Heroes)
            {
                SetHeroStats(hero, true);
                SetSkillUps(hero);
            }
        }

        public void SetHeroStats(HeroDef heroDef, bool isMyHero, ClanBonus clanBonusOverride = null)
        {
            if (heroDef == null)
            {
                return;
            }

            Dictionary<string, HeroData> heroDefDictionary;

            if (_heroes.TryGetValue(heroDef.Element, out heroDefDictionary))
            {
                HeroData heroRawData;

                if (heroDefDictionary.TryGetValue(heroDef.HeroID, out heroRawData))
                {
                    Stats baseStats = new Stats();
                    Stats preCombatStats = new Stats();

                    GetPVEStats(heroDef.HeroID, heroDef.Star, heroDef.Level, heroDef.Gear, heroDef.EquippedOutfit,
                        heroDef.Outfit != null ? heroDef.Outfit.GetLevel((Element)Enum.Parse(typeof(Element), heroDef.Element)) : 0, ref baseStats, ref preCombatStats, isMyHero, clanBonusOverride);

                    heroDef.SetPVEStats(baseStats, preCombatStats);
                }
            }
        }
        public void SetSkillUps(HeroDef heroDef)
        {
            Stats.MainStats preCombatStats = heroDef.PreCombatStats;

            List<SkillUpData> championSkillUps;
            float[] outputResults = new float[2];

            if (skillUps.TryGetValue(heroDef.HeroID, out championSkillUps))
            {
                foreach (SkillUpData skillUp in championSkillUps)
                {
                    int currentSkillUp = heroDef.FindSkillByID(skillUp.SkillId);

                        string skillLevelProp = String.Format("SkillLevel{0}", currentSkillUp);

                        if (skillUp.HasProperty(skillLevelProp))
                        {
                            skillUp.SetSkillValues(currentSkillUp, out outputResults);

                            preCombatStats[Stats.Type.HyperdriveFillRate] = outputResults[0];
                            preCombatStats[Stats.Type.SkillCooldownSpeed] = outputResults[1];
                        }
                }
            }
        }
        protected override void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
            UnregisterClanBonus();

            championsDatabaseLoader.Dispose();
            splitChampionDatabases = null;
            _heroes = null;
            _strengthsData = null;
            _statTables = null;
            _statTables = null;
            _mobaStatTables = null;
            _buffs = null;
            _buffsByCategory = null;
            CombatEquations = null;
            PVECombatEquations = null;
            MOBACombatEquations = null;
            combatEquationsChanged = null;
            _skills = null;
            skillUps = null;
            _questionMarks = null;
            _socialChestsData = null;
            socialHUBDatabaseLoader = null;
            _socialHubAdsGuild = null;
            _socialHeroSpawnData = null;
            _spawnRoomData = null;
            _immunityPresets = null;
            _BRCombatAdjustments = null;
            _statCaps = null;

            if (baseCharacter != null)
            {
                baseCharacter.Destroy();
            }
        }
        #endregion
        #region private
        void AddStrength(Ixtarex.Engine.Database.Table table, HeroData data, int heroIndex, int numberOfStrength, int[][] indexesStrength)
        {
            StrengthData strengthData;

            for (int i = 0; i < numberOfStrength; i++)
            {
                var tagCell = table[STRENGTH_KEY, STRENGTH_TAG_KEY, i];
                var qualityCell = table[STRENGTH_KEY, STRENGTH_QUALITY_KEY, i];

                if (qualityCell.ToValue<float>() < 1f)
                {
                    continue;
                }

                strengthData = new StrengthData();

                foreach (int j in indexesStrength[i])
                {
                    var strength = table[heroIndex, j];

                    try
                    {
                        strengthData.Stats[table.FindFieldByIndex(j)] = Convert.ToSingle(strength.ToValue<float>());
                    }
                    catch (Exception ex)
                    {
                        strengthData.Stats[table.FindFieldByIndex(j)] = 0f;
                    }
                }

                if (!data.StrengthData.TryAdd(tagCell.ToValue<string>(), strengthData))
                {
                    Log.Error(String.Format("{0}, {1} was not added to the {2} strength data dictionary!", tagCell.ToValue<string>(), strengthData.ToString(), data.Name));
                }
            }
        }
        /// <summary>
        /// The strengths and recommended gear columns of the champions table. Strength i is row i of
        /// the table's "Strength" sub-table (its tag, its quality, and in "stats" the names of the
        /// champion columns it is made of, comma-separated); the recommended gear are the columns
        /// whose name starts with "RecGear".
        /// </summary>
        void ExtractStrengthColumnData(Table table, out int numberOfStrength, out int[][] indexesStrength, out int numberOfRecGear, out List<int> indexesRecGear)
        {
            List<int[]> strengths = new List<int[]>();
            for (int i = 0; table[STRENGTH_KEY, STRENGTH_TAG_KEY, i] != null; i++)
            {
                string columns = table[STRENGTH_KEY, "stats", i].ToValue<string>() ?? "";
                strengths.Add(columns.Split(',').Select(column => Array.IndexOf(table.Fields, column.Trim())).Where(column => column >= 0).ToArray());
            }
            numberOfStrength = strengths.Count;
            indexesStrength = strengths.ToArray();

            indexesRecGear = Enumerable.Range(0, table.ColumnCount).Where(column => table.Fields[column].StartsWith(RECOMMENDED_GEAR_KEY, StringComparison.Ordinal)).ToList();
            numberOfRecGear = indexesRecGear.Count;
        }
        /// <summary>
        /// The tags table (a tag in its first column, the other columns naming the strength settings
        /// they set, e.g. UseAdjective, MinShownQualityType) applied to each hero's strength of that
        /// tag; the heroes' strengths are then filed by hero name and tag.
        /// </summary>
        void OnTagsDatabaseChanged(Table table)
        {
            _strengthsData.Clear();

            foreach (HeroData hero in _heroes.Values.SelectMany(faction => faction.Values))
            {
                if (table != null)
                {
                    for (int row = 0; row < table.RowCount; ++row)
                    {
                        StrengthData strength;
                        string tag = table[row, 0].ToValue<string>();
                        if (tag != null && hero.StrengthData.TryGetValue(tag, out strength))
                            DataRowReader.SetProperties(strength, table, row, 1);
                    }
                }
                _strengthsData[hero.Name] = hero.StrengthData;
            }
        }
        /// <summary>
        /// Puts the id in the skill's loc ids where they hold the placeholder "ID": the skill-up id
        /// the skill's texts are read under, else the skill's own id.
        /// </summary>
        void ReplaceID(SkillData skill, string id = null)
        {
            string replacement = id ?? skill.SkillID;
            if (replacement == null)
                return;

            if (skill.LocId != null)
                skill.LocId = skill.LocId.Replace("ID", replacement);
            if (skill.DescriptionLocId != null)
                skill.DescriptionLocId = skill.DescriptionLocId.Replace("ID", replacement);
        }
        void AddRecGear(Ixtarex.Engine.Database.Table table, HeroData data, int heroIndex, int numberOfRecGear, List<int> indexesRecGear)
        {
            data.RecGear.Clear();

            foreach (int i in indexesRecGear)
            {
                var recGear = table[heroIndex, i];

                data.RecGear.Add(recGear.ToValue<string>());
            }
        }
        void OnChampionDatabaseChanged(Ixtarex.Engine.Database database)
        {
            OnDatabaseChanged?.Invoke(database);
            if (database == null)
            {
                _heroes.Clear();
                _strengthsData.Clear();

                return;
            }

            Ixtarex.Engine.Database.Table table = database.FindTable("Champions");
            if (table == null)
            {
                return;
            }
            
            if (baseCharacterTemplate == null && !useBakedCharacterSkillList)
            {
                Log.Error("Base character not yet set and champion has no skill list and is not set to use the baked list");
                return;
            }

            int numberOfStrength;
            int[][] indexesStrength;
            int numberOfRecGear;
            List<int> indexesRecGear;

            ExtractStrengthColumnData(table, out numberOfStrength, out indexesStrength, out numberOfRecGear, out indexesRecGear);

            foreach (var item in table.Columns[1])
            {
                string name = item.ToValue<string>();

                int heroIndex = table.FindIndex("Name", name);
                HeroData? heroData = HeroData.Parse(table, heroIndex, baseCharacterTemplate, useBakedCharacterSkillList);

                if (heroData == null)
                {
                    Log.Error(String.Format("DATABASE ERROR IN HEROES: Could not find hero from name '{0}'", name));
                    continue;
                }

                HeroData data = heroData;
                Dictionary<string, HeroData> factionData;

                if (_heroes.TryGetValue(data.Faction, out factionData))
                {
                    factionData[data.Name] = data;
                }
                else
                {
                    Dictionary<string, HeroData> newFactionData = new Dictionary<string, HeroData>();
                    newFactionData[data.Name] = data;

                    _heroes[data.Faction] = newFactionData;
                }

                // Also parse strength
                AddStrength(table, data, heroIndex, numberOfStrength, indexesStrength);

                // Parse RecGear also
                AddRecGear(table, data, heroIndex, numberOfRecGear, indexesRecGear);
            }

            Ixtarex.Engine.Database.Table equationTable = database.FindTable("Characters_Formulas");

            var equations = ChampionCombatEquationCalculator.ComputeCombatEquations("Copy of Character_Legacy_Math", new Dictionary<string, SkillData>(), null);
            foreach (var championEquationData in equations)
            {
                string id = championEquationData.Key;

                CombatEquations[id] = new EquationAndMultipliers
                {
                    Equation = Equation.Find(id),
                    EnemyMultiplier = championEquationData.Value.EnemyMultiplier,
                    PlayerAllyMultiplier = championEquationData.Value.PlayerAllyMultiplier,
                };
            }

            DatabaseLoader combatDatabase = combatDatabaseLoader;

            if (combatDatabase != null)
            {
                // The combat formulas are read by their own loader, which may end after this one.
                combatDatabase.EnsureLoaded();
                Ixtarex.Engine.Database.Table combatTable = combatDatabase.Database.FindTable("Combat");

                for (int i = 0, count = combatTable.ColumnCount; i < count; ++i)
                {
                    if (combatTable.Fields[i].Contains("Formula ") == false)
                        continue;

                    string formulaName = combatTable.Fields[i];

                    var formulaDisabledStatus = combatTable[0, i].ToValue<string>();

                    if (formulaDisabledStatus.Contains("DISABLED"))
                        continue;

                    string equationPath = combatTable[1, i].ToValue<string>();
                    var enemyMultiplier = combatTable[2, i].ToValue<float>();
                    var playerAllyMultiplier = combatTable[3, i].ToValue<float>();
                    var isPVEEquation = (i > 3 && combatTable[4, i].ToValue<string>().Contains("PVE"));
                    var isMOBAEquation = combatTable[4, i].ToValue<string>().Contains("MOBA");                   

                    string tag = formulaName.Substring(8).Trim();

                    CombatEquations[tag] = new EquationAndMultipliers
                    {
                        Equation = Equation.Find(equationPath),
                        EnemyMultiplier = enemyMultiplier,
                        PlayerAllyMultiplier = playerAllyMultiplier,
                    };

                    if (isPVEEquation)
                    {
                        PVECombatEquations[tag] = new EquationAndMultipliers
                        {
                            Equation = Equation.Find(equationPath),
                            EnemyMultiplier = enemyMultiplier,
                            PlayerAllyMultiplier = playerAllyMultiplier,
                        };
                    }

                    if (isMOBAEquation == true)
                    {
                        MOBACombatEquations[tag] = new EquationAndMultipliers
                        {
                            Equation = Equation.Find(equationPath),
                            EnemyMultiplier = enemyMultiplier,
                            PlayerAllyMultiplier = playerAllyMultiplier,
                        };
                    }
                }
            }

            if (_skills != null)
            {
                EnsureChampionsDatabaseLoaded();
                OnEquationsChanged();
            }

            Ixtarex.Engine.Database.Table buffTableData = database.FindTable("Buffs");
            _buffs.Clear();
            for (var i = 0; i < buffTableData.RowCount; i++)
            {
                BuffData buffData;

                buffData = BuffData.Parse(buffTableData[i, 0].ToValue<string>(), buffTableData, i, 0, _buffs);
                _buffs.Add(buffData);
            }


            OnTagsDatabaseChanged(database.FindTable("Tags"));

            Ixtarex.Engine.Database.Table statTable = database.FindTable("Stats");
 
            Ixtarex.Engine.Database.Table statCapTable = database.FindTable("Stat_Caps");
            _statCaps.Clear();
            for (var i = 0; i < statCapTable.RowCount; ++i)
            {
                var statCap = new StatCap(statCapTable, i);
                _statCaps[statCap.Stat] = statCap;
            }

            if (_skills != null && _skills.Count > 0)
            {
                EnsureChampionsDatabaseLoaded();
                OnSkillsDatabaseChanged(database);
            }

            Ixtarex.Engine.Database.Table immunityTable = database.FindTable("Immunities");
            _immunityPresets.Clear();
            for (var i = 0; i < immunityTable.RowCount; ++i)
            {
                var preset = new ImmunityPreset(immunityTable, i);
                _immunityPresets[preset.Id] = preset;
            }

            try
            {
                Ixtarex.Engine.Database.Table brCombatAdjustmentTable = database.FindTable("Combat_Adjustments");
                if (brCombatAdjustmentTable != null)
                {
                    for (var i = 0; i < brCombatAdjustmentTable.RowCount; ++i)
                    {
                        var combatAdjustment = new BRCombatAdjustment(brCombatAdjustmentTable, i);
                        _BRCombatAdjustments.Add(combatAdjustment);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.Error("Unexpected issue while trying to set the BRCombatAdjustment '" + ex.Message + "'");
            }
        }
        void OnMOBAChampionsDatabaseChanged(Ixtarex.Engine.Database database)
        {
            if (database == null)
            {
                return;
            }

            Ixtarex.Engine.Database.Table table = database.FindTable("Champions");

            if (table == null)
            {
                return;
            }

            int columnCount = table.ColumnCount;

            for (int i = 1; i < columnCount; i++)
            {
                string name = table.Fields[i];

                MOBAChampionsStatTableData[] data = new MOBAChampionsStatTableData[2];//0->startingStats,1->Increment per level, start stats are also stored in the object

                MOBAChampionsStatTableData.Parse(table, i, out data[0], out data[1]);
                _mobaStatTables[name] = data;
            }
        }
        void OnCombatDataDatabaseChanged(Database database)
        {
            if (database == null)
            {
                return;
            }

            for (int i = 0, count = database.RowCount; i < count; ++i)
            {
                if (database[i, 0].ToValue<string>().Contains("Formula "))
                {
                    Log.Error("Please check if this is correct, and use the new ChampionCombatEquationCalculator function\n" 
                        + database[i, 0].ToValue<string>());
                    continue;
                }
                else if (database[i, 0].ToValue<string>().Contains("Buff "))
                {
                    BuffData buffData = BuffData.Parse(database[i, 0].ToValue<string>(), database, i, 1, _buffs);
                    _buffs.Add(buffData);
                }
            }

            //We parse all buffs and store them by their subcategory, to be easily seen in the buff studio
            var buffsDict = _buffs
                .Where(b => !string.IsNullOrEmpty(b.SubCategory))
                .GroupBy(b => b.SubCategory)
                .ToDictionary(b => b.Key, b => b.ToArray());

            _buffsByCategory = new Dictionary<string, BuffData[]>();

            foreach (KeyValuePair<string, BuffData[]> buffCategory in buffsDict)
            {
                if (buffCategory.Key.Length == 0)
                    continue;

                _buffsByCategory.Add(buffCategory.Key, buffCategory.Value);
            }

            EnsureChampionsDatabaseLoaded();
            OnEquationsChanged();
        }
        void OnCombatEquationsMOBADatabaseChanged(Database database)
        {
            if (database == null)
                return;

            for (int i = 1, count = database.RowCount; i < count; ++i)
            {
                var equationName = database[i, 0].ToValue<string>();
                Equation equation = equationName.Contains("PVP") ? Equation.FindInResource(equationName, "Configs/GameEquations/PVP") : Equation.Find(equationName);
                if (equation == null)
                {
                    Log.Error(string.Format("Cannot find equation {0}!", database[i, 0].ToValue<string>()));
                    continue;
                }

                MOBACombatEquations[equation.Id] = new EquationAndMultipliers
                {
                    Equation = equation,
                    EnemyMultiplier = database[i, 2].ToValue<float>(0),
                    PlayerAllyMultiplier = database[i, 3].ToValue<float>(0),
                };
            }
        }
        void OnEquationsChanged()
        {
            foreach (SkillData skill in _skills.Values)
            {
                IEnumerable<string> upvars = skill.Descriptions.Values;

                foreach (string value in upvars)
                {
                    if (value != null)
                    {
                        foreach (KeyValuePair<string, EquationAndMultipliers> keyValuePair in CombatEquations)
                        {
                            if (value.Contains(keyValuePair.Value.Equation.Id))
                            {
                                skill.Equations.Add(keyValuePair.Key, keyValuePair.Value.Equation);
                                skill.EquationMultipliers.Add(keyValuePair.Key, keyValuePair.Value);
                            }
                        }
                    }
                }
            }

            if (combatEquationsChanged != null)
                combatEquationsChanged(this, EventArgs.Empty);
        }
        void OnSkillsDatabaseChanged(Database database)
        {
            _skills.Clear();
            skillUps.Clear();

            for (int i = 1; i < database.RowCount; ++i)
            {
                string championType = database[i, 0].ToValue<string>();
                bool useForCharacterBaking = database[i, 1].ToValue<bool>();

                if (useBakedCharacterSkillList && useForCharacterBaking == false)
                    continue;

                Task<Ixtarex.Templates.TObject> task = ProfileComponent.DecodeDeserializedField<Ixtarex.Templates.TObject>("Skills", database, i, 2);


                if (task == null || !task.IsCompleted)
                {
                    return;
                }

                SkillData skill = ProfileComponent.DecodeDeserializedField<SkillData>("Skills", database, i, 2).Result;
                Dictionary<string, SkillData> championSkills;
                List<SkillUpData> championSkillUps;

                if (!skillUps.TryGetValue(championType, out championSkillUps))
                {
                    Log.Warning("No skill up values for champion " + championType + " was found.");
                    championSkillUps = new List<SkillUpData>();
                    skillUps.Add(championType, championSkillUps);
                }

                char onUnlock;
                object parsedOnUnlock;

                if (char.TryParse(database[i, 17].ToValue<string>(), out onUnlock))
                    parsedOnUnlock = onUnlock;
                else
                    parsedOnUnlock = database[i, 17].ToValue<bool>();

                int hudId = database[i, 14].ToValue<int>();
                skill.HudPosition = (SkillComponent.SkillHudPositionId)hudId;
                bool isBreakOn = database[i, 18].ToValue<bool>();

                championSkills = new Dictionary<string, SkillData>();
                                
                if(skill.OnIdForSkillUp1 != "-" && skill.OnIdForSkillUp2 != "-")
                {
                    ReplaceID(skill, skill.OnIdForSkillUp1);
                    ReplaceID(skill, skill.OnIdForSkillUp2);
                }
                else
                {
                    ReplaceID(skill);
                }
              

                skillUps[championType].Add(new SkillUpData(database, i));

                try
                {
                    switch (skill.Category)
                    {
                        case "Common":

                            championSkills.Add("Basic", skill);
                            break;

                        case "Ultimate":

                            championSkills.Add("Super", skill);
                            break;

                        case "Reaction":

                            championSkills.Add("Passive", skill);
                            break;

                        default:

                            foreach (char item in "123456789")
                            {
                                string name = item.ToString();
                                string index = "Skill" + name;

                                if (index.Equals(skill.Category))
                                {
                                    championSkills.Add(name, skill);

                                    break;
                                }
                            }

                            break;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(String.Format("Failed to set skill of type '{0}' to ability '{1}' belonging to character '{2}' ", database[i, 7].ToValue<string>(),
                        database[i, 1].ToValue<string>(), database[i, 0].ToValue<string>()));

                    Log.Error(ex.ToString());
                }

                foreach (KeyValuePair<string, SkillData> championSkill in championSkills)
                {
                    _skills[championType + "_" + championSkill.Key] = championSkill.Value;
                }
            }
        }
        void OnLoadingHintDatabaseChanged(Database database)
        {
            Table table = database.FindTable("GameLoadingHints");

            for (int i = 0; i < table.RowCount; ++i)
            {
                LoadingHints.AddHintStrings(table, i);
            }
        }
        void OnQuestionMarkDatabaseChanged(Database database)
        {
            _questionMarks.Clear();

            Table table = database.FindTable("QuestionMarks");

            int rowCount = table.RowCount;

            for (int i = 1; i < rowCount; ++i)
            {
                string name = table[i, 0].ToValue<string>();

                QuestionMarkData data = QuestionMarkData.Parse(table, i);
                _questionMarks[name] = data;
            }
        }
        void OnSocialHUBDatabaseChanged(Database database)
        {
            Table table = database.FindTable("SocialHub");

            if (table == null)//There is both a "SocialHUB" and a "SocialHub" table in the database, which isn't ok
                return;

            _socialChestsData.Clear();
            _socialHeroSpawnData.Clear();
            _socialHubAdsGuild.Clear();
            _spawnRoomData.Clear();

            int rowCount = table.RowCount;

            SocialChestData[] chests = new SocialChestData[8];

            for (int i = 6; i < rowCount; ++i)
            {
                string name = table[i, 0].ToValue<string>();

                Dictionary<int, SocialChestData> tempData = new Dictionary<int, SocialChestData>();

                if (name.Contains("Chest"))
                {
                    for (int j = 0; j < 8; j++)
                    {
                        SocialChestData data = SocialChestData.Parse(table, i, j);

                        tempData[data.Level] = data;
                    }

                    _socialChestsData[name] = tempData;
                }
                else if (name.Contains("ScrollDrop"))
                {
                    for (int j = 0; j < 8; j++)
                    {
                        chests[j] = SocialChestData.Parse(table, i, j);
                    }
                }
                else if (name.Contains("SpawnCoefficient"))
                {
                    for (int j = 0; j < 6; j++)
                    {
                        _socialHeroSpawnData[table[j, i * 2].ToValue<string>().Split('_')[0]] = table[j, i * 2 + 1].ToValue<int>();
                    }
                }
                else if (name.Contains("RoomEntry"))
                {
                    for (int j = 6; j < rowCount; j++)
                    {
                        SpawnRoomData roomData = Game.SpawnRoomData.Parse(table, i, j);

                        _spawnRoomData.Add(roomData);
                    }
                }
            }

            _socialChestsData["ScrollDrop"] = new Dictionary<int, SocialChestData>();

            for (int j = 0; j < 8; j++)
            {
                _socialChestsData["ScrollDrop"][j] = chests[j];
            }

            Table adsGuildTable = database.FindTable("AdsGuild");
            int rowAdsCount = adsGuildTable.RowCount;

            for (int i = 0; i < rowAdsCount; ++i)
            {
                for (int j = 1; j < 9; j++)
                {
                    if (String.IsNullOrEmpty(adsGuildTable[i, j].ToValue<string>()))
                    {
                        break;
                    }
                    AdsGuild adsGuild = AdsGuild.Parse(adsGuildTable, i, j);
                    _socialHubAdsGuild.Add(adsGuild);
                }
            }
        }
        private void RemoveUselessConstants(string descriptionString, Dictionary<string, object> completeTemplateConstants, Dictionary<string, object> reducedTemplateConstants)
        {
            if (Template.GetUsedConstants(descriptionString, true, null) != null)
            {
                List<string> usedConstants = Template.GetUsedConstants(descriptionString, true, null);
                Dictionary<string, object> completeTemplateConstantsCopy = completeTemplateConstants;
                completeTemplateConstantsCopy = completeTemplateConstantsCopy
                    .Where(usedConstant => usedConstants.Contains('@' + usedConstant.Key + '@') == true)
                    .ToDictionary(usedConstant => usedConstant.Key, usedConstant => usedConstant.Value);
                foreach (KeyValuePair<string, object> constant in completeTemplateConstantsCopy.Concat(reducedTemplateConstants).ToList())
                {
                    if (usedConstants.Contains('@' + constant.Key + '@') == false)
                    {
                        reducedTemplateConstants.Remove(constant.Key);
                    }
                }
            }
        }
        void CreateBaseCharacter()
        {
            string file = GameApplication.FindDataFile(baseCharacterTemplate);
            if (file == null)
                return;

            using (var stream = System.IO.File.OpenRead(file))
                baseCharacter = World.Instantiate(World.ReadTemplate(stream, file), World.Root);

            baseCharacter.RemoveComponent(baseCharacter.GetComponent<GivesCombatStatsComponent>());
        }
        #endregion
        #region public
        public void GetPVEStats(string heroID, int star, int level, IEnumerable<GearInstance> gear, string skinID, int skinLevel, ref Stats baseStats, ref Stats preCombatStats, bool isMyHero, ClanBonus clanBonusOverride = null)
        {
            HeroData data = default(HeroData);
            Stats stats = new Stats();

            bool isHeroFound = false;

            foreach (KeyValuePair<string, Dictionary<string, HeroData>> entry in _heroes)
            {
                Dictionary<string, HeroData> factionData = entry.Value;

                if (factionData.TryGetValue(heroID, out data))
                {
                    if (isHeroFound)
                    {
                        Log.Warning(string.Format("Duplfatate hero with ID '{0}' !", heroID));
                    }

                    isHeroFound = true;

                    break;
                }
            }

            if (!isHeroFound)
            {
                baseStats = Stats.Default;
                return;
            }

            float evaluation = data.EvaluateStats(star, level, stats, "", false, false, gear, skinID, skinLevel,clanBonusOverride ?? clanBonus);

            baseStats.Add(stats);

            preCombatStats = stats;

            // On remet le personnage dans son état précedent.
            data.EvaluateStats(level - 1, level - 1, stats, "", false, false, gear, skinID, skinLevel, clanBonusOverride ?? clanBonus);
            //set extra multipliers for launcher
            switch (PlatformInfo.CurrentPlatform)
            {
#if PLATFORM_PS4
                case PlatformType.PS4:
                    stats[Stats.Type.DefenseMultiplier] += Parameters.PS4_StatsMultipliers.DefenseBonus;
                    stats[Stats.Type.HealthMultiplier] += Parameters.PS4_StatsMultipliers.HealthBonus;
                    break;
#endif

                case PlatformInfo.PlatformType.Android:
                case PlatformInfo.PlatformType.iOS:
                default:
                    break;
            }

            baseStats = stats.Delta(preCombatStats);
        }
        public void GetMOBAStats(string heroID, int heroUniqueID, int star, int level, string skinID, int skinLevel, ref Stats startBaseStats, ref Stats startBonusStats, ref Stats finalBaseStats, ref Stats finalBonusStats)
        {
            HeroData data = default(HeroData);
            Stats stats = new Stats();
            bool isHeroFound = false;

            foreach (KeyValuePair<string, Dictionary<string, HeroData>> entry in _heroes)
            {
                Dictionary<string, HeroData> factionData = entry.Value;

                if (factionData.TryGetValue(heroID, out data))
                {
                    if (isHeroFound)
                    {
                        Log.Warning(string.Format("Duplfatate hero with ID '{0}' !", heroID));
                    }

                    isHeroFound = true;

                    break;
                }
            }

            if (!isHeroFound)
            {
                finalBaseStats = Stats.Default;
                return;
            }

            MOBAChampionsStatTableData[] statTable;
            MOBAChampionsStatTableData finalStatData;
            MOBAChampionsStatTableData startStatData;

            _mobaStatTables.TryGetValue(data.Name, out statTable);

            data.GetBaseStats(level, star, stats, data.StatsTable, MOBAGameMode.CURRENT_BALANCE_INDEX, false, "Base",
                data.Stats, null, new GearInstance[0], heroID, skinID, skinLevel, null, null, out finalStatData);

            data.GetBaseStats(1, HeroDef.MaxStar, stats, data.StatsTable, MOBAGameMode.CURRENT_BALANCE_INDEX, false, "Base",
                statTable[0].BaseStats, null, new GearInstance[0], heroID, skinID, skinLevel, null, null, out startStatData);

            if (mobaPlayerStatsCalculator == null)
            {
                mobaPlayerStatsCalculator = new MOBAPlayerStatsCalculator(World);
            }

            if (finalStatData != null)
            {
                mobaPlayerStatsCalculator.RefreshPlayerStats(finalStatData);

                finalBonusStats = mobaPlayerStatsCalculator.GetCharacterTotalStats();
                finalBaseStats = finalStatData.BaseStats;
            }
            else
            {
                finalBonusStats = new Stats();
                finalBaseStats = Stats.Default;
            }

            if (startStatData != null)
            {
                mobaPlayerStatsCalculator.RefreshPlayerStats(startStatData);

                startBonusStats = mobaPlayerStatsCalculator.GetCharacterTotalStats();
                startBaseStats = startStatData.BaseStats;
            }
            else
            {
                startBonusStats = new Stats();
                startBaseStats = Stats.Default;
            }
        }
        private class SkillDescriptionEquationContext : IEquationContext
        {
            Stats stats;
            Dictionary<string, float> skillUpValues;
            public SkillDescriptionEquationContext(Stats stats, List<SkillUpData> skillUpData)
            {
                this.stats = stats;

                skillUpValues = new Dictionary<string, float>();

                if (skillUpData == null)
                {
                    skillUpData = new List<SkillUpData>();
                    skillUpData.Add(new SkillUpData(null, -1));
                }

                foreach (SkillUpData data in skillUpData)
                {
                    skillUpValues[data.SkillId] = data.SP.ToValue();

                    skillUpValues[data.SkillId + "_SP"] = data.SP.ToValue();

                    skillUpValues[data.SkillId + "_LV2"] = data.Level2.ToValue();
                    skillUpValues[data.SkillId + "_LV3"] = data.Level3.ToValue();
                    skillUpValues[data.SkillId + "_LV4"] = data.Level4.ToValue();
                    skillUpValues[data.SkillId + "_LV5"] = data.Level5.ToValue();

                    foreach (CustomProperty prop in data)
                    {
                        if (prop.Name.Contains("Value_Level2"))
                        {
                            foreach (string element in new[] { "_Value_Level1", "_Value_Level2", "_Value_Level3", "_Value_Level4", "_Value_Level5" })
                            {
                                string name = element.ToString();
                                skillUpValues[data.SkillId + name] = Convert.ToSingle(data[String.Format("{0}{1}", data.SkillId, name)]);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// A skill-up value of that name, else the stat of that name.
            /// </summary>
            public float GetVariableValue(string variableName)
            {
                float value;
                if (skillUpValues.TryGetValue(variableName, out value))
                    return value;

                Stats.Type type;
                if (Enum.TryParse(variableName, out type))
                    return stats[type];

                return 0f;
            }

            public bool HasVariableValue(string variableName)
            {
                Stats.Type type;
                return skillUpValues.ContainsKey(variableName) || Enum.TryParse(variableName, out type);
            }
        }
        #endregion
        /// <summary>
        /// The champions' combat equations of a sheet of the game's data file: one row an equation, its
        /// id in the first column, its enemy and its player-ally multipliers in the next two.
        /// </summary>
        internal static class ChampionCombatEquationCalculator
        {
            /// <summary>
            /// The equations of the sheet by id, with their multipliers (the equation itself is found by
            /// its id); each given skill that uses one of them gets it in its EquationMultipliers. The
            /// sheet is read from the given database, else from the game database's file; none when
            /// the sheet is missing.
            /// </summary>
            public static Dictionary<string, GameDatabase.EquationAndMultipliers> ComputeCombatEquations(string sheetName, Dictionary<string, SkillData> skills, Database database)
            {
                var equations = new Dictionary<string, GameDatabase.EquationAndMultipliers>();

                if (database == null && GameDatabase.Instance != null && GameDatabase.Instance.ServerDatabasePath != null)
                    database = Database.Load(GameDatabase.Instance.ServerDatabasePath);

                Database.Table sheet = database == null ? null : database.FindTable(sheetName);
                if (sheet == null)
                    return equations;

                for (int row = 0; row < sheet.RowCount; ++row)
                {
                    string id = sheet[row, 0].ToValue<string>();
                    if (string.IsNullOrEmpty(id))
                        continue;

                    equations[id] = new GameDatabase.EquationAndMultipliers
                    {
                        EnemyMultiplier = sheet[row, 1].ToValue<float>(),
                        PlayerAllyMultiplier = sheet[row, 2].ToValue<float>(),
                    };
                }

                foreach (SkillData skill in skills.Values)
                {
                    foreach (KeyValuePair<string, GameDatabase.EquationAndMultipliers> equation in equations)
                    {
                        if (skill.Equations != null && skill.Equations.ContainsKey(equation.Key))
                            skill.EquationMultipliers[equation.Key] = equation.Value;
                    }
                }

                return equations;
            }
        }
        /// <summary>
        /// The game's loading hints by id, read row by row from the game database's GameLoadingHints
        /// table.
        /// </summary>
        public static class LoadingHints
        {
            private static readonly Dictionary<string, LoadingHintData> hints = new Dictionary<string, LoadingHintData>();

            public static IReadOnlyDictionary<string, LoadingHintData> Hints
            {
                get { return hints; }
            }

            /// <summary>
            /// The hint of this row, each column setting the hint's property of its name (Id, Title,
            /// SubTitle1, ...); it replaces a hint of the same id.
            /// </summary>
            public static void AddHintStrings(Database.Table table, int row)
            {
                LoadingHintData hint = new LoadingHintData();
                DataRowReader.SetProperties(hint, table, row, 0);
                if (hint.Id != null)
                    hints[hint.Id] = hint;
            }
        }
    }
}
