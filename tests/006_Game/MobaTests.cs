using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Issue 28's MOBA parts (job 5): the towers of the level and a champion's kill, through the
    /// game's components on objects of the running level and the match server.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class MobaTests
    {
        readonly EngineFixture fixture;

        public MobaTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        const string Tower = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Tower"", ""Components"": [
  { ""$entries"": [ ""TransformComponent|TypeName"" ] },
  { ""$entries"": [ ""CharacterComponent|TypeName"" ], ""HeroID"": ""Knight"", ""CharacterType"": ""MobaBuilding"" },
  { ""$entries"": [ ""StatsComponent|TypeName"" ] }, { ""$entries"": [ ""HealthComponent|TypeName"" ] },
  { ""$entries"": [ ""BuffComponent|TypeName"" ] }, { ""$entries"": [ ""TowerComponent|TypeName"" ] } ] } }";

        [Fact]
        public void ATowerHoldsBackTheFightsActivationAndLosesItsInvulnerabilityWhenTheFightIsOver()
        {
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            GameObject sides;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), null);
            FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>(), blue = sides.Find("Blue").GetComponent<FactionComponent>();
            Component fight = sides.Components.First(c => c.GetType().Name == "FightManagerComponent");
            fight.GetType().GetProperty("PlayerFaction").SetValue(fight, red);
            fight.GetType().GetProperty("EnemyFaction").SetValue(fight, blue);
            sides.Parent = fixture.World.LevelComponents;
            CharacterComponent foe = GameJoin.SpawnKnight(new Vector3(3f, 0f, 0f));
            GameJoin.Call(foe, "SetFaction", blue);
            blue.AddCharacter(foe);
            GameObject tower = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Tower)), "Tower.template"), fixture.World.Root);
            BuffComponent buffs = tower.GetComponent<BuffComponent>();
            bool Invulnerable() => buffs.Buffs.Keys.Any(buff => buff.Id == "Invulnerable");
            // The tower's handler runs before this one, which the fight's end raises last.
            bool over = false;
            EventHandler<EventArgs> ended = (sender, e) => over = true;
            var overEvent = fight.GetType().GetEvent("FightOverEvent");
            try
            {
                fixture.RunFrames(2);
                var blockers = (IEnumerable<GameObject>)fight.GetType().GetProperty("ActivationBlockers").GetValue(fight);
                Assert.Contains(tower, blockers);
                buffs.BroadcastAddBuffToInstance("Invulnerable", null, null);
                Assert.True(Invulnerable());
                overEvent.AddEventHandler(fight, Delegate.CreateDelegate(overEvent.EventHandlerType, ended, ended.GetType().GetMethod("Invoke")));

                // The enemy side's last character dies: the fight is over, the tower can be hit.
                foe.Health.Kill();
                Online.Until(fixture, () => over);
                Assert.False(Invulnerable());
            }
            finally
            {
                tower.Destroy();
                foe.GameObject.Destroy();
                sides.Destroy();
            }
        }

        [Fact]
        public void AChampionKilledOnTheMatchServerGivesItsKillerTheChampionGoldWithFirstBloodAndItsSideTheExperience()
        {
            using (var network = new ServerAndClient(fixture))
            {
                string file = GameApplication.FindDataFile("Characters/Factions.template");
                GameObject sides;
                using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                    sides = network.ServerWorld.Instantiate(World.ReadTemplate(stream, file), network.ServerWorld.Root);
                file = GameApplication.FindDataFile("Characters/Knight.template");
                var knights = Enumerable.Range(0, 2).Select(i =>
                {
                    using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                        return network.ServerWorld.Instantiate(World.ReadTemplate(stream, file), network.ServerWorld.Root).GetComponent<CharacterComponent>();
                }).ToList();
                var places = new List<MultiplayerComponent.TeamInfos> { new MultiplayerComponent.TeamInfos { NumberOfPlayers = 1 }, new MultiplayerComponent.TeamInfos { NumberOfPlayers = 1 } };
                var client = new GameObject("Moba", new MultiplayerComponent { MultiplayerTeamsInfo = places }) { Parent = network.ClientWorld.LevelComponents };
                var match = new MultiplayerComponent { MultiplayerTeamsInfo = places, FillGameWithBots = true, GraceDelayTimeToJoinRoom = 100, DelayForHeroSelectionMS = 100, CountdownBeforeStartingMS = 100 };
                var mobaData = new MOBADataComponent();
                var gains = (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.MOBAResourceDistributorComponent"));
                var level = new GameObject("Moba", match, mobaData, gains) { Parent = network.ServerWorld.LevelComponents };
                fixture.RunFramesUntil(() => match.IsGameStarted && mobaData.Levels != null, 1000);
                List<PlayerComponent> players = match.Players.ToList();
                FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>(), blue = sides.Find("Blue").GetComponent<FactionComponent>();
                players[0].CharacterObject = knights[0].GameObject;
                players[0].Faction = red;
                // The blue side's champion.
                CharacterComponent champion = knights[1];
                players[1].CharacterObject = champion.GameObject;
                players[1].Faction = blue;
                GameJoin.Call(champion, "SetFaction", blue);
                champion.CharacterType = CharacterType.Champion;
                int gold = players[0].Gold, xp = players[1].XP;
                try
                {
                    champion.Health.ApplyDamage(new Damage { Amount = 1e6f, Inflictor = knights[0].GameObject });
                    // The table's row: 100 gold at the 200 % cap, 50 first-blood gold; 50 % of the
                    // champion's level's 30 XP, at the cap too, to the champion's side.
                    Assert.Equal(gold + 250, players[0].Gold);
                    Assert.Equal(xp + 30, players[1].XP);
                }
                finally
                {
                    knights.ForEach(knight => knight.GameObject.Destroy());
                    level.Destroy();
                    client.Destroy();
                    sides.Destroy();
                }
            }
        }
    }
}
