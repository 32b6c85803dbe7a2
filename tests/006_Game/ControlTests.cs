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
