using System.Linq;
using Game.Util;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's tables, read from the shipped data file (Data/GameDatabase.tab) by the game
    /// definition's GameDatabase through its table loaders.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class GameDatabaseTests
    {
        readonly EngineFixture fixture;

        public GameDatabaseTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// Gives null until the hero table has loaded, which is why the tests wait on it before
        /// reading.
        /// </summary>
        static HeroData Hero(string id)
        {
            return GameDatabase.Instance.GetHeroDefinition(id);
        }

        [Fact]
        public void TablesAreReadFromTheShippedDataFileAndLookedUpById()
        {
            Online.Until(fixture, () => Hero("Knight") != null);

            GameDatabase database = GameDatabase.Instance;
            Assert.Equal("Warrior", Hero("Knight").StatsTable);
            Assert.Equal(Element.Water, Hero("Archer").Element);
            Assert.Contains(database.Buffs, buff => buff.Id == "Stun");
            Assert.Equal("Ultimate", database.Skills["Knight_Super"].Category);
            Assert.Contains("Combat", database.CombatEquationIDs);
            Assert.Equal("hint.elements.title", GameDatabase.LoadingHints.Hints["Elements"].Title);
            // The skill-ups, by champion: a Knight's Whirlwind at level 1 takes its row's SkillLevel1 cooldown speed.
            var knight = new HeroDef { HeroID = "Knight", Element = "Fire", Skillups = new System.Collections.Generic.Dictionary<string, SkillInstance> { { "Whirlwind", new SkillInstance { Level = 1 } } } };
            // The expected 0.8 is the cooldown speed from the Knight's Whirlwind row at level 1,
            // read back from PreCombatStats after both calls.
            database.SetHeroStats(knight, true);
            database.SetSkillUps(knight);
            Assert.Equal(0.8f, knight.PreCombatStats.SkillCooldownSpeed);
        }

        [Fact]
        public void ACrmChangeToARowIsSeen()
        {
            Online.Until(fixture, () => Hero("Knight") != null);
            JToken standard = fixture.Services.CrmSections["standard"];
            fixture.Services.CrmSections["standard"] = new JObject { { "crm", new JObject() }, { "game_parameters", new JObject {
                { "Champions", new JObject { { "Row", 1 }, { "AddedOrUpdatedColumnValues", new JObject { { "4", "Tank" } } } } } } } };
            var crm = GameJoin.Game(fixture).GetComponent<GameCrmComponent>();
            try
            {
                // The changed row lands asynchronously, so the next line polls instead of
                // asserting at once.
                crm.LoadCrmConfig();

                Online.Until(fixture, () => Hero("Knight").StatsTable == "Tank");
                // The Archer's row is untouched by the change.
                Assert.Equal("Ranger", Hero("Archer").StatsTable);
            }
            finally
            {
                // Restoring the section alone is not enough: the CRM config is reloaded and the
                // server database reapplied, and the test then waits until the Knight reads
                // "Warrior" again, so later tests see the shipped values.
                fixture.Services.CrmSections["standard"] = standard;
                crm.LoadCrmConfig();
                Database.Load(GameDatabase.Instance.ServerDatabasePath).ApplyChanges(null);
                Online.Until(fixture, () => Hero("Knight").StatsTable == "Warrior");
            }
        }

        [Fact]
        public void AMalformedEquationIsReportedAndNotKept()
        {
            // A GUID-named folder keeps runs from clashing, and the finally block deletes it
            // recursively.
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "equations-" + System.Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Broken"), "# two operators in a row\nAttacker_Attack * * Ratio\nRatio = 1.5\n");
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Fine"), "Attacker_Attack * Ratio\nRatio = 1.5\n");
            try
            {
                // The equation type is looked up by name in the game's assembly, and its static
                // method is called with the equation name and its folder.
                var find = typeof(GameDatabase).Assembly.GetType("Game.Util.Equation").GetMethod("FindInResource");
                // Capture collects the log entries for the broken file's path while the call runs;
                // the call must give null, and exactly one Error entry must be logged.
                var reported = global::Tests.Logs.LogFacadeTests.Capture(folder + "/Broken", () => Assert.Null(find.Invoke(null, new object[] { "Broken", folder })));
                Assert.Equal(Ixtarex.Logs.LogLevel.Error, Assert.Single(reported).Level);
                // Its well-formed neighbour in the same folder is read.
                Assert.NotNull(find.Invoke(null, new object[] { "Fine", folder }));
            }
            finally
            {
                System.IO.Directory.Delete(folder, true);
            }
        }
    }
}
