/*
 * Runs a list of scripted fights one after another and records how each one went. On start it
 * loads the game's database, reads the TestToRun table and builds a lazy enumerator of test
 * definitions. Once the player profile is available, it posts TestBegin to the world's context,
 * which loads the first test's level. GoToState then drives each test through its TestFlow states,
 * spawning the party and hooking damage, skill, death and fight-over events, while OnUpdate
 * watches timers and the fight's end to move on to Final_Cleanup. Final_Cleanup records the result
 * into Output, rewrites the JSON results file, and either loads the next test's level or sets the
 * time scale back to 1 and goes idle.
 */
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
    /// The component is moved under the scene components, so it outlives each level load. Its
    /// fields hold the loaded tables, the current test's result and the enumerator over the tests,
    /// all shared by the state machine, the event handlers and OnUpdate.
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

        /// <summary>
        /// Set once in OnStart from the server database path; every table below is read from it.
        /// </summary>
        Database data;

        /// <summary>
        /// Static, so every instance shares it. OnStart assigns it, and entering LoadingLevel
        /// disposes it before ClearCache sets it to null.
        /// </summary>
        public static DataTable<string, TestToRunEntry> TestsSet;
        public DataTable<string, TestToRunEntry> TestsToRun { get { return TestsSet; }}
#pragma warning restore 0169, SA1308
        /// <summary>
        /// Built in OnStart after scenes is created. The scenes enumerator reads Tests.List only
        /// when MoveNext runs, so this table is in place by then.
        /// </summary>
        DataTables<int, TestDefinition> tests;
        public DataTables<int, TestDefinition> Tests { get { return tests; } }

        DataTable<string, BonusSetDefinition> bonusDB;
        public DataTable<string, BonusSetDefinition> BonusSets { get { return bonusDB; } }

        DataTable<int, ChampionChoiceDefinition> championsDB;
        public DataTable<int, ChampionChoiceDefinition> Champions { get { return championsDB; } }
        
        
        GameDatabase gameDB { get { return GameDatabase.Instance; } }

        /// <summary>
        /// Collects each recorded TestResult; SaveResults serializes its ResultsForSave after every
        /// test.
        /// </summary>
        TestResults Output;

        // Components
        SWFComponent uiCmp { get { return World.Root.GetComponentInChildren<SWFComponent>("UI"); } }
        private DifficultyComponent difficulty;
        private PlayerPartySpawnerComponent spawner;
        private FightManagerComponent fight;
        private LevelsComponent levels;

        /// <summary>
        /// Nothing here reassigns it, so HasLevels is true and DefaultLevel is the non-dummy path.
        /// </summary>
        bool UseDummy = false;

        /// <summary>
        /// Drops the static table reference; on entering LoadingLevel, GoToState disposes the table
        /// before this runs.
        /// </summary>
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

        /// <summary>
        /// Gives the game definition's LevelsComponent only when an SWFComponent is found on this
        /// object or one of its ancestors and a game definition exists; otherwise it gives null.
        /// </summary>
        private LevelsComponent Levels
        {
            get
            {
                var comp = FindComponentInAncestors<SWFComponent>(this);
                if (comp != null && GameApplication.Instance.GameDefinition != null)
                    return GameApplication.Instance.GameDefinition.GetComponent<LevelsComponent>();
                else
                    return null;
            }
        }


        /// <summary>
        /// The nearest component of that type on the component's object or above it; null when
        /// none.
        /// </summary>
        private static T FindComponentInAncestors<T>(Component component) where T : class
        {
            // FirstOrDefault stops the lazy walk at the first object whose GetComponent returns
            // non-null.
            return component.GameObject.ParentsAndSelf.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        bool HasLevels { get { return !UseDummy; } }

        string DummyLevelPath = "/Env_IRPT_ROOM_01/Env_IRPT_ROOM_01_1";
        private int DefaultLevelIndex = 2;
        /// <summary>
        /// The speed set on the world's fixed-time clock when a level loads; OnUpdate also uses it
        /// as World.TimeSpeed while in Run.
        /// </summary>
        private float DefaultTimeScale = 2F;
        /// <summary>
        /// In seconds; OnUpdate compares it with testtimeout's elapsed whole seconds.
        /// </summary>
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
                // Looked up again on each access, so it always refers to the spawner in the level
                // currently loaded.
                return World.Root.GetComponent<PlayerPartySpawnerComponent>(true);
            }
        }

        private FightManagerComponent Fight
        {
            get
            {
                return FightManagerComponent.Instance;
            }
        }

        private string EmptyLevel { get { return GameApplication.Instance.DataPath + "/Engine/Logic/Dummy/TestLevel"; } }

        private string DefaultLeveNoDummy { get { return "/XP_BOSS_CASTLE/EXP_BOSS_CASTLE_R0_R1/LVL_EXP_BOSS_CASTLE_R0_R1_D3"; } }

        private string DefaultLevel { get { return UseDummy ? DummyLevelPath : DefaultLeveNoDummy; } }

        /// <summary>
        /// Set by SpawnParty and cleared by TestEnd or by the OnUpdate timeout. TestEnd ignores
        /// fight-over events while it is false, so a test's winner is set once.
        /// </summary>
        private bool testRunning;

        private bool partyReady;

        private bool fightReady;

        private DateTime clock;

        /// <summary>
        /// Restarted on entering LoadSceneCallback, on entering Run and in TestEnd. While
        /// waitingForEnd it measures time since the fight ended; otherwise it measures time since
        /// the run began.
        /// </summary>
        private Stopwatch testtimeout = Stopwatch.StartNew();

        /// <summary>
        /// 2 * 60 * 1000 = 120000 ms, two minutes. OnUpdate forces a timed-out cleanup when
        /// LoadingLevel lasts longer than this.
        /// </summary>
        private readonly int PendingTimeoutValue = 2 * 60 * 1000;
        private Stopwatch pendingtimeout = Stopwatch.StartNew();

        /// <summary>
        /// The enumerator's current item, which is null until the first MoveNext; OnUpdate does
        /// nothing while it is null.
        /// </summary>
        private TestDefinition CurrentTest { get { return scenes.Current; } }

        /// <summary>
        /// The state last entered, written only inside GoToState; the TestState setter never writes
        /// it directly.
        /// </summary>
        private TestFlow testState;

        private string outputDirName = "balance";

        private string outputFileName = "__output";

        private int interTestDelay;
        private readonly int InterTestDelay = 2000;

        /// <summary>
        /// Set by TestEnd. OnUpdate then waits until testtimeout reaches 2000 ms before entering
        /// Final_Cleanup.
        /// </summary>
        private bool waitingForEnd;

        private List<Tween> disruptiveChildren = new List<Tween>{ null, null, null };

        private BattleReportComponent _battleReporter = null;

        /// <summary>
        /// Created anew on each LoadSceneCallback entry. The damage, skill and death handlers add
        /// to its counters until Final_Cleanup records it.
        /// </summary>
        private TestResult CurrentTestResult;

        /// <summary>
        /// Lazy enumerator that maps TestToRun entries to their TestDefinition; TestBegin and
        /// Final_Cleanup advance it.
        /// </summary>
        private IEnumerator<TestDefinition> scenes;

        private TimeSpan[] durations;

        /// <summary>
        /// Write-only: each assignment runs GoToState at once, so a transition made inside
        /// GoToState runs nested within the current call.
        /// </summary>
        private TestFlow TestState { set { GoToState(value); } }
        /// <summary>
        /// TimeoutFlag is stripped before the case is chosen. Final_Cleanup | TimeoutFlag (0x105)
        /// is therefore handled as Final_Cleanup, though the log shows 261 because that combined
        /// value is not a named member. Any other unnamed value reaches default and throws.
        /// </summary>
        private void GoToState(TestFlow value)
        {
            Log.Info("BalanceTest: Going to state " + value, "TEST");

            switch (value & ~TestFlow.TimeoutFlag)
            {
                case TestFlow.Idle:
                    testState = TestFlow.Idle;
                    break;

                // Entering LoadingLevel chains through LoadSceneCallback and
                // LoadSceneCallback_AfterDelay to Run within this one call. As a result testState
                // ends as Run and is never set to LoadingLevel here.
                case TestFlow.LoadingLevel:
                    StartBattleReportComponent();

                    // Stopwatch.Reset both stops the watch and zeroes it.
                    pendingtimeout.Reset();
                    if (BalanceTestComponent.TestsSet != null)
                        BalanceTestComponent.TestsSet.Dispose();

                    ClearAll();

                    // Level index 0 is made current; Final_Cleanup compares against it to tell
                    // whether the test moved to another level.
                    Levels.Current = Levels.GetLevel(0);

                    World.LoadingScene += new EventHandler(BalanceTestComponent_LoadingScene);
                    World.LoadedScene += new EventHandler(BalanceTestComponent_LoadedScene);
                    uiCmp.RootCreated += new EventHandler(BalanceTestComponent_RootCreated);
                    uiCmp.RootDestroyed += new EventHandler(BalanceTestComponent_RootDestroyed);

                    // The fixed-time clock runs at DefaultTimeScale for the whole test;
                    // Final_Cleanup sets it back to 1 only once no test is left.
                    World.GetWorldTimeScalableFixedTime().TimeScale = DefaultTimeScale;

                    TestState = TestFlow.LoadSceneCallback;
                    break;

                case TestFlow.LoadSceneCallback:
                    testState = TestFlow.LoadSceneCallback;
                    // CurrentTest.Ready runs before a new TestResult is built from it and before
                    // SpawnParty sets each member's Instance.
                    testtimeout.Restart();
                    CurrentTest.Ready();
                    CurrentTestResult = new TestResult(CurrentTest);
                    SpawnParty();

                    // The test's fight is the level just loaded: its end comes through its victory rule.
                    Fight.FightOverEvent += BalanceTestComponent_FightOverEvent;

                    // Outside co-op the first member leads. Both its template and its spawned
                    // character are put in the HEROES faction, whose deaths OnCharacterDeath
                    // counts.
                    if (GameManager.GameMode != GameMode.COOP)
                    {
                        var leaderData = CurrentTest.Members[0];
                        leaderData.Template.Faction = "HEROES";
                        var leaderInstance = leaderData.Instance;
                        leaderInstance.GetComponent<CharacterComponent>().SetFactionWithName("HEROES");
#pragma warning disable 162
                        if (UseDummy)
                            World.Root.GetComponent<TopDownCameraComponent>(true).SetTargetToFollow(leaderInstance.GetComponent<CharacterComponent>().GameObject);
#pragma warning restore 162
                    }

                    TestState = TestFlow.LoadSceneCallback_AfterDelay;
                    break;

                // Passes straight on to Run here. OnUpdate also posts Run while testState is
                // LoadSceneCallback_AfterDelay and the spawner is available.
                case TestFlow.LoadSceneCallback_AfterDelay:
                    testState = TestFlow.LoadSceneCallback_AfterDelay;
                                                            
                    TestState = TestFlow.Run;
                    break;

                case TestFlow.Run:

                    // Restarting here makes OnUpdate's 3 s wait and DefaultTimeOut limit count
                    // from the start of Run.
                    testtimeout.Restart();
                    testState = TestFlow.Run;
                    break;

                // EndIteration stays true only while level 0 is still current. If the test changed
                // level, level 0 is restored and no further test starts.
                case TestFlow.Final_Cleanup:
                    testState = TestFlow.Final_Cleanup;
                    bool EndIteration = true;

                    if (Levels.Current != Levels.GetLevel(0))
                    {
                        EndIteration = false;
                        Levels.Current = Levels.GetLevel(0);
                    }

                    // Endtime is testtimeout in seconds. When coming from TestEnd's 2 s wait it is
                    // about 2; on a timeout it is the time since Run was entered.
                    CurrentTestResult.Foes = CurrentTest.Members;
                    CurrentTestResult.Endtime = testtimeout.Elapsed.TotalSeconds;

                    // RecordTestResult throws when the fight is not over, which ends this case
                    // before the next test is chosen.
                    RecordTestResult();

                    // Because && short-circuits, MoveNext runs only when EndIteration is true, so
                    // a level change ends the run without consuming an entry.
                    if (EndIteration && scenes.MoveNext())
                    {
                        // The next test's level is loaded as TestBegin loads the first's: its party spawns in it.
                        SafeWorldLoadLevel(CurrentTest.LevelPath);
                        TestState = TestFlow.LoadingLevel;
                    }
                    else
                    {
                        // The fixed-time scale goes back to 1 only after the last test.
                        World.GetWorldTimeScalableFixedTime().TimeScale = 1;
                        TestState = TestFlow.Idle;
                    }
                    break;
                
                default:
                    // Having an undocumented flow state should throw an exception
                    throw new Exception("Invalid behaviour, stateFlow # " + value + " was undefined for Balance Test");
            }
        }

        /// <summary>
        /// Detaches the fight-over handler, then throws a BalanceTestException. Its message uses
        /// the text before the first colon of Exception.ToString, which is the exception's type
        /// name, together with the exception's Source.
        /// </summary>
        private void World_ExceptionOccurred(object sender, World.ExceptionOccurredArgs e)
        {
            CleanUpLingeringCallbacks();

            var name = e.Exception.Source;
            var message = e.Exception.ToString();
            throw new BalanceTestException(
                "Unhandled exception <" + message.Substring(0, message.IndexOf(':')) + "> (" + name + "), cannot continue", e.Exception);
        }

        /// <summary>
        /// Write-only alias for Enabled.
        /// </summary>
        private bool ShouldRunBalanceTest
        {
            set { Enabled = value; }
        }
        
        /// <summary>
        /// Runs the balance test once the player's profile is loaded; set by the level's template.
        /// </summary>
        public bool RunBalanceTest { get; set; }

        /// <summary>
        /// All damage dealt to the dummy counts, a support's too; set by the level's template.
        /// </summary>
        public bool AllowSupportDamage { get; set; }

        /// <summary>
        /// The tests' levels replace the level the balance test came with: it runs from the scene
        /// components, which stay from level to level.
        /// </summary>
        protected override void OnCreate()
        {
            GameObject.Parent = World.SceneComponents;
        }

        public override void OnStart()
        {
            // A LevelsComponent and a Dummy are each added on a new object every time the
            // component starts.
            new GameObject().AddComponent<LevelsComponent>();

            new GameObject().AddComponent<Dummy>();

            // From here on, any world exception stops the test through World_ExceptionOccurred.
            World.ExceptionOccurred += World_ExceptionOccurred;

            Ixtarex.Log.Info("TEST: UI - " + World.Root.GetComponent<UserInterfaceManager>(true));
            Ixtarex.Log.Info("TEST: STAGE - " + uiCmp?.Stage);

            // The game's database is read before any table is read from it.
            data = Database.Load(GameDatabase.Instance.ServerDatabasePath);

            TestsSet = data.Get<DataTable<string, TestToRunEntry>>("TestToRun");

            // TestsSet must be assigned before this, because TestsToRun reads it. Each entry's
            // test is looked up when the run reaches it.
            scenes = TestsToRun.Select(entry => Tests.List.Find(test => test.Id.ToString() == entry.TestId)).GetEnumerator();
            
            tests = new DataTables<int, TestDefinition>(data, new List<string> { "Test" });

            bonusDB = data.Get<DataTable<string, BonusSetDefinition>>("BonusRewards");

            championsDB = data.Get<DataTable<int, ChampionChoiceDefinition>>("ChampionChoice");

            Output = new TestResults();

            // Enabled follows RunBalanceTest; while it is false, the component stays disabled and
            // no test starts.
            bool runBalanceTest = RunBalanceTest;
            ShouldRunBalanceTest = runBalanceTest;
            if (runBalanceTest)
            {
                // A profile on an ancestor is already there, so the load handler is called at once
                // with a null sender. Otherwise the handler waits for the game definition's
                // ProfileLoaded event. If neither profile exists, no test starts.
                PlayerProfileComponent profile = FindComponentInAncestors<PlayerProfileComponent>(this);
                if (profile != null)
                {
                    BalanceTestComponent_ProfileLoaded(null, new ProfileComponent.ProfileEventArgs(profile));
                }
                else
                {
                    profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
                    if (profile != null)
                        profile.GameObject.AddHandler(ProfileComponent.ProfileLoaded, BalanceTestComponent_ProfileLoaded);
                }
            }
            else
            {
                Enabled = false;
            }
        }

        /// <summary>
        /// Forces PlayerAge to 11 and IsAgeVerified to true on the profile, logging both values
        /// before and after the change.
        /// </summary>
        private void DisableAgeGate(PlayerProfileComponent profile)
        {
            bool isAgeVerified2 = profile.Get<bool>("IsAgeVerified");
            Ixtarex.Log.Info("TEST: BALANCE: tutorial progress BEFORE set isAgeVerified2 = " + isAgeVerified2 + " age = " + profile.Get<int>("PlayerAge"));
            profile.Set("PlayerAge", 11);
            profile.Set("IsAgeVerified", true);
            isAgeVerified2 = profile.Get<bool>("IsAgeVerified");
            Ixtarex.Log.Info("TEST: BALANCE: tutorial progress AFTER set age = " + profile.Get<int>("PlayerAge") + " isAgeVerified2 = " + isAgeVerified2);
        }

        private void BalanceTestComponent_ProfileLoaded(Ixtarex.Util.IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
        {
            var profile = sender as PlayerProfileComponent;
            // sender is null on the direct call from OnStart, so the profile is looked up on the
            // game's definition.
            if (profile == null)
                profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            DisableAgeGate(profile);

            DelayedTestBegin();
        }

        private void DelayedTestBegin()
        {
            // Initiate the testing process, we will have a callback once the game state is ready for us
            // (on the world's thread: the profile may be loaded on another)
            World.Context.Post(state => TestBegin(), null);
        }

        /// <summary>
        /// Does nothing when TestToRun has no entries; otherwise it loads the first test's level
        /// and enters LoadingLevel.
        /// </summary>
        private void TestBegin()
        {
            if (scenes.MoveNext())
            {
                SafeWorldLoadLevel(CurrentTest.LevelPath);

                TestState = TestFlow.LoadingLevel;
            }
        }

        /// <summary>
        /// May add a disabled CameraComponent to this object, then loads the given level path.
        /// </summary>
        private void SafeWorldLoadLevel(string levelData)
        {
            // This can happen if we run balance test standalone
            if (World.Localization == null)
            {
                var camComp = GameObject.AddComponent<CameraComponent>();
                camComp.Enabled = false;
            }

            World.LoadLevel(levelData);
            
            return;
        }

        /// <summary>
        /// Points the UI's SWF file at the dummy UI under the data path.
        /// </summary>
        private void LoadLevel()
        {
            uiCmp.File = GameApplication.Instance.DataPath + "/Engine/Logic/Dummy/DummyUI.swf";
        }

        private void DisableAchievements()
        {
            var achievements = World.Root.GetComponent<AchievementComponent>(true);
            if (achievements != null)
                achievements.Enabled = false;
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
        /// After Spawner.DestroyChildrenAIComponents runs, member i is spawned with SpawnHero(i).
        /// testRunning is set only after every member is hooked, and OnUpdate's timing checks wait
        /// for it.
        /// </summary>
        private void SpawnParty()
        {
            Spawner.DestroyChildrenAIComponents();

            for (int i = 0; i < CurrentTest.Members.Count; ++i)
            {
                CurrentTest.Members[i].Instance = Spawner.SpawnHero(i);
                // The member's damage and death are counted, and each start of its skills.
                RegisterMember(CurrentTest.Members[i]);
                foreach (SkillComponent skill in CurrentTest.Members[i].Instance.GetComponentsInChildren<SkillComponent>())
                    RegisterSkill(skill);
            }

            testRunning = true;
        }

        /// <summary>
        /// Only hits on objects named TestDummy1 or TestDummy01 count. For TestDummy1 the key is
        /// the attacker's faction name in co-op (empty when it has no faction) and its HeroID
        /// otherwise. Without AllowSupportDamage, a hit whose inflictor is a Support is dropped,
        /// while a hit with no inflictor still counts. Every hit on TestDummy01 goes under Heroes.
        /// </summary>
        private void Character_DamageDealtEvent(object sender, DamageDealtEventArgs e)
        {
            CharacterComponent attacker = ((CharacterComponent)sender);

            if (e.Receiver.Name == "TestDummy1" && attacker != null)
            {
                var team = GameManager.GameMode == GameMode.COOP ? "" + attacker.Faction?.FactionName : attacker.HeroID;
                if (AllowSupportDamage)
                    CurrentTestResult.Damage[team] = (int)CurrentTestResult.Damage[team] + e.Amount;
                else if (!(e.InflictorCharacter?.CharacterClass == CharacterComponent.CharClass.Support))
                    CurrentTestResult.Damage[team] = (int)CurrentTestResult.Damage[team] + e.Amount;
            }
            else if (e.Receiver.Name == "TestDummy01")
                CurrentTestResult.Damage["Heroes"] = (int)CurrentTestResult.Damage["Heroes"] + e.Amount;
        }

        /// <summary>
        /// Counts one activation for the SkillID of the skill that raised the event.
        /// </summary>
        private void Skill_OnStartSkill(object sender, EventArgs e)
        {
            var skill = (sender as SkillComponent).SkillData;

            CurrentTestResult.Skill[skill.SkillID] = (int)CurrentTestResult.Skill[skill.SkillID] + 1;
        }

        /// <summary>
        /// Outside co-op, the team key is the 4 characters that start 13 from the end of the
        /// object's name; a 20-character name gives Substring(7, 4). A name shorter than 13
        /// characters makes Substring throw. Characters whose names contain B_90 are not counted.
        /// </summary>
        private void OnCharacterDeath(Ixtarex.Util.IRoutedEventNode sender, CharacterDeathEventArgs e)
        {
            var character = e.Character;

            // Record hero death count
            if (character.Faction?.FactionName == "HEROES" && !character.Name.Contains("B_90"))
            {
                var team = GameManager.GameMode == GameMode.COOP ? "" + character.Faction?.FactionName : character.GameObject.Name.Substring(character.GameObject.Name.Length - 13, 4);

                CurrentTestResult.Deaths[team] = (int)CurrentTestResult.Deaths[team] + 1;
            }
        }

        /// <summary>
        /// Registers only ENEMIES characters, and only once a reporter exists.
        /// </summary>
        private void AddReportForCharacter(CharacterComponent cmp)
        {
            if (cmp.Faction?.FactionName != "ENEMIES" || _battleReporter == null)
            {
                return;
            }

            _battleReporter.RegisterCharacter(cmp.GameObject);
            // Deaths are told at the level's root: one handler for every monitored character.
            World.Root.RemoveHandler(CharacterComponent.CharacterDeathEvent, OnCharacterDeath);
            World.Root.AddHandler(CharacterComponent.CharacterDeathEvent, OnCharacterDeath);
        }

        /// <summary>
        /// Each character the new reporter lists at start goes to AddReportForCharacter, which
        /// keeps only the enemies.
        /// </summary>
        private void StartBattleReportComponent()
        {
            // A new reporter is created on every LoadingLevel entry, beside the balance test.
            GameObject _battleReportObject = new GameObject { Parent = GameObject };
            _battleReporter = _battleReportObject.AddComponent<BattleReportComponent>();

            List<CharacterComponent> _startChars = new List<CharacterComponent>();
            _battleReporter.GetStartingCharacters(ref _startChars);
            foreach(CharacterComponent startChar in _startChars)
            {
                AddReportForCharacter(startChar);
            }
        }

        /// <summary>
        /// Rebuilds the test's EnemiesEvaluation. Each enemy whose name lacks B_90 is keyed by
        /// faction name in co-op, or else by the 5 characters starting 14 from the end of its
        /// object name. It is mapped to the first description whose Id equals its HeroID; First
        /// throws InvalidOperationException when none matches.
        /// </summary>
        private void MakeBattleReport(ref List<EnemyDescription> enemies)
        {
            CurrentTest.EnemiesEvaluation.Clear();

            foreach (var obj in World.Root.AllChildren)
            {
                var character = obj.GetComponent<CharacterComponent>();

                if (character != null && character.Faction?.FactionName == "ENEMIES" && !character.Name.Contains("B_90"))
                {
                    var teamId = GameManager.GameMode == GameMode.COOP ? "" + character.Faction?.FactionName : character.GameObject.Name.Substring(character.GameObject.Name.Length - 14, 5);

                    CurrentTest.EnemiesEvaluation[teamId] = enemies.First(enemy => enemy.Id == character.HeroID);
                }                
            }

            Log.Info("Members.Count is " + CurrentTest.Members.Count, "BalanceTest");
        }

        /// <summary>
        /// Disables the object named CHAR_BLOOD when the root has one.
        /// </summary>
        private void DisableSuccessOrFailedAnimations()
        {
            GameObject t = World.Root.Find("CHAR_BLOOD");
            if (t != null)
                t.Enabled = false;
        }

        /// <summary>
        /// Runs after each scene load, switching off that object and the achievements in the new
        /// level.
        /// </summary>
        private void BalanceTestComponent_LoadedScene(object sender, EventArgs e)
        {
            DisableSuccessOrFailedAnimations();
            DisableAchievements();
            
        }

        private void DisableHud()
        {
            // Switches off the first object named FRM_HUD_ThreeCharacter among the root's
            // descendants, if there is one.
            var shownObj = World.Root.AllChildren.FirstOrDefault(o => o.Name == "FRM_HUD_ThreeCharacter");
            if (shownObj != null)
            {
                shownObj.Enabled = false;
            }
        }

        private void SetActionTypeCOOP()
        {
            // Co-op.
            GameManager.GameMode = GameMode.COOP;
        }
        
        private void BalanceTestComponent_RootDestroyed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each new UI root sets the game mode to COOP, which changes how the damage, death and
        /// enemy keys are built.
        /// </summary>
        private void BalanceTestComponent_RootCreated(object sender, EventArgs e)
        {
            // Disable HUD
            DisableHud();

            // Set action_type
            SetActionTypeCOOP();
        }
        
        private void StartAutoMode()
        {
            // When no PlayerComponent is found, ?. skips turning on auto mode.
            World.Root.GetComponent<PlayerComponent>(true)?.ToggleAutoMode(true);
        }
                
        /// <summary>
        /// Polled every frame, with checks in order and each early return skipping the rest. After
        /// the fight ends it waits 2 s, then cleans up. LoadingLevel lasting over two minutes
        /// forces a timed-out cleanup. Once the spawner is available it moves the callback states
        /// on. After the party spawns it waits for the profile to hold every member's hero and for
        /// 3 s, then times the test out after DefaultTimeOut seconds.
        /// </summary>
        public override void OnUpdate()
        {
            if (!(CurrentTest != null)) return;
            // World.TimeSpeed is DefaultTimeScale only in Run and 1 in every other state.
            World.TimeSpeed = testState == TestFlow.Run ? DefaultTimeScale : 1f;

            if (waitingForEnd)
            {
                Ixtarex.Log.Info("TEST_TIMER: " + (int)((testtimeout.ElapsedMilliseconds) / 1000) + " testToWait " + true);
                if (testtimeout.ElapsedMilliseconds < 2000)
                    return;
                else
                {
                    TestState = TestFlow.Final_Cleanup;
                    waitingForEnd = false;
                }
            }

            // In order to avoid "pending forever" when our level data was incorrect (and thus the level never got a response)
            if (testState == TestFlow.LoadingLevel)
            {
                if (pendingtimeout.ElapsedMilliseconds > PendingTimeoutValue)
                {
                    // The flag marks this cleanup as timed out; Reset also stops pendingtimeout.
                    TestState = TestFlow.Final_Cleanup | TestFlow.TimeoutFlag;
                    pendingtimeout.Reset();
                }
            }
            // Wait until the ai was created AND a few frames passed
            // (to avoid edge cases when the game would end itself immediately unless in-level).
            Ixtarex.Log.Info("Balance test state is " + testState);
            if (testState == TestFlow.LoadSceneCallback_AfterDelay && Spawner.Available)
            {
                // Run is entered on a later turn of the world's context, not within this frame.
                World.Context.Post(response =>
                {
                    TestState = TestFlow.Run;
                }, null);
            }

            if (testState == TestFlow.LoadSceneCallback && Spawner.Available)
            {
                StartAutoMode();

                Fight.FightOverEvent += new EventHandler<FightOverEventArgs>(BalanceTestComponent_FightOverEvent);

                GameObject tweenGroup = World.Root.Find("FightUI (Tweak)").Find("Fight_UI_ThreeChar");
                // Only logs which of the HUD, FightLost and FightWon objects the group holds;
                // nothing is changed.
                for (int i = 0; i < tweenGroup.ChildrenCount; ++i)
                {
                    if (tweenGroup.Children.ElementAt(i).Name == "FRM_HUD_ThreeCharacter(Clone)")
                    {
                        Ixtarex.Log.Info("TEST: HUD Found");                        
                    }
                    else if (tweenGroup.Children.ElementAt(i).Name == "FightLost")
                    {
                        Ixtarex.Log.Info("TEST: Fight Lost Found");
                        
                    }
                    else if (tweenGroup.Children.ElementAt(i).Name == "FightWon")
                    {
                        Ixtarex.Log.Info("TEST: Fight Won Found");
                        
                    }
                }

                ResetScenes(TestsToRun.Data.GetValueOrDefault(CurrentTest.Id.ToString()));

                TestState = TestFlow.LoadSceneCallback_AfterDelay;
            }

            // We wait until TestBegin
            if (!this.testRunning)
                return;

            // While in LoadingLevel, returns until the string form of every member's champion
            // HeroID matches a hero the profile holds.
            if (testState == TestFlow.LoadingLevel && PlayerProfileComponent.Instance != null && PlayerProfileComponent.Instance.Heroes != null && World.CurrentLevelPath != null)
                if (CurrentTest.Members != null && PlayerProfileComponent.Instance.Heroes != null && World.CurrentLevelPath != null)
                    foreach (TestDefinition.DataAndInstance member in CurrentTest.Members)
                        if (PlayerProfileComponent.Instance.Heroes.Find(hero => hero.HeroID == "" + member.Champion.HeroID) == null)
                            return;

            // Also wait until the game starts
            if (testtimeout.ElapsedMilliseconds < 3000)
                return;

            // Integer division gives whole seconds: 30999 ms gives 30, which is not over
            // DefaultTimeOut (30), so the timeout fires from 31000 ms.
            if (testtimeout.ElapsedMilliseconds / 1000 > DefaultTimeOut)
            {
                TestState = TestFlow.Final_Cleanup | TestFlow.TimeoutFlag;

                fightReady = partyReady = false;
                testRunning = false;
            }
        }
        
        /// <summary>
        /// Fight-over events with no winning faction are ignored.
        /// </summary>
        private void BalanceTestComponent_FightOverEvent(object sender, FightOverEventArgs e)
        {
            if (e.WinningFaction != null)
            {                
                TestEnd(e.WinningFaction, e.ObjectiveCompleted);
            }
        }

        /// <summary>
        /// Acts once per test, because clearing testRunning makes later calls do nothing. The
        /// winner, the objective's winFaultTolerance (0 when there is no objective) and the timeout
        /// flag go to the result, and testtimeout restarts to time the 2 s end wait.
        /// </summary>
        private void TestEnd(FactionComponent winner, ObjectiveComponent objective, bool timeout = false)
        {
            if (testRunning)
            {
                Ixtarex.Log.Info("TEST: TEST END FIGHT END CALLED FRM FACTION OBJECT");

                testRunning = false;

                waitingForEnd = true;

                CurrentTestResult.SetWinner(winner, objective != null ? objective.winFaultTolerance : 0, timeout);
                testtimeout.Restart();
            }
        }

        private void CleanUpLingeringCallbacks()
        {
            // Remove ourselves from the callbacks list
            Fight.FightOverEvent -= BalanceTestComponent_FightOverEvent;
        }

        /// <summary>
        /// The status comes from the end screens. An inactive FightWon means LOSS; otherwise an
        /// inactive FightLost means VICTORY; when both are active the status is left unchanged.
        /// </summary>
        private void RecordTestResult()
        {
            if (!GameObject.Find("FightWon").Active)
                CurrentTestResult.Status = FightOverEventArgs.Result.LOSS;
            else if (!GameObject.Find("FightLost").Active)
                CurrentTestResult.Status = FightOverEventArgs.Result.VICTORY;
            
            // The level's fight must be over on entry. Otherwise this throws before
            // Output.AddResult, and the fight is not recorded.
            if (Fight == null || !Fight.FightOver)
                throw new Exception("Test should not end game. TEST IS INVALID.");

            var endTimelineTween = Fight.GameObject.Find("FightResult(Tweak)");
            endTimelineTween.Enabled = false;

            // Failures while scoring are logged and skipped, so the result is still added and
            // saved below.
            try
            {
                // Party is keyed by the string form of the test's ChampionsListID.
                CurrentTestResult.Party["" + CurrentTest.ChampionsListID] = CurrentTest.Members;

                bool teamAWon = CurrentTestResult.Status == FightOverEventArgs.Result.VICTORY;

                // ResultStats[0] scores a victory and ResultStats[1] a defeat. The float
                // multiplier from the first ArenaRewardsSettings row is truncated to int before
                // multiplying, so a score of 10 with a multiplier of 1.5 gives 10 * 1 = 10.
                CurrentTestResult.Score = (teamAWon ? tests[CurrentTest.Id].ResultStats[0] : tests[CurrentTest.Id].ResultStats[1]);
                CurrentTestResult.Score = CurrentTestResult.Score * (int)(float)Data.Entries("ArenaRewardsSettings").First().GetValue<float>(teamAWon ? "arenaRatingMultiWin" : "arenaRatingMultiLoose");

                // The level of the profile's first hero and its BonusPoints are stored as vars,
                // and an error is logged when that level is below the points.
                int level = PlayerProfileComponent.Instance.Heroes[0].Level;
                int bpoints = PlayerProfileComponent.Instance.Get<int>("BonusPoints");

                if (level < bpoints)
                    Ixtarex.Log.Error("~~~~~ FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE FIRE");

                CurrentTestResult.Vars["Heroes by Level"] = level;
                CurrentTestResult.Vars["Hero Score"] = bpoints;
            }
            catch (Exception ex)
            {
                Ixtarex.Log.Error("Exception while trying to record the result of the fight for balance test: " + ex);
            }

            // The fight is a run of the test: it is recorded, and the result takes its team from it.
            CurrentTest.Results.Add(new TestDefinition.ResultEntry(CurrentTestResult.Status == FightOverEventArgs.Result.VICTORY ? ResultType.Victory : ResultType.Defeat, testtimeout.Elapsed, DefaultTimeScale));
            CurrentTestResult.SaveRunResults(CurrentTest);
            Output.AddResult(CurrentTestResult);
            SaveResults();
        }

        /// <summary>
        /// Writes the results recorded so far (ResultsForSave, as JSON) to outputFileName in the
        /// program's outputDirName folder; each recorded test writes them again.
        /// </summary>
        private void SaveResults()
        {
            outputdir = System.IO.Path.Combine(GameApplication.Instance.RootPath, outputDirName);
            filename = System.IO.Path.Combine(outputdir, outputFileName);
            // CreateDirectory does nothing when the folder already exists, and WriteAllText
            // replaces the file on each call.
            System.IO.Directory.CreateDirectory(outputdir);
            System.IO.File.WriteAllText(filename, Newtonsoft.Json.JsonConvert.SerializeObject(Output.ResultsForSave, Newtonsoft.Json.Formatting.Indented));
            Ixtarex.Log.Info("TEST: BALANCE: results written to " + filename);
        }

        /// <summary>
        /// Builds a new enumerator over the same mapping OnStart uses, positioned before the first
        /// test.
        /// </summary>
        void ResetScenes(TestToRunEntry row)
        {
            scenes = TestsToRun.Select(entry => Tests.List.Find(test => test.Id.ToString() == entry.TestId)).GetEnumerator();
        }

        void RegisterChampion(ChampionDefinition member)
        {
        }

        /// <summary>
        /// Inserts the SkillID of the member's first SkillComponent into Output.SkillStats.
        /// </summary>
        void RecordPartySkill(TestDefinition.DataAndInstance member)
        {
            Output.SkillStats.Insert(member.Instance.GetComponent<SkillComponent>(true).SkillData.SkillID);
        }

        /// <summary>
        /// Pairs with UnregisterSkill, which removes the same handler.
        /// </summary>
        void RegisterSkill(SkillComponent skill)
        {
            skill.OnSkillActivation += Skill_OnStartSkill;
        }

        /// <summary>
        /// Same as RecordPartySkill.
        /// </summary>
        void RecordMemberSkill(TestDefinition.DataAndInstance member)
        {
            Output.SkillStats.Insert(member.Instance.GetComponent<SkillComponent>(true).SkillData.SkillID);
        }

        void RegisterMember(TestDefinition.DataAndInstance member)
        {
            var owner = member.Instance.GetComponent<CharacterComponent>(true);

            // The handler treats the sender of each event as the attacker.
            owner.DamageDealtEvent += Character_DamageDealtEvent;
            // Damage events use the first CharacterComponent found recursively, while reporting
            // uses the one on the member's object or among its immediate children; these can be
            // different objects.
            AddReportForCharacter(member.Instance.Children.Prepend(member.Instance).Select(child => child.GetComponent<CharacterComponent>()).FirstOrDefault(c => c != null));
        }

        void UnregisterSkill(SkillComponent skill)
        {
            skill.OnSkillActivation -= Skill_OnStartSkill;
        }

        /// <summary>
        /// Template errors reported to this handler are ignored, since every callback is empty.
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

    /// <summary>
    /// The balance test's states, in the order a test goes through them. TimeoutFlag is added to
    /// a state entered because the test timed out.
    /// </summary>
    enum TestFlow
    {
        Idle = 0,
        LoadingLevel = 1,
        LoadSceneCallback = 2,
        LoadSceneCallback_AfterDelay = 3,
        Run = 4,
        Final_Cleanup = 5,
        /// <summary>
        /// 0x100 lies above every state value, so OR-ing it in still lets the state be read back as
        /// value &amp; ~TimeoutFlag.
        /// </summary>
        TimeoutFlag = 0x100,
    }

    /// <summary>
    /// An error that stops the balance test.
    /// </summary>
    class BalanceTestException : Exception
    {
        public BalanceTestException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Marks the balance test's dummy object.
    /// </summary>
    class Dummy : Component
    {
    }
}
