using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Rules of the game's presentation and online play, through the program's start.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class S19SGTests : IDisposable
    {
        static readonly Assembly Game = typeof(PlayerProfileComponent).Assembly;

        readonly EngineFixture fixture;
        readonly List<GameObject> added = new List<GameObject>();

        public S19SGTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            Online.Until(fixture, () => GameDatabase.Instance.Heroes.Any(hero => hero.HeroID == "Knight"));
        }

        [Fact]
        public void AFoesHealthBarFollowsTheLevelsEnemySettingAndAnAllysItsAllySetting()
        {
            // The level shows its allies' bars always and its enemies' never.
            added.Add(Online.Add(fixture, "LevelParameters", New("LevelParametersComponent",
                ("ShowAllyHPBars", HudHealthBarsComponent.HPBarVisibility.Always), ("ShowEnemyHPBars", HudHealthBarsComponent.HPBarVisibility.Never))));
            string file = GameApplication.FindDataFile("Characters/Factions.template");
            GameObject sides;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                sides = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            added.Add(sides);
            FactionComponent red = sides.Find("Red").GetComponent<FactionComponent>(), blue = sides.Find("Blue").GetComponent<FactionComponent>();
            red.enemies = new List<FactionComponent> { blue };
            blue.enemies = new List<FactionComponent> { red };
            var hud = new HudHealthBarsComponent();
            GameObject Side(string faction)
            {
                var spawn = (CharacterSpawnInfo)Activator.CreateInstance(typeof(CharacterSpawnInfo), true);
                spawn.Faction = faction;
                var character = new CharacterComponent { HeroID = "Knight", SpawnInfo = spawn };
                typeof(CharacterComponent).GetProperty("IsPlayer").SetValue(character, true);
                GameObject knight = Online.Add(fixture, "Knight", character, new StatsComponent(), new HealthComponent { Max = 100, Amount = 100 }, new BuffComponent());
                added.Add(knight);
                return knight;
            }
            Component topDown = New("TopDownCameraComponent", ("InitialPositionOffset", new Vector3(0, 10, -10)), ("InitialRotation", Quaternion.Identity));
            GameJoin.Call(topDown, "SetTargetToFollow", Side("Red"));
            added.Add(Online.Add(fixture, "TopDownCamera", New("CameraAnimatorComponent"), new CameraComponent(), topDown));
            added.Add(Online.Add(fixture, "Hud", New("MainCharacterManagerComponent"), hud));
            GameObject foe = Side("Blue"), ally = Side("Red");
            hud.RegisterCharacter(foe);
            hud.RegisterCharacter(ally);
            var visible = new Dictionary<GameObject, bool>();
            hud.HealthBarInfoChangedEvent += (sender, e) => visible[e.Owner] = e.HealthBarVisible;

            foe.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 10 });
            ally.GetComponent<HealthComponent>().ApplyDamage(new Damage { Amount = 10 });
            fixture.RunFrames(1);
            Assert.False(visible[foe]);
            Assert.True(visible[ally]);
        }

        public void Dispose()
        {
            for (int i = added.Count - 1; i >= 0; i--)
            {
                added[i].Enabled = false;
                added[i].Destroy();
            }
        }

        static Component New(string type, params (string Name, object Value)[] values)
        {
            var component = (Component)Activator.CreateInstance(Game.GetType("Game." + type, true));
            foreach (var (name, value) in values)
                component.GetType().GetProperty(name).SetValue(component, value);
            return component;
        }
    }
}
