using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Game.Output;
using Game.Data;
using System;
using System.Collections.Generic;
using Ixtarex.Logs;
using Ixtarex.Engine.Rendering;
using Ixtarex.Templates;
using System.Reflection;
using System.Linq;
using Stopwatch = System.Diagnostics.Stopwatch;


namespace Game
{
    /// <summary>
    /// Runs every TestToRun entry in turn through the TestFlow states and adds one TestResult per
    /// fight to Output.
    /// </summary>
    [Component("Game Specific/Tests/Balance Test", false)]
    class BalanceTestComponent : Component
    {
        private int revision;
        private string bamboobuild;
        private string filename;
        private string levelname;
        private List<string> testslist;
        private string outputdir;

#pragma warning disable 0169, SA1308
        public Database Data { get { return data; }}

        Database data;

        public static DataTable<string, TestToRunEntry> TestsSet;
        public DataTable<string, TestToRunEntry> TestsToRun { get { return TestsSet; }}
#pragma warning restore 0169, SA1308
        DataTables<int, TestDefinition> tests;
        public DataTables<int, TestDefinition> Tests { get { return tests; } }

        DataTable<string, BonusSetDefinition> bonusDB;
        public DataTable<string, BonusSetDefinition> BonusSets { get { return bonusDB; } }

        DataTable<int, ChampionChoiceDefinition> championsDB;
        public DataTable<int, ChampionChoiceDefinition> Champions { get { return championsDB; } }
        
        
        GameDatabase gameDB { get { return GameDatabase.Instance; } }

        TestResults Output;

        // Components
        SWFComponent uiCmp { get { return SWFHelpers.FindComponent(this, "UI", false); } }
        private DifficultyComponent difficulty;
        private PlayerPartySpawnerComponent spawner;
        private FightManagerComponent fight;
        private LevelsComponent levels;

        bool UseDummy = false;

        private void ClearCache()
        {            
            TestsSet = null;
        }

        private void ClearResults()
        {
        }

        private void ClearAll()
        {
            ClearCache();
        }

        private LevelsComponent Levels
        {
            get
            {
                var comp = FindComponentInAncestors<SWFComponent>(this);
                if (comp != null && comp.FSMView != null)
                    return comp.FSMView.FindComponent<LevelsComponent>();
                else
                    return null;
            }
        }


        bool HasLevels { get { return !UseDummy; } }

        string DummyLevelPath = "/Env_IRPT_ROOM_01/Env_IRPT_ROOM_01_1";
        private int DefaultLevelIndex = 2;
        private float DefaultTimeScale = 2F;
        private int DefaultTimeOut = 30;

#pragma warning disable 0169, SA1308
        private DifficultyComponent Difficulty
        {
            get
            {
                return difficulty;
            }
        }
#pragma warning restore 0169, SA1308

        private PlayerPartySpawnerComponent Spawner
        {
            get
            {
                var result = ((PlayerPartySpawnerComponent)World.Root.GetComponentRecursive(typeof(PlayerPartySpawnerComponent)));
                return result;
            }
        }

        private FightManagerComponent Fight
        {
            get
            {
                return gameDB.CurrentFightManager as FightManagerComponent;
            }
        }

        private string EmptyLevel { get { return PersistencyManager.InternalPath + "/Engine/Logic/Dummy/TestLevel"; } }

        private string DefaultLeveNoDummy { get { return "/XP_BOSS_CASTLE/EXP_BOSS_CASTLE_R0_R1/LVL_EXP_BOSS_CASTLE_R0_R1_D3"; } }

        private string DefaultLevel { get { return UseDummy ? DummyLevelPath : DefaultLeveNoDummy; } }

        /// <summary>
        /// Write-only switch for engine fast-forward; Idle turns it off and LoadingLevel turns it
        /// on.
        /// </summary>
        private bool Running { set { Runtime.EnableFastForward = value; } }
        private bool AutoStop { set { Runtime.AutoStopAt100Pcnt = value; } }

        private bool CleanupLogs { set { Runtime.CleanupOldLogs = value; } }

        private bool testRunning;

        private bool partyReady;

        private bool fightReady;

        private DateTime clock;

        private Stopwatch testtimeout = Stopwatch.StartNew();

        /// <summary>
        /// 2 * 60 * 1000 = 120000 ms.
        /// </summary>
        private readonly int PendingTimeoutValue = 2 * 60 * 1000;
        private Stopwatch pendingtimeout = Stopwatch.StartNew();

        private TestDefinition CurrentTest { get { return scenes.Current; } }

        private TestFlow testState;

        private string outputDirName = "balance";

        private string outputFileName = "__output";

        private int interTestDelay;
        private readonly int InterTestDelay = 2000;

        private bool waitingForEnd;

        private List<Tween> disruptiveChildren = new List<Tween>{ null, null, null };

        private BattleReportComponent _battleReporter = null;

        private TestResult CurrentTestResult;

        private List<TestDefinition>.Enumerator scenes;

        private TimeSpan[] durations;

        /// <summary>
        /// Assigning TestState runs GoToState at once, while writing testState only records the
        /// state. Because several branches assign TestState again, one assignment of LoadingLevel
        /// walks LoadSceneCallback and LoadSceneCallback_AfterDelay and ends in Run within the same
        /// call.
        /// </summary>
        private TestFlow TestState { set { GoToState(value); } }
        private void GoToState(TestFlow value)
        {
            DebugLog.Write(DebugType.TEST, Level.INFO, "BalanceTest: Going to state " + (TestFlow)value);

            // TimeoutFlag is masked off so a timed-out Final_Cleanup runs the same branch as a
            // normal one. The flag shows only in the log line, because testState stores the plain
            // state.
            switch (value & ~TestFlow.TimeoutFlag)
            {
                case TestFlow.Idle:
                    Running = false;
                    testState = TestFlow.Idle;
                    break;

                case TestFlow.LoadingLevel:
                    Running = true;

                    StartBattleReportComponent();

                    pendingtimeout.Reset();
                    // TestsSet is static, so the previous table is disposed before ClearAll sets
                    // it to null.
                    if (BalanceTestComponent.TestsSet != null)
                        BalanceTestComponent.TestsSet.Dispose();

                    ClearAll();

                    // Level 0 is made current for setup; Final_Cleanup compares against it to
                    // decide whether to continue.
                    Levels.Current = Levels.GetLevel(0);

                    Levels.EmptyLevel.Name = "Setup";
                    Levels.EmptyLevel.Load += new EventHandler(BalanceTestComponent_LoadingScene);
                    Levels.EmptyLevel.Loaded += new EventHandler(BalanceTestComponent_LoadedScene);
                    Levels.EmptyLevel.RootCreated += new EventHandler(BalanceTestComponent_RootCreated);
                    Levels.EmptyLevel.RootDestroyed += new EventHandler(BalanceTestComponent_RootDestroyed);

                    // Fixed-step scale for the whole run; OnUpdate adjusts the global scale
                    // separately.
                    World.FixedTimeScale = DefaultTimeScale;

                    TestState = TestFlow.LoadSceneCallback;
                    break;

                case TestFlow.LoadSceneCallback:
                    testState = TestFlow.LoadSceneCallback;
                    testtimeout.Restart();
                    CurrentTest.Ready();
                    SpawnParty();


                    // Outside co-op the leader is forced into the HEROES faction on both the
                    // template and the live CharacterComponent. Death counting only looks at
                    // HEROES.
                    if (gameDB.gamemode != (int)eActionType.ACTION_TYPE_CO_OP)
                    {
                        var leaderData = CurrentTest.PartyMembers[0];
                        leaderData.Template.Faction = "HEROES";
                        var leaderInstance = leaderData.Instance;
                        leaderInstance.GetComponent<CharacterComponent>().Faction = "HEROES";
#pragma warning disable 162
                        if (UseDummy)
                            NavigationComponent.Current.Follow = leaderInstance.GetComponent<CharacterComponent>();
#pragma warning restore 162
                    }

                    TestState = TestFlow.LoadSceneCallback_AfterDelay;
                    break;

                case TestFlow.LoadSceneCallback_AfterDelay:
                    testState = TestFlow.LoadSceneCallback_AfterDelay;
                                                            
                    TestState = TestFlow.Run;
                    break;

                case TestFlow.Run:

                    testtimeout.Restart();
                    testState = TestFlow.Run;
                    break;

                case TestFlow.Final_Cleanup:
                    testState = TestFlow.Final_Cleanup;
                    bool EndIteration = true;

                    // If the current level is not level 0 when cleanup starts, the run switches
                    // back to it and stops in Idle instead of loading the next test.
                    if (Levels.Current != Levels.GetLevel(0))
                    {
                        EndIteration = false;
                        Levels.Current = Levels.GetLevel(0);
                    }

                    CurrentTestResult.Foes = CurrentTest.PartyMembers;
                    // Seconds since the last testtimeout restart. After a fight-over event that
                    // restart happens in TestEnd, so this covers the end wait of at least 2 s.
                    // After a timeout it covers the time since Run.
                    CurrentTestResult.Endtime = testtimeout.Elapsed.TotalSeconds;

                    RecordTestResult();

                    // Advancing the enumerator past the last entry ends the run. Play speed then
                    // goes back to 1 and the component goes Idle.
                    if (EndIteration && scenes.MoveNext())
                        TestState = TestFlow.LoadingLevel;
                    else
                    {
                        FastClockComponent.SetTimeScale(this, 1);
                        TestState = TestFlow.Idle;
                    }
                    break;
                
                default:
                    // Having an undocumented flow state should throw an exception
                    ErrorManager.ThrowOnError = true;
                    throw new Exception("Invalid behaviour, stateFlow # " + value + " was undefined for Balance Test");
            }
        }

        /// <summary>
        /// Callbacks are removed first so a fight-over event cannot reach an aborted test. The
        /// message must contain ':', because IndexOf returns -1 without one and Substring would
        /// throw ArgumentOutOfRangeException instead.
        /// </summary>
        private void World_ExceptionOccured(object sender, World.ExceptionOccuredArgs e)
        {
            CleanUpLingeringCallbacks();

            var name = e.RuntimeException.RuntimeExceptionLocation;
            var message = e.RuntimeException.ToString();
            throw new BalanceTestException(
                "Unhandled exception <" + message.Substring(0, message.IndexOf(':')) + "> (" + name + "), cannot continue", e.RuntimeException);
        }

        private bool ShouldRunBalanceTest
        {
            set { enabled = value; }
        }
        
        protected override void OnCreate()
        {
            Game.PersistencyManager.RegisterAutoSaveFile(new BalanceTestPersistency());
            PersistencyManager.Load(FileName.CoreTest);
        }

        public override void OnStart()
        {
            new GameObject().AddComponent<LevelsComponent>();

            new GameObject().AddComponent<Dummy>();

            // Every powerup and AOE aura present at start is deactivated.
            var powerups = GameObject.FindObjectsOfType<CharacterPowerups>();
            foreach (var powerup in powerups)
            {
                powerup.gameObject.SetActive(false);
            }

            var aoeAuras = MonoBehaviourExtensions.FindObjectsOfType<AOEAura>();
            foreach (var aoeAura in aoeAuras)
            {
                aoeAura.gameObject.SetActive(false);
            }

            Runtime.OnSystemError += World_ExceptionOccured;

            Ixtarex.Log.Info("TEST: UI - " + transform.HereticalGetComponent<UserInterfaceManager>());
            Ixtarex.Log.Info("TEST: STAGE - " + transform.HereticalGetComponent<StageManager>());

            // The default database is published before any table is read from it.
            DataSystems.DataBase = ((DataSystemsComponent)World.Root.GetComponentRecursive(typeof(DataSystemsComponent))).DefaultDatabase;

            data = DataSystems.DataBase;

            TestsSet = DataSystems.DataBase.GetTable<TestToRunEntry>("TestToRun");

            // TestsSet must be assigned before this, because TestsToRun reads it.
            scenes = TestsToRun.GetEnumerator();
            
            tests = DataSystems.DataBase.GetTables<TestDefinition>("Test");

            bonusDB = DataSystems.DataBase.GetTable<BonusSetDefinition>("BonusRewards");

            championsDB = DataSystems.DataBase.GetTable<ChampionChoiceDefinition>("ChampionChoice");

            bool runBalanceTest = (Runtime.AppInfo as Game.AppInfo).RunBalanceTest;
            ShouldRunBalanceTest = runBalanceTest;
            if (runBalanceTest)
            {
                // When the profile is an ancestor, the test starts at once with a null sender;
                // otherwise it waits for ProfileLoaded.
                PlayerProfileComponent profile = FindComponentInAncestors<PlayerProfileComponent>(this);
                if (profile != null)
                {
                    BalanceTestComponent_ProfileLoaded(null, new ProfileComponent.ProfileEventArgs());
                }
                else
                {
                    profile = (PlayerProfileComponent)World.Root.GetComponentRecursive(typeof(PlayerProfileComponent));
                    if (profile != null)
                        profile.ProfileLoaded += BalanceTestComponent_ProfileLoaded;
                }
            }
            else
            {
                enabled = false;
            }
        }

        private void DisableAgeGate(PlayerProfileComponent profile)
        {
            bool isAgeVerified2 = profile.GetProperty<bool>("IsAgeVerified");
            Ixtarex.Log.Info("TEST: BALANCE: tutorial progress BEFORE set isAgeVerified2 = " + isAgeVerified2 + " age = " + profile.GetProperty<int>("PlayerAge"));
            // Forces an age of 11 and a verified age gate so the run is not stopped for age
            // checks.
            profile.SetProperty<int>("PlayerAge", 11);
            profile.SetProperty<bool>("IsAgeVerified", true);
            isAgeVerified2 = profile.GetProperty<bool>("IsAgeVerified");
            Ixtarex.Log.Info("TEST: BALANCE: tutorial progress AFTER set age = " + profile.GetProperty<int>("PlayerAge") + " isAgeVerified2 = " + isAgeVerified2);
        }

        private void BalanceTestComponent_ProfileLoaded(Ixtarex.Util.IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
        {
            var profile = sender as PlayerProfileComponent;
            // sender is null on the direct call from OnStart, so the profile is looked up from the
            // world root.
            if (profile == null)
                profile = (PlayerProfileComponent)World.Root.GetComponentRecursive(typeof(PlayerProfileComponent));
            DisableAgeGate(profile);

            DelayedTestBegin();
        }

        private void DelayedTestBegin()
        {
            // Initiate the testing process, we will have a callback once the game state is ready for us
            TestBegin();
        }

        private void TestBegin()
        {
            // An empty test list loads nothing, and the state stays unchanged.
            if (scenes.MoveNext())
            {
                SafeWorldLoadLevel(CurrentTest);

                TestState = TestFlow.LoadingLevel;
            }
        }

        private void SafeWorldLoadLevel(LevelArguments levelData)
        {
            // This can happen if we run balance test standalone
            if (PlayerSystems.Localization == null)
            {
                var camComp = GameObject.AddComponent<CameraComponent>();
                camComp.enabled = false;
            }

            World.LoadLevel(levelData);
            
            return;
        }

        private void OnFlashObjectCreated(object source, EventArgs e)
        {
            var obj = e as FlashObjectLoaderArgs;

            if (obj != null)
            {
                // Keeps the loaded UI object from ticking its model, fixed update and update.
                obj.LoadArgs.ModelUpdate = false;
                obj.LoadArgs.FixedUpdate = false;
                obj.LoadArgs.Update = false;
            }
        }

        private void LoadLevel()
        {
            uiCmp.LoadModel(PersistencyManager.InternalPath + "/Engine/Logic/Dummy/DummyUI.swf", SWFComponent.Lib.SWFLIB_LOCAL, OnFlashObjectCreated, SWFComponent.LoadModule.SWFLOADMOD_ALL, default(Modules), false);
        }

        private void DisableAchievements()
        {
            gameDB.AllowAchievementEvents = false;
        }

        private void BalanceTestComponent_LoadingScene(object sender, EventArgs e)
        {
        }

#pragma warning disable 162
        public override void OnPostStart()
        {
            return;
        }
#pragma warning restore 162

        /// <summary>
        /// Old AI is destroyed first, then one hero is spawned per party member; testRunning lets
        /// OnUpdate go past its early return.
        /// </summary>
        private void SpawnParty()
        {
            Spawner.DestroyChildrenAIComponents();

            for (int i = 0; i < CurrentTest.PartyMembers.Count; ++i)
            {
                Spawner.SpawnHero(Team.Heroes);
            }

            testRunning = true;
        }

        private void Character_DamageDealtEvent(object sender, DamageDealtEventArgs e)
        {
            Actor attacker = ((CharacterComponent)sender).runtimeActor;

            if (e.actor.Name == "TestDummy1" && attacker != null)
            {
                // Co-op keys damage by team number as a string; other modes key it by the
                // attacker's FourCC.
                var team = GameDatabase.Instance.gamemode == (int)eActionType.ACTION_TYPE_CO_OP ? "" + (int)attacker.Get(ActorVar.team) : attacker.FourCC();
                // With allowSupportDamage all damage counts; otherwise damage whose source is a
                // HealReceiver is left out.
                if (gameDB.allowSupportDamage)
                    CurrentTestResult.Damage[team] = (int)CurrentTestResult.Damage[team] + e.damage;
                else if (!(e.damageSource is HealReceiver))
                    CurrentTestResult.Damage[team] = (int)CurrentTestResult.Damage[team] + e.damage;
            }
            else if (e.actor.Name == "TestDummy01")
                CurrentTestResult.Damage["Heroes"] = (int)CurrentTestResult.Damage["Heroes"] + e.damage;
        }

        private void Skill_OnStartSkill(object sender, EventArgs e)
        {
            var skill = (sender as SkillComponent).SkillDefinition;

            if (skill.targetSelectorType == "current_target")
            {
                DamageDealer dmgDealer = (sender as SkillComponent).GetComponentInChildren<DamageDealer>();
                if (dmgDealer != null)
                    dmgDealer.DebugSetToTest();
            }

            // Counts one start per skill name.
            CurrentTestResult.Skill[skill.name] = (int)CurrentTestResult.Skill[skill.name] + 1;
        }

        private void OnCharacterDeath(Ixtarex.Util.IRoutedEventNode sender, CharacterDeathEventArgs e)
        {
            var character = (sender as CharacterComponent);

            // Record hero death count
            if (character.Faction == "HEROES" && !character.Name.Contains("B_90"))
            {
                // Outside co-op the team key is the 4 characters that start 13 from the end of the
                // name, so names must have at least 13 characters. For example, a 20-character
                // name gives Substring(7, 4).
                var team = GameDatabase.Instance.gamemode == (int)eActionType.ACTION_TYPE_CO_OP ? "" + (int)(character.runtimeActor.Get(ActorVar.team)) : character.name.Substring(character.name.Length - 13, 4);

                CurrentTestResult.Deaths[team] = (int)CurrentTestResult.Deaths[team] + 1;
            }
        }

        /// <summary>
        /// Only ENEMIES are monitored, and only after StartBattleReportComponent has created the
        /// reporter.
        /// </summary>
        private void AddReportForCharacter(CharacterComponent cmp)
        {
            if (cmp.Faction != "ENEMIES" || _battleReporter == null)
            {
                return;
            }

            _battleReporter.AddMonitoredObject(cmp.GameObject);
            cmp.Die += OnCharacterDeath;
        }

        private void StartBattleReportComponent()
        {
            // A new reporter is created on every LoadingLevel entry.
            GameObject _battleReportObject = new GameObject();
            _battleReporter = _battleReportObject.AddComponent<BattleReportComponent>();

            _battleReporter.Mode = ReportMode.TimeBased;

            // In seconds, report mode based
            _battleReporter.TimeInterval = 2.0f;

            List<CharacterComponent> _startChars = new List<CharacterComponent>();
            _battleReporter.GetStartingCharacters(ref _startChars);
            foreach(CharacterComponent startChar in _startChars)
            {
                AddReportForCharacter(startChar);
            }
        }

        private void MakeBattleReport(ref List<EnemyDescription> enemies)
        {
            // Cleared so only enemies alive in this pass are evaluated; a repeated team key keeps
            // the last match.
            CurrentTest.EnemiesEvaluation.Clear();

            World.Root.ForEachChildRecursive(obj =>
            {
                var character = obj.GetComponentInImmediateChildren<CharacterComponent>();

                if (character && character.Faction == "ENEMIES" && !character.Name.Contains("B_90"))
                {
                    // Enemy keys take the 5 characters that start 14 from the end of the name.
                    // First throws InvalidOperationException when no enemy description matches the
                    // hero id.
                    var teamId = GameDatabase.Instance.gamemode == (int)eActionType.ACTION_TYPE_CO_OP ? "" + (int)(character.runtimeActor.Get(ActorVar.team)) : character.name.Substring(character.name.Length - 14, 5);

                    CurrentTest.EnemiesEvaluation[teamId] = enemies.First(enemy => enemy.Id == character.HeroData.Id);
                }                
            });

            Logging.Log("Members.Count is " + CurrentTest.PartyMembers.Count, LogSystem.BalanceTest, LogLevel.INFO);

            powerUpType bestPowerUp = BattleReportAI.Evaluation.GetBestPowerUp(CurrentTest.EnemiesEvaluation.Values.ToList(), CurrentTest.ChampionId);
            string evoType = CurrentTest.PartyMembers[0].HeroData.EvolutionName;

            Ixtarex.Log.Info("TEST_REPORT: Best Power Up for " + CurrentTest.ChampionId + " is " + bestPowerUp + " and current evo type is " + evoType);
        }

        private void DisableSuccessOrFailedAnimations()
        {
            Transform t = GameObject.Find("CHAR_BLOOD").transform;
            PlayAnimOnMaterialEffect pm = (t != null ? t.GameObject : null).GetComponent<PlayAnimOnMaterialEffect>();
            pm.enabled = false;
        }

        private void BalanceTestComponent_LoadedScene(object sender, EventArgs e)
        {
            DisableSuccessOrFailedAnimations();
            DisableAchievements();

            ResourceManager.forceLowerFPS = false;

            ShownObjManager.Instance.Clear();
            ShownObjManager.ReEnableAll = false;
            StageManager.Instance.Clear();
            
        }

        private void DisableHud()
        {
            var shownObj = ShownObjManager.Instance.Find("FRM_HUD_ThreeCharacter");
            if (shownObj != null)
            {
                shownObj.HiddenBySWF = true;
                shownObj.RefreshLocalActivation();
            }
        }

        private void SetActionTypeCOOP()
        {
            // Co-op with two teams and no PvP; the fight timer is turned off as well.
            gameDB.gamemode = (int)eActionType.ACTION_TYPE_CO_OP;
            gameDB.MaxTeams = 2;
            gameDB.IsCOOP = true;
            gameDB.IsPVP = false;

            MonoBehaviourExtensions.FindObjectOfType<FightManagerComponent>().timeFight = false;

            var dataSys = World.Root.FindComponentRecursive<DataSystemsComponent_Serializable>();
            // MultiGameManager takes its shared settings from the "GlobalVariables" row.
            MonoBehaviourExtensions.FindObjectOfType<MultiGameManager>().commonData = dataSys.GetTable<MultiCommonData>("MultiCommonData")["GlobalVariables"];
        }
        
        private void BalanceTestComponent_RootDestroyed(object sender, EventArgs e)
        {
        }

        private void BalanceTestComponent_RootCreated(object sender, EventArgs e)
        {
            // Disable HUD
            DisableHud();

            // Set action_type
            SetActionTypeCOOP();
        }
        
        private void StartAutoMode()
        {
            gameDB.SetDebugValue("AUTO_MODE", true);
            gameDB.SetDebugValue("SHUT_OFF_AUTO", true);
        }
                
        public override void OnUpdate()
        {
            if (!(CurrentTest != null)) return;
            // Gameplay runs at DefaultTimeScale (2) only in Run; every other state runs at normal
            // speed.
            World.GlobalTimeScale = testState == TestFlow.Run ? DefaultTimeScale : 1f;

            if (waitingForEnd)
            {
                Ixtarex.Log.Info("TEST_TIMER: " + (int)((testtimeout.ElapsedMilliseconds) / 1000) + " testToWait " + true);
                if (testtimeout.ElapsedMilliseconds < 2000)
                    return;
                else
                {
                    TestState = TestFlow.Final_Cleanup;
                    // Cleared after the transition, which may already have started loading the
                    // next test.
                    waitingForEnd = false;
                }
            }

            // In order to avoid "pending forever" when our level data was incorrect (and thus the level never got a response)
            if (testState == TestFlow.LoadingLevel)
            {
                // PendingTimeoutValue is 120000 ms, that is two minutes.
                if (pendingtimeout.ElapsedMilliseconds > PendingTimeoutValue)
                {
                    TestState = TestFlow.Final_Cleanup | TestFlow.TimeoutFlag;
                    pendingtimeout.Reset();
                }
            }
            // Wait until the ai was created AND a few frames passed
            // (to avoid edge cases when the game would end itself immediately unless in-level).
            Ixtarex.Log.Info("Balance test state is " + testState);
            if (testState == TestFlow.LoadSceneCallback_AfterDelay && Spawner.Available)
            {
                TimerSystem.Now((Timer response) =>
                {
                    TestState = TestFlow.Run;
                });
            }

            if (testState == TestFlow.LoadSceneCallback && Spawner.Available)
            {
                StartAutoMode();

                // Override fightmanager's timeFight
                MonoBehaviourExtensions.FindObjectOfType<FightManagerComponent>().timeFight = false;

                Fight.FightOverEvent += new FightOverEventHandler(BalanceTestComponent_FightOverEvent);

                TweenGroup tweenGroup = GameObject.Find("FightUI (Tweak)").FindChild("Fight_UI_ThreeChar").GetComponent<TweenGroup>();
                for (int i = 0; i < tweenGroup.Children.Count; ++i)
                {
                    if (tweenGroup.Children[i].gameObject.name == "FRM_HUD_ThreeCharacter(Clone)")
                    {
                        Ixtarex.Log.Info("TEST: HUD Found");                        
                    }
                    else if (tweenGroup.Children[i].gameObject.name == "FightLost")
                    {
                        Ixtarex.Log.Info("TEST: Fight Lost Found");
                        
                    }
                    else if (tweenGroup.Children[i].gameObject.name == "FightWon")
                    {
                        Ixtarex.Log.Info("TEST: Fight Won Found");
                        
                    }
                }

                ResetScenes(CurrentTest.test);

                TestState = TestFlow.LoadSceneCallback_AfterDelay;
            }

            // We wait until TestBegin
            if (!this.testRunning)
                return;

            // While loading, wait until every party member's hero id, as a string key, has a row
            // in PlayerHeroes.
            if (testState == TestFlow.LoadingLevel && ProfileComponent.Exists && ProfileComponent.Instance.Data.GetTable("PlayerHeroes") != null && Levels.CurrentPath != null)
                if (CurrentTest.PartyMembers != null && ProfileComponent.Instance.Data.GetTable("PlayerHeroes").Rows != null && Levels.CurrentPath != null)
                    foreach (TestDefinition.DataAndInstance member in CurrentTest.PartyMembers)
                        if (ProfileComponent.Instance.Data.GetTable("PlayerHeroes")["" + member.HeroData.Id] == null)
                            return;

            // Also wait until the game starts
            if (testtimeout.ElapsedMilliseconds < 3000)
                return;

            // Integer division: with DefaultTimeOut 30 the timeout fires only from 31000 ms, since
            // 30999 / 1000 is 30 and is not above 30.
            if (testtimeout.ElapsedMilliseconds / 1000 > DefaultTimeOut)
            {
                TestState = TestFlow.Final_Cleanup | TestFlow.TimeoutFlag;

                fightReady = partyReady = false;
                testRunning = false;
            }
        }
        
        private void BalanceTestComponent_FightOverEvent(object sender, FightOverEventArgs e)
        {
            // Events without a winning faction do not end the test.
            if (e.winningFaction != null)
            {                
                TestEnd(e.winningFaction, e.objective);
            }
        }

        private void TestEnd(FactionComponent winner, ObjectiveComponent objective, bool timeout = false)
        {
            // Only the first fight-over per test is recorded; testRunning is set again only by
            // SpawnParty.
            if (testRunning)
            {
                Ixtarex.Log.Info("TEST: TEST END FIGHT END CALLED FRM FACTION OBJECT");

                testRunning = false;

                // OnUpdate then waits 2000 ms on the restarted testtimeout before moving to
                // Final_Cleanup.
                waitingForEnd = true;

                CurrentTestResult.SetWinner(winner, objective.winFaultTolerance, timeout);
                testtimeout.Restart();
            }
        }

        private void CleanUpLingeringCallbacks()
        {
            // Remove ourselves from the callbacks list
            Fight.FightOverEvent -= BalanceTestComponent_FightOverEvent;
        }

        private void RecordTestResult()
        {
            // Status comes from whichever end tween is inactive. If both FightWon and FightLost
            // are active, Status keeps its previous value.
            if (!GameObject.Find("FightWon").GetComponent<TweenPlayer>().isActiveAndEnabled)
                CurrentTestResult.Status = FightState.Lost;
            else if (!GameObject.Find("FightLost").GetComponent<TweenPlayer>().isActiveAndEnabled)
                CurrentTestResult.Status = FightState.Won;
            
            // ShouldTriggerEndGameForTest must be true on entry. Otherwise this throws before
            // Output.AddResult, and the fight is not recorded.
            if (!EnvironmentLevel.ShouldTriggerEndGameForTest)
                throw new Exception("Test should not end game. TEST IS INVALID.");

            // Cleared so the next test has to raise it again.
            EnvironmentLevel.ShouldTriggerEndGameForTest = false;

            var endTimelineTween = GameObject.FindObjectOfType<FightManagerComponent>().gameObject.FindChild("FightResult(Tweak)").GetComponent<TweenSequence>();
            endTimelineTween.Alpha.Active = false;
            endTimelineTween.WorldPosition.Active = false;
            endTimelineTween.LocalRotation.Active = false;
            endTimelineTween.LocalScale.Active = false;

            // Failures reading the score or profile are logged and swallowed, so the result is
            // still added below. timeFight is set back to true only if every earlier line in this
            // block succeeds.
            try
            {
                CurrentTestResult.Party["" + CurrentTest.ChampionId] = CurrentTest.PartyMembers;

                bool teamAWon = CurrentTestResult.Status == FightState.Won;

                // Score index 0 is taken only on a win; a loss or an unset status uses index 1.
                CurrentTestResult.Score = (teamAWon ? tests[CurrentTest.Id].Score[0] : tests[CurrentTest.Id].Score[1]);
                // The multiplier is truncated to int before multiplying. For example, a table
                // value of 1.5 becomes 1, so a score of 10 stays 10.
                CurrentTestResult.Score = (int)CurrentTestResult.Score * (int)(float)Data.GetTable("ArenaRewardsSettings")[0][teamAWon ? "arenaRatingMultiWin" : "arenaRatingMultiLoose"];

                int level = (int)PersistencyManager.Safe.Table("PlayerProfile").Row("Default")["HeroPlayerLinkTable"]["HeroIdsPacked"]["0"]["Level"];
                int bpoints = (int)PersistencyManager.Safe.Table("PlayerProfile").Row("Default")["HeroPlayerLinkTable"]["BonusPoints"];

                if (level < bpoints)
                    Ixtarex.Log.Error("~~~~~ FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE");

                CurrentTestResult.Vars["Heroes by Level"] = level;
                CurrentTestResult.Vars["Hero Score"] = bpoints;

                MonoBehaviourExtensions.FindObjectOfType<FightManagerComponent>().timeFight = true;
            }
            catch (Exception ex)
            {
                Ixtarex.Log.Error("Exception while trying to record the result of the fight for balance test: " + ex);
            }

            Output.AddResult(CurrentTestResult);
        }

        void ResetScenes(TestToRunEntry row)
        {
            scenes = TestsToRun.GetEnumerator();
        }

        void RegisterChampion(ChampionDefinition member)
        {
        }

        void RecordPartySkill(TestDefinition.DataAndInstance member)
        {
            Output.SkillStats.Insert(member.Template.Skill.name);
        }

        void RegisterSkill(SkillComponent skill)
        {
            skill.OnStartSkill += Skill_OnStartSkill;
        }

        void RecordMemberSkill(TestDefinition.DataAndInstance member)
        {
            Output.SkillStats.Insert(member.Template.Skill.name);
        }

        void RegisterMember(TestDefinition.DataAndInstance member)
        {
            var owner = member.Instance.GetComponentRecursive(typeof(CharacterComponent)) as CharacterComponent;

            owner.DamageDealtEvent += Character_DamageDealtEvent;
            // Damage events use the first CharacterComponent found recursively, while reporting
            // uses the one among immediate children; these can be different objects.
            AddReportForCharacter((CharacterComponent)member.Instance.GetComponentInImmediateChildren(typeof(CharacterComponent)));
        }

        void UnregisterSkill(SkillComponent skill)
        {
            skill.OnStartSkill -= Skill_OnStartSkill;
        }

        /// <summary>
        /// Template lookup errors are ignored.
        /// </summary>
        private class TestErrorHandler : ITemplateErrorHandler
        {
            void ITemplateErrorHandler.OnNodeTypeNotFound(TNode node)
            {
            }

            void ITemplateErrorHandler.OnPropertyNotFound(object instance, TName name)
            {
            }

            void ITemplateErrorHandler.OnReferenceNotFound(string referencePath)
            {
            }
        }

        private enum ValidityFailReason
        {
            None = 0,
            BadTestId = 1,
            BadLevelPath = 2,
            BadChampionTierOrLevel = 3,
        }
    }
}
