using System.IO;
using System.Linq;
using System.Text;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Skill zones told to a skill's sequence: a character bearing a zone skill made in the running
    /// level from a template, once the game's tables are loaded (as SkillTests do).
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class S18NTests
    {
        readonly EngineFixture fixture;

        public S18NTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0 && GameDatabase.Instance.Heroes.Any(hero => hero.HeroID == "Knight"));
        }

        static string Here([System.Runtime.CompilerServices.CallerFilePath] string here = "")
        {
            return here;
        }

        [Fact]
        public void ASkillZoneManagerTellsTheZoneItPlacedThenItsExpiryOnceItsDurationIsOver()
        {
            string template = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Knight"",
  ""Components"": [ { ""$entries"": [ ""TransformComponent|TypeName"" ] }, { ""$entries"": [ ""StatsComponent|TypeName"" ] },
    { ""$entries"": [ ""HealthComponent|TypeName"" ] }, { ""$entries"": [ ""BuffComponent|TypeName"" ] },
    { ""$entries"": [ ""CharacterInputComponent|TypeName"" ] }, { ""$entries"": [ ""CharacterComponent|TypeName"" ], ""HeroID"": ""Knight"" },
    { ""$entries"": [ ""SkillManagerComponent|TypeName"" ], ""TargetingTemplate"": ""Default"" } ],
  ""Children"": [ { ""Name"": ""Quake"", ""Components"": [ { ""$entries"": [ ""SkillSoundComponent|TypeName"" ] },
    { ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"" },
    { ""$entries"": [ ""SkillZoneManagerComponent|TypeName"" ], ""ZoneTemplate"": """ + Path.Combine(Path.GetDirectoryName(Here()), "Zone.template") + @""" } ] } ] } }";
            GameObject knight = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(template)), "skills.template"), fixture.World.Root);
            fixture.RunFrames(1);
            try
            {
                var manager = knight.GetComponentsInChildren<Ixtarex.Engine.Component>(true).Single(c => c.GetType().Name == "SkillZoneManagerComponent");
                manager.GetType().GetProperty("Duration").SetValue(manager, new Time(0.3f));
                var heard = new System.Collections.Generic.List<string>();
                GameObject added = null, expired = null;
                float addedAt = 0f;
                System.EventHandler<ZoneAddedEventArgs> onAdded = (sender, e) => { added = (GameObject)e.GetType().GetProperty("Zone").GetValue(e); addedAt = fixture.World.TotalTime.Seconds; heard.Add("added"); };
                System.EventHandler<ZoneEventArgs> onExpired = (sender, e) => { expired = (GameObject)e.GetType().GetProperty("Zone").GetValue(e); heard.Add("expired"); };
                manager.GetType().GetEvent("OnZoneAdded").AddEventHandler(manager, onAdded);
                manager.GetType().GetEvent("OnZoneExpired").AddEventHandler(manager, onExpired);

                GameJoin.Call(manager, "PlaceZoneAtPosition", new Vector3(20, 0, 1), Vector3.Front);
                var placed = fixture.World.Root.GetComponentsInChildren<Ixtarex.Engine.Component>().Single(c => c.GetType().Name == "SkillZoneComponent");
                Assert.Equal(new[] { "added" }, heard);
                Assert.Same(placed.GameObject, added);

                Online.Until(fixture, () => heard.Count == 2);
                Assert.Equal(new[] { "added", "expired" }, heard);
                Assert.Same(placed.GameObject, expired);
                Assert.True(fixture.World.TotalTime.Seconds - addedAt >= 0.3f - 0.001f);
            }
            finally
            {
                foreach (var zone in fixture.World.Root.GetComponentsInChildren<Ixtarex.Engine.Component>())
                    if (zone.GetType().Name == "SkillZoneComponent")
                        zone.GameObject.Destroy();
                knight.Destroy();
            }
        }
    }
}
