/*
 * Checks what the launcher started: the game definition holds a levels component, Level1 with its
 * Player plays in the fixture world, and each frame updates components in scene order. It also
 * checks that ApplicationArguments.Parse fills GameApplication.Arguments from a command line and
 * keeps the words it does not know.
 */
using System;
using System.Linq;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class StartTests
    {
        readonly EngineFixture fixture;

        public StartTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void LauncherPlaysTheFirstLevelAndEachFrameUpdatesInSceneOrder()
        {
            // The definition names the level; the launcher loaded it into the world, which plays.
            Assert.NotNull(fixture.App.GameDefinition.FindComponent(c => c is LevelsComponent));
            // The first level is a direct child of Root, so Find takes its bare name.
            GameObject level = fixture.World.Root.Find("Level1");
            Assert.NotNull(level.Find("Player"));
            Assert.True(fixture.World.IsRunning);

            var first = new GameObject("First") { Parent = level };
            var second = new GameObject("Second") { Parent = level };
            RecordingComponent.Calls.Clear();
            // Components are added in the reverse of their objects' order. The updates below still
            // follow the scene order, first before second, in each of the two frames.
            second.AddComponent(new RecordingComponent { Tag = "second" });
            first.AddComponent(new RecordingComponent { Tag = "first" });
            int frames = fixture.World.TotalFrames;

            fixture.RunFrames(2);

            // TotalFrames counts turned frames, so two frames raise it by exactly 2.
            Assert.Equal(frames + 2, fixture.World.TotalFrames);
            Assert.Equal(new[] { "first:update", "second:update", "first:update", "second:update" },
                RecordingComponent.Calls.Where(call => call.EndsWith(":update")));
            first.Destroy();
            second.Destroy();
        }

        [Fact]
        public void CommandLineFillsTheArgumentFieldsAndKeepsTheRest()
        {
            // The option names match without regard to case ("-level" fills Level). "-Headless"
            // takes no value and sets true, "7000" becomes an int, and "embedded" becomes the enum
            // value Embedded.
            var arguments = ApplicationArguments.Parse(new GameApplication.Arguments(),
                new[] { "-level", "Arena", "-Headless", "-Port", "7000", "-ServerLocation", "embedded", "extra" });

            Assert.Equal("Arena", arguments.Level);
            Assert.True(arguments.Headless);
            Assert.Equal(7000, arguments.Port);
            Assert.Equal(ClientComponent.ServerLocation.Embedded, arguments.ServerLocation);
            Assert.Equal(new[] { "extra" }, arguments.Args);
            // An option at the end with no value after it throws ArgumentException.
            Assert.Throws<ArgumentException>(() => ApplicationArguments.Parse(new GameApplication.Arguments(), new[] { "-Level" }));
        }
    }
}
