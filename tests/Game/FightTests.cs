using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The fights of the shipped levels as the program joins them (the first mission's, the balance test's).
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class FightTests
    {
        readonly EngineFixture fixture;

        public FightTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            Online.Until(fixture, () => GameDatabase.Instance.Heroes.Any(hero => hero.HeroID == "Knight"));
        }

        /// <summary>
        /// In the first mission the player's slash from the skill key hits the foe that stands in its reach in front
        /// of the knight.
        /// </summary>
        [Fact]
        public void ThePlayersSlashFromTheSkillKeyHitsTheFoeInReachInFront()
        {
            GameApplication.Instance.Args.Headless = false;
            try
            {
                fixture.World.LoadLevel("mission1.level");
                fixture.RunFrames(1);
                CharacterComponent knight = fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Single(c => c.GameObject.Name == "PlayerKnight");
                CharacterComponent foe = fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Single(c => c.Faction.GameObject.Name == "Foes");
                float hit = 0f;
                foe.Health.DamageReceivedEvent += (sender, e) => hit += e.Inflictor == knight.GameObject ? e.Amount : 0f;
                foe.GameObject.WorldPosition = knight.Position + knight.GameObject.WorldRotation * Vector3.Front * 1.96f;
                for (int press = 0; press < 2; press++)
                {
                    InputManager.KeyboardEvent(true, (int)Keyboard.Key.Q);
                    fixture.RunFrames(2);
                    InputManager.KeyboardEvent(false, (int)Keyboard.Key.Q);
                    fixture.RunFrames(1);
                }
                Assert.True(hit > 0f);
            }
            finally
            {
                GameApplication.Instance.Args.Headless = true;
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        /// <summary>
        /// A hit on a shielded knight tells what its shield soaked: the whole of one the shield takes, the shield's
        /// rest of one that goes through.
        /// </summary>
        [Fact]
        public void AHitTellsWhatTheShieldSoakedOfIt()
        {
            CharacterComponent knight = GameJoin.SpawnKnight(Vector3.Zero);
            fixture.RunFrames(1);
            try
            {
                var hits = new System.Collections.Generic.List<DamageReceivedEventArgs>();
                knight.Health.DamageReceivedEvent += (sender, e) => hits.Add(e);
                GameJoin.Call(knight.GameObject.GetComponent<ShieldComponent>(), "AddHealthShield", 50f, null, null, (System.Action<GameObject, float>)((o, left) => { }));
                knight.Health.ApplyDamage(new Damage { Amount = 30f });
                knight.Health.ApplyDamage(new Damage { Amount = 30f });
                Assert.Equal(new[] { 0f, 10f }, hits.Select(e => e.Amount));
                Assert.Equal(new[] { 30f, 20f }, hits.Select(e => e.DamageAmountSoakedByShield));
            }
            finally
            {
                knight.GameObject.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// In a mission the player's party (the level's main party spawner's) are the player's characters and the foes
        /// enemies, once their spawner has given them their side: the HUD's health bars keep those roles, the player's
        /// characters' as champions'.
        /// </summary>
        [Fact]
        public void InAMissionThePlayersPartyArePlayersCharactersWithChampionsBarsAndTheFoesEnemies()
        {
            try
            {
                fixture.World.LoadLevel("mission2.level");
                fixture.RunFrames(1);
                var hud = fixture.World.Root.GetComponent<HudHealthBarsComponent>(true);
                var bars = new System.Collections.Generic.Dictionary<GameObject, HudHealthBarsComponent.HealthBarUpdateInfo>();
                hud.HealthBarInfoChangedEvent += (sender, e) => bars[e.Owner] = e.UpdateInfo;
                var characters = fixture.World.Root.GetComponentsInChildren<CharacterComponent>().ToList();
                foreach (CharacterComponent character in characters)
                    character.Health.ApplyDamage(new Damage { Amount = 1f });
                fixture.RunFrames(1);
                Assert.Contains(characters, c => c.Faction.GameObject.Name == "Foes");
                foreach (CharacterComponent character in characters)
                {
                    bool party = character.Faction.GameObject.Name == "HEROES";
                    Assert.Equal(party ? CharacterRole.Player : CharacterRole.Enemy, character.Role);
                    Assert.Equal(character.Role, bars[character.GameObject].CharacterRole);
                    Assert.True(!party || bars[character.GameObject].HealthBarType == HudHealthBarsComponent.HealthBarType.Champion);
                }
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        /// <summary>
        /// The balance test runs each test its list names, each in its own load of its level, and its results tell each
        /// test's description and expected result from its row.
        /// </summary>
        [Fact]
        public void TheBalanceTestRunsEachTestOfItsListAndItsResultsTellEachTestsDescriptionAndExpectedResult()
        {
            GameStartTests.Launch(1500, "-Level", "BalanceTest");
            var tests = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "balance", "__output")))["Runs"]["Test"]["Tests"];
            Assert.Equal(new[] { "Plain", "Again" }, new[] { "Test.1", "Test.2" }.Select(id => (string)tests[id]["Description"]));
            Assert.Equal("Win", (string)tests["Test.2"]["Expected"]);
            Assert.Equal(20, (int)tests["Test.2"]["Score"]);
        }
    }
}
