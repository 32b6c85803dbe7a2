using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using UserInterface.Managers;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The UI's start: the launcher's menu level (Data/Menu.level) shows a movie whose root is the
    /// meta root, which builds itself once on the stage.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIStartTests
    {
        readonly EngineFixture fixture;

        public UIStartTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        [Fact]
        public void TheMenuLevelsMovieMakesTheMetaRootWhichRunsItsOrderAndLeavesWithTheLevel()
        {
            string file = GameApplication.FindDataFile("Menu.level");
            GameObject level;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                level = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            try
            {
                fixture.RunFrames(1);
                SWFComponent movie = level.Find("UI").GetComponent<SWFComponent>();

                RootMeta root = Assert.IsType<RootMeta>(movie.Stage.GetChildAt(0));
                Assert.True(root.HasBeenInitialized);
                Assert.Same(root, RootManager.Instance);
                Assert.Same(PlayerProfileComponent.Instance, root.Profile);
                Assert.Same(root.MasterBounds, root.GetChildAt(0));
                Assert.NotNull(root.MenuStack);
                Assert.NotNull(root.PopUpStack);
                Assert.NotSame(root.MenuStack, root.PopUpStack);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
            Assert.Null(RootManager.Instance);
        }
    }
}
