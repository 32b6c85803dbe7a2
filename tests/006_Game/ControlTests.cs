using System;
using System.IO;
using System.Text;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Issues 26 job 6 and 28 job 1: the main character driven by the device's input, through the
    /// engine's input manager and the game's main character controls.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class ControlTests
    {
        readonly EngineFixture fixture;

        public ControlTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        const string Field = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Field"", ""Components"": [
  { ""$entries"": [ ""GameplayComponent|TypeName"" ] }, { ""$entries"": [ ""NavMeshComponent|TypeName"" ] }, { ""$entries"": [ ""GameInputManagerComponent|TypeName"" ] } ],
  ""Children"": [ { ""Name"": ""Hero"", ""Components"": [ { ""$entries"": [ ""TransformComponent|TypeName"" ] }, { ""$entries"": [ ""StatsComponent|TypeName"" ] },
    { ""$entries"": [ ""HealthComponent|TypeName"" ] }, { ""$entries"": [ ""BuffComponent|TypeName"" ] }, { ""$entries"": [ ""CharacterInputComponent|TypeName"" ] },
    { ""$entries"": [ ""CharacterComponent|TypeName"" ], ""HeroID"": ""Knight"" } ] } ] } }";

        [Fact]
        public void ASkillKeyOfTheDeviceAimsTheMainCharactersSkillAndASecondPressAttacks()
        {
            Online.Until(fixture, () => GameDatabase.Instance.Skills.Count > 0);
            GameObject level = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Field)), "Field.template"), fixture.World.Root);
            const string knight = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Knight"", ""Components"": [ { ""$entries"": [ ""TransformComponent|TypeName"" ] },
    { ""$entries"": [ ""StatsComponent|TypeName"" ] }, { ""$entries"": [ ""HealthComponent|TypeName"" ] }, { ""$entries"": [ ""BuffComponent|TypeName"" ] },
    { ""$entries"": [ ""CharacterInputComponent|TypeName"" ] }, { ""$entries"": [ ""CharacterComponent|TypeName"" ], ""HeroID"": ""Knight"" },
    { ""$entries"": [ ""SkillTargetingComponent|TypeName"" ], ""CurrentTargetMarkerEnemyTemplate"": ""VFX/SkillTargeting/CurrentTargetMarkerEnemy.template"" },
    { ""$entries"": [ ""SkillManagerComponent|TypeName"" ], ""TargetingTemplate"": ""Default"" } ],
  ""Children"": [ { ""Name"": ""Slash"", ""Components"": [ { ""$entries"": [ ""SkillSoundComponent|TypeName"" ] },
    { ""$entries"": [ ""SkillComponent|TypeName"" ], ""SkillID"": ""Knight_Basic"", ""SkillHudPosition"": ""FirstSkill"", ""TargetType"": ""Directional"" } ] } ] } }";
            GameObject hero = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(knight)), "Knight.template"), fixture.World.Root);
            var manager = (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.MainCharacterManagerComponent"));
            var fight = (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.FightManagerComponent"));
            new GameObject("Controls", manager, fight, new MainCharacterControlsComponent()) { Parent = level };
            SkillComponent skill = hero.GetComponent<SkillComponent>(true);
            int attacks = 0;
            skill.OnSkillActivation += (sender, e) => attacks++;
            // A device's run: a skill is aimed before it is triggered (a headless run aims nothing).
            GameApplication.Instance.Args.Headless = false;
            try
            {
                fixture.RunFrames(1);
                GameJoin.Call(manager, "Attach", hero.GetComponent<CharacterComponent>());
                for (int press = 1; press <= 2; press++)
                {
                    InputManager.KeyboardEvent(true, (int)Keyboard.Key.Q);
                    fixture.RunFrames(2);
                    InputManager.KeyboardEvent(false, (int)Keyboard.Key.Q);
                    fixture.RunFrames(1);
                    Assert.Equal(press == 1 ? SkillComponent.SkillState.TargetSelected : SkillComponent.SkillState.SkillIdle, skill.State);
                    Assert.Equal(press == 2, attacks > 0);
                }
            }
            finally
            {
                GameApplication.Instance.Args.Headless = true;
                level.Destroy();
                hero.Destroy();
            }
        }

        [Fact]
        public void TheMoveKeysAndAClickOfTheDeviceMoveTheMainCharacter()
        {
            GameObject level = fixture.World.Instantiate(World.ReadTemplate(new MemoryStream(Encoding.UTF8.GetBytes(Field)), "Field.template"), fixture.World.Root);
            Type managerType = typeof(CharacterComponent).Assembly.GetType("Game.MainCharacterManagerComponent");
            var manager = (Component)Activator.CreateInstance(managerType);
            var fight = (Component)Activator.CreateInstance(typeof(CharacterComponent).Assembly.GetType("Game.FightManagerComponent"));
            var controls = new MainCharacterControlsComponent();
            GameObject player = new GameObject("Controls", manager, fight, controls) { Parent = level };
            CharacterComponent hero = System.Linq.Enumerable.First(level.Children, child => child.Name == "Hero").GetComponent<CharacterComponent>();
            int moves = 0;
            EventHandler moved = (sender, e) => moves++;
            managerType.GetEvent("PlayerMovedStarted").AddEventHandler(null, moved);
            try
            {
                fixture.RunFrames(1);
                GameJoin.Call(manager, "Attach", hero);

                InputManager.KeyboardEvent(true, (int)Keyboard.Key.D);
                fixture.RunFrames(2);
                Assert.True(hero.HumanPlayerIsMoving);
                InputManager.KeyboardEvent(false, (int)Keyboard.Key.D);
                fixture.RunFrames(2);
                Assert.False(hero.HumanPlayerIsMoving);

                InputManager.MousePressEvent(true, (int)Mouse.Button.Left, 640, 360);
                fixture.RunFrames(2);
                InputManager.MousePressEvent(false, (int)Mouse.Button.Left, 640, 360);
                fixture.RunFrames(1);
                Assert.Equal(1, moves);
                Assert.True(player.GetComponent<BlackBoardComponent>().Get("MC_GOTO_CHANGED", false));
            }
            finally
            {
                managerType.GetEvent("PlayerMovedStarted").RemoveEventHandler(null, moved);
                level.Destroy();
            }
        }
    }
}
