using System;
using System.IO;
using System.Linq;
using System.Text;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Issue 28's MOBA parts (job 5): the towers of the level, through the game's components on
    /// objects of the running level.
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
            try
            {
                fixture.RunFrames(2);
                var blockers = (System.Collections.Generic.IEnumerable<GameObject>)fight.GetType().GetProperty("ActivationBlockers").GetValue(fight);
                Assert.Contains(tower, blockers);
                buffs.BroadcastAddBuffToInstance("Invulnerable", null, null);
                Assert.True(Invulnerable());

                // The enemy side's last character dies: the fight is over, the tower can be hit.
                foe.Health.Kill();
                Online.Until(fixture, () => !Invulnerable());
            }
            finally
            {
                tower.Destroy();
                foe.GameObject.Destroy();
                sides.Destroy();
            }
        }
    }
}
