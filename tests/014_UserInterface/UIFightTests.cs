using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using UserInterface.Managers;
using UserInterface.Menus.HUD;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The fight's UI: the shipped fight level (Data/BalanceFight.level) shows a movie whose root
    /// is the action root, which builds itself on the stage and puts the in-match HUD up.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIFightTests
    {
        readonly EngineFixture fixture;

        public UIFightTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        [Fact]
        public void TheFightLevelsMovieMakesTheActionRootWhichPushesTheHudAndLeavesWithTheLevel()
        {
            GameObject level = LoadFightLevel();
            try
            {
                fixture.RunFrames(2);
                SWFComponent movie = level.Find("UI").GetComponent<SWFComponent>();

                RootAction root = Assert.IsType<RootAction>(movie.Stage.GetChildAt(0));
                Assert.True(root.HasBeenInitialized);
                Assert.Same(root, RootManager.Instance);
                HUD hud = Assert.IsType<HUD>(root.MenuStack.Top);
                Assert.True(hud.IsFocused);
                Assert.Same(root, hud.Root);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
            Assert.Null(RootManager.Instance);
        }

        /// <summary>
        /// The launcher's fight level, instantiated in the running world.
        /// </summary>
        GameObject LoadFightLevel()
        {
            string file = GameApplication.FindDataFile("BalanceFight.level");
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                return fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
        }
    }
}
