using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The balance test: the launcher run as a program of its own on the shipped BalanceTest level,
    /// against the online services stand-in; the debug components that set up a test fight.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class BalanceTests
    {
        readonly EngineFixture fixture;

        public BalanceTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void TheBalanceTestLoadsItsTestDefinitionsFightSpawnsItsPartyAndWritesTheResultsOnceTheFightIsOver()
        {
            // The README's 600 frames: the knight's slashes hit at most once a second (its sequence's Skill Event), and the
            // results are written 2 s after the fight's end is told, itself 2 s after the fight ends.
            string log = GameStartTests.Launch(600, "-Level", "BalanceTest");

            Assert.Contains("World: loading the level " + Path.Combine(AppContext.BaseDirectory, "Data", "BalanceFight.level"), log);
            Assert.Contains("BalanceTest: Going to state Run", log);
            Assert.Contains("The fight is over: ", log);
            Assert.Contains("TEST: BALANCE: results written to " + Path.Combine(AppContext.BaseDirectory, "balance", "__output"), log);
            // The score: the test's ResultStats (10 a win, 5 a loss) times the arena rating multiplier (2 a win, 1 a loss).
            var test = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "balance", "__output")))["Runs"]["Test"]["Tests"]["Test.1"];
            // The party's knight kills the dummy: a win, 10 times the win's multiplier 2.
            Assert.Equal(20, (int)test["Score"]);
            // The new player's profile holds its servant hero, whose level the Score step records.
            Assert.Equal(0, (int)test["Vars"]["Heroes by Level"]);
            // The fight's end counts as the test's attempt; the results name the side that won.
            Assert.Equal(1, (int)test["Attempts"]);
            Assert.Equal("Ally", (string)test["Winner"]);
            // The dummy's whole health is counted as the party's damage, and each use of the knight's slash.
            Assert.Equal(1200f, (float)test["Damage"]["HEROES"]);
            Assert.True((int)test["Skill"]["Slash"] >= 12);
            // The fight is the test's recorded run: the result tells its team, the row's BalanceTeam (its knight, no gear).
            Assert.Equal("Knight", (string)test["Team"].Single()["Id"]);
            Assert.Empty(test["Team"].Single()["Gear"]);
        }

        [Fact]
        public void AMemberWhoseTeamRowNamesAChampionTheGamesTablesHoldNoneOfStillGetsItsReportRow()
        {
            GameJoin.Game(fixture);
            Database.Table team = Database.Load(GameDatabase.Instance.ServerDatabasePath).FindTable("BalanceTeam");
            var row = new Data.ChampionDefinition(new Data.ElementInfos(team, new object[] { "Squire", "1", "1" }));
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero);
            try
            {
                // The row is the spawned knight's, with no hero's stars to read.
                var member = new Output.TeamMember(row, knight.GameObject);
                Assert.Equal("Knight", member.Id);
                Assert.Equal(0, member.Tier);
            }
            finally
            {
                knight.GameObject.Destroy();
            }
        }

        static GameObject Make(string component, GameObject parent, EngineFixture fixture)
        {
            string template = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": """ + component + @""", ""Components"": [ { ""$entries"": [ """ + component + @"|TypeName"" ] } ] } }";
            return fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(template)), component + ".template"), parent);
        }

        [Fact]
        public void TheDebugSpawnerSpawnsThePlaygroundsPlayerPartyAndEnemyParty()
        {
            GameJoin.Game(fixture);
            try
            {
                // The playground's two party spawners wait (no spawn on start) for its debug spawner.
                fixture.World.LoadLevel("Playground");
                fixture.RunFrames(1);
                Assert.Equal(new[] { new Vector3(6f, 0f, 8f), new Vector3(14f, 0f, 6f) },
                    fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Select(c => c.Position).OrderBy(p => p.X));
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        [Fact]
        public void TheAutomatedTestsTellTheirRunnerToStartOnceThePlayersCharacterIsFollowedAndForResultsOnceItIsGone()
        {
            GameJoin.Game(fixture);
            GameObject level = Make("MainCharacterManagerComponent", fixture.World.LevelComponents, fixture);
            Component manager = level.Components.First(c => c.GetType().Name == "MainCharacterManagerComponent");
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero);
            Make("AutomatedTestsComponent", level, fixture);
            try
            {
                using (var runner = new TcpClient("127.0.0.1", 8001))
                {
                    var reader = new StreamReader(runner.GetStream());
                    string Line() { var line = reader.ReadLineAsync(); Online.Until(fixture, () => line.IsCompleted); return line.Result; }
                    GameJoin.Call(manager, "Attach", knight);
                    Assert.Equal("starttest", Line());
                    GameJoin.Call(manager, "Detach");
                    Assert.Equal("results", Line());
                }
            }
            finally
            {
                knight.GameObject.Destroy();
                level.Destroy();
            }
        }

        [Fact]
        public void TheBotTestRunsTheProfilesMissionRequestAndLeavesNoRequestForTheNextStart()
        {
            GameJoin.Game(fixture);
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            GameMode mode = GameManager.GameMode;
            TrackingComponent tracking = fixture.World.Root.GetComponent<TrackingComponent>(true);
            bool tracked = tracking != null && tracking.Enabled;
            profile.Set("BalanceTestTaskRequest", 2);
            GameObject bot = null;
            try
            {
                bot = Make("BotTestComponent", fixture.World.LevelComponents, fixture);
                fixture.RunFrames(1);
                Assert.Equal(GameMode.Scenario, GameManager.GameMode);
                Assert.Equal(4, profile.Get<int>("BalanceTestTaskRequest"));
            }
            finally
            {
                bot?.Destroy();
                GameManager.GameMode = mode;
                if (tracked)
                    tracking.Enabled = true;
            }
        }
    }
}
