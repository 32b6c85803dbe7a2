using System.Collections.Generic;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Loading;
using UserInterface.Managers;
using UserInterface.Utilities;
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
            GameObject level = LoadMenuLevel();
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

        /// <summary>
        /// The launcher's menu level, instantiated in the running world.
        /// </summary>
        internal GameObject LoadMenuLevel()
        {
            return LoadLevel("Menu.level");
        }

        /// <summary>
        /// A level of the launcher's data, instantiated in the running world.
        /// </summary>
        GameObject LoadLevel(string name)
        {
            string file = GameApplication.FindDataFile(name);
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                return fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
        }

        /// <summary>
        /// The root follows the world's level: the menu level's root leaves with it, and the
        /// social hub's level makes its own root, which runs the meta flow from its first screen.
        /// </summary>
        [Fact]
        public void TheSocialHubsLevelMakesItsOwnRootInPlaceOfTheMenuLevels()
        {
            GameObject menu = LoadMenuLevel();
            fixture.RunFrames(1);
            RootManager first = RootManager.Instance;
            menu.Destroy();
            fixture.RunFrames(1);
            GameObject hub = LoadLevel("SocialHub.level");
            try
            {
                fixture.RunFrames(2);
                SWFComponent movie = hub.Find("UI").GetComponent<SWFComponent>();

                RootSocialHub root = Assert.IsType<RootSocialHub>(movie.Stage.GetChildAt(0));
                Assert.True(root.HasBeenInitialized);
                Assert.Same(root, RootManager.Instance);
                Assert.NotSame(first, root);
                Assert.IsType<FirstLoading>(root.MenuStack.Top);
            }
            finally
            {
                hub.Destroy();
                fixture.RunFrames(1);
            }
            Assert.Null(RootManager.Instance);
        }

        /// <summary>
        /// A level the world loads: its root opens with the loading screen over its first screen,
        /// which fades out, leaves the stack and tells the game it has faded out (the profile
        /// already in, the hub shows under it).
        /// </summary>
        [Fact]
        public void ALevelTheWorldLoadsOpensOnTheLoadingScreenWhichFadesOutAndTellsTheGame()
        {
            int fadedOut = 0;
            System.EventHandler counter = (sender, e) => fadedOut++;
            GameManager.LoadingScreen.OnFadeOutLoading += counter;
            try
            {
                fixture.World.LoadLevel("SocialHub.level");
                fixture.RunFrames(2);
                RootSocialHub root = Assert.IsType<RootSocialHub>(RootManager.Instance);
                LoadingScreen loading = Assert.IsType<LoadingScreen>(root.MenuStack.Top);
                Assert.Equal(0, fadedOut);

                var seen = new List<float>();
                for (int i = 0; i < 300 && fadedOut == 0; i++)
                {
                    seen.Add(loading.Alpha);
                    fixture.RunFrames(1);
                }
                Assert.Contains(seen, alpha => alpha > 0f && alpha < 1f);
                Assert.Equal(1, fadedOut);
                fixture.RunFrames(1);
                Assert.IsType<UserInterface.Menus.Main.Main>(root.MenuStack.Top);
            }
            finally
            {
                GameManager.LoadingScreen.OnFadeOutLoading -= counter;
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The gameplay's LoadHUB from a fight level loads the game's first level, the boot, which
        /// finds the profile already loaded and goes on at once to the level the game definition
        /// names after it (here the menu level): the hub shows once the loading screen fades out.
        /// </summary>
        [Fact]
        public void LoadHubFromAFightLevelGoesThroughTheBootToTheMenuLevelWhoseHubShows()
        {
            LevelsComponent levels = (LevelsComponent)fixture.App.GameDefinition.FindComponent(component => component is LevelsComponent);
            List<string> shipped = levels.Levels;
            levels.Levels = new List<string> { "Boot", "Menu" };
            try
            {
                fixture.World.LoadLevel("HudFight.level");
                fixture.RunFrames(2);
                Assert.IsType<RootAction>(RootManager.Instance);

                new UserInterface.Bridges.Gameplay.GameplayBridge().LoadHUB();
                RootMeta root = null;
                for (int i = 0; i < 300 && !(root?.MenuStack.Top is UserInterface.Menus.Main.Main); i++)
                {
                    fixture.RunFrames(1);
                    root = RootManager.Instance as RootMeta;
                }
                Assert.EndsWith("Menu.level", fixture.World.CurrentLevelPath);
                Assert.True(Assert.IsType<UserInterface.Menus.Main.Main>(root.MenuStack.Top).IsFocused);
            }
            finally
            {
                levels.Levels = shipped;
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The meta root makes the tutorial over its stage with its bridge: a tutorial the bridge
        /// starts begins on the manager at its first step, which plays after the step delay (350 ms),
        /// and the menus hear it begin; cancelled,
        /// it is gone and the menus hear it end.
        /// </summary>
        [Fact]
        public void TheMetaRootsTutorialBeginsATutorialTheBridgeStartsAtItsFirstStepAndEndsItWhenCancelled()
        {
            new TutorialData { Id = "tutorial_test", TutorialDef = new TutorialDef { TutorialDataList = new List<TutorialDefData> { new UICmd { StringId = "eID_TUTORIAL_TEST" } } } };
            GameObject level = LoadMenuLevel();
            try
            {
                fixture.RunFrames(1);
                TutorialManager manager = Assert.IsType<TutorialManager>(RootManager.Instance.ControlsByType[typeof(TutorialManager)]);
                Assert.Same(RootManager.Instance.Stage, manager.Parent);
                var bridge = UserInterface.Bridges.Tutorial.TutorialBridge.Instance;
                int begun = 0, ended = 0;
                bridge.TutorialBegin += (sender, e) => begun++;
                bridge.TutorialEnded += (sender, e) => ended++;

                bridge.CurrentTutorialId = "tutorial_test";
                bridge._StartTutorial();
                Assert.Equal(1, begun);
                Assert.True(bridge.IsTutorialRunning);
                Assert.Same(manager.CurrentTutorial.steps[0], manager.CurrentStep);
                Assert.Equal("eID_TUTORIAL_TEST", manager.CurrentStep.TextStrId);
                fixture.RunFrames(60);
                Assert.Equal("eID_TUTORIAL_TEST", UserInterface.Managers.CachedStates.Shared.ErrorMessageId);

                bridge.CancelContextualTutorial();
                Assert.Equal(1, ended);
                Assert.False(bridge.IsTutorialRunning);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The meta flow waits on the first loading screen for the player's profile: once it loads,
        /// the hub is pushed over the loading screen and takes the focus; popped, it leaves the stage
        /// and gives the focus back.
        /// </summary>
        [Fact]
        public void TheProfileLoadedPushesTheHubOverTheFirstLoadingScreen()
        {
            GameObject level = LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                FirstLoading first = Assert.IsType<FirstLoading>(root.MenuStack.Top);
                Assert.True(first.IsFocused);

                Online.Run(fixture, () => PlayerProfileComponent.Instance.LoadPropertiesAsync(System.Threading.CancellationToken.None));
                fixture.RunFrames(1);
                UserInterface.Menus.Main.Main hub = Assert.IsType<UserInterface.Menus.Main.Main>(root.MenuStack.Top);
                Assert.True(hub.IsFocused);
                Assert.Same(root, hub.Root);
                Assert.False(first.IsFocused);

                root.MenuStack.Pop();
                fixture.RunFrames(1);
                Assert.Same(first, root.MenuStack.Top);
                Assert.True(first.IsFocused);
                Assert.Null(hub.Root);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The root follows the world's play: stopped, its menus leave; played again, its flow
        /// starts over on the first loading screen, over which the hub comes back (the profile
        /// still loaded).
        /// </summary>
        [Fact]
        public void WhenTheWorldStopsTheRootsMenusLeaveAndWhenItPlaysAgainItsFlowStartsOver()
        {
            GameObject level = LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                root.MenuStack.Push(typeof(LoadingScreen));
                fixture.RunFrames(1);
                Assert.IsType<LoadingScreen>(root.MenuStack.Top);

                fixture.World.PlayMode = PlayMode.Stop;
                fixture.RunFrames(1);
                Assert.Null(root.MenuStack.Top);

                fixture.World.PlayMode = PlayMode.Play;
                fixture.RunFrames(1);
                Assert.True(Assert.IsType<UserInterface.Menus.Main.Main>(root.MenuStack.Top).IsFocused);
                root.MenuStack.Pop();
                fixture.RunFrames(1);
                Assert.IsType<FirstLoading>(root.MenuStack.Top);
                Assert.Same(root, RootManager.Instance);
            }
            finally
            {
                fixture.World.PlayMode = PlayMode.Play;
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The menus' tweens run on the movie's frames: a tween of a display object on the menu
        /// root's stage.
        /// </summary>
        [Fact]
        public void ATweenMovesItsTargetsPropertyFrameByFrameToItsEndAndThenCallsItsCompletionHandler()
        {
            GameObject level = LoadMenuLevel();
            try
            {
                fixture.RunFrames(1);
                var sprite = new Sprite();
                RootManager.Instance.AddChild(sprite);
                int completed = 0;
                TweenDelegate onComplete = (tween, param) => completed++;
                new TweenMax(sprite, 4, new { UseFrame = true, X = 100f, OnComplete = onComplete }, false, TweenMax.NO_TAG, null);

                // The tweens' ticker follows the game's frame time, so a frame may pass without a tick.
                var seen = new List<float>();
                for (int i = 0; i < 300 && completed == 0; i++)
                {
                    fixture.RunFrames(1);
                    seen.Add(sprite.X);
                }
                Assert.Contains(seen, x => x > 0f && x < 100f);
                Assert.Equal(100f, sprite.X);
                Assert.Equal(1, completed);
                fixture.RunFrames(5);
                Assert.Equal(1, completed);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A menu's page change is a tween of the menu: the challenge screen's next button fades
        /// the screen out and back in.
        /// </summary>
        [Fact]
        public void TheChallengeScreensNextButtonFadesTheScreenOutAndBackIn()
        {
            GameObject level = LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager.Instance.MenuStack.Push(typeof(UserInterface.Menus.Main.Main));
                fixture.RunFrames(1);
                Touches.TapPlaced(fixture, RootManager.Instance.MenuStack.Top.GetChildByName("btn_challenge"), 35, 69.0);
                var challenge = Assert.IsType<UserInterface.Menus.Challenge.Challenge>(RootManager.Instance.MenuStack.Top);
                Assert.Equal(1f, challenge.Alpha);

                Touches.TapPlaced(fixture, challenge.GetChildByName("nextBtn"), 36, 70.0);
                var seen = new List<float>();
                for (int i = 0; i < 300 && (seen.Count == 0 || challenge.Alpha < 1f); i++)
                {
                    seen.Add(challenge.Alpha);
                    fixture.RunFrames(1);
                }
                Assert.Contains(seen, alpha => alpha < 0.5f);
                Assert.Equal(1f, challenge.Alpha, 3);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
