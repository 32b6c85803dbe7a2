using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.Tests.UI;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;
using UserInterface.Menus.Help;
using UserInterface.Menus.Main;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The debug menu and the help pages on the launcher's menu level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIDebugTests
    {

        readonly EngineFixture fixture;

        public UIDebugTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The control beside the debug menu's row label of that name.
        /// </summary>
        static DisplayObject ControlOf(DisplayObjectContainer container, string label)
        {
            foreach (DisplayObject child in container.Children)
            {
                DisplayObject found = child is Textfield text && text.Text == label ? container.GetChildAt(1) : child is DisplayObjectContainer inner ? ControlOf(inner, label) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The hub's debug button opens the debug menu; opened on a category it lists that
        /// category's debug members (here the engine tests' own), and a tap on an action calls it.
        /// </summary>
        [Fact]
        public void TheHubsDebugButtonOpensTheDebugMenuWhoseActionButtonCallsItsMember()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                root.MenuStack.Push(typeof(Main));
                fixture.RunFrames(1);
                var button = Assert.IsType<Sprite>(root.MenuStack.Top.GetChildByName("btn_debug"));
                button.X = 1300;
                button.Y = 200;
                button.Width = 80;
                button.Height = 80;
                button.MouseEnabled = true;
                Touches.Tap(fixture, button, 33, 60.0);
                Assert.IsType<DebugMenu>(root.MenuStack.Top);

                root.MenuStack.Pop();
                fixture.RunFrames(1);
                root.PushDebugMenu("Tests");
                fixture.RunFrames(2);
                int resets = DebugSettings.Resets;
                // Where the menu stands clear of the other tests' pads.
                DebugMenu menu = Assert.IsType<DebugMenu>(root.MenuStack.Top);
                menu.X = 1500;
                menu.Y = 800;
                Touches.Tap(fixture, ControlOf(menu, "Reset"), 34, 61.0);
                Assert.Equal(resets + 1, DebugSettings.Resets);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The debug menu's achievement cheats: completing the current challenge brings the
        /// player's active challenge to its goal.
        /// </summary>
        [Fact]
        public void TheDebugMenusChallengeCheatCompletesTheActiveChallenge()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            AchievementComponent achievements = AchievementComponent.Instance;
            achievements.Reload();
            AchievementState state = profile.GetAchievementByType(achievements.achievementsMap["challenge_missions_won"], AchievementType.Challenge);
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager.Instance.PushDebugMenu("Achievement");
                fixture.RunFrames(2);
                DebugMenu menu = Assert.IsType<DebugMenu>(RootManager.Instance.MenuStack.Top);
                menu.X = 1500;
                menu.Y = 800;
                Assert.False(state.Completed);
                Touches.Tap(fixture, ControlOf(menu, "CompleteCurrentActiveChallengeDebug"), 98, 98.0);
                Assert.True(state.Completed);
            }
            finally
            {
                profile.ResetAchievements(AchievementType.Challenge);
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The help pop-up opens on its first page and its next arrow turns to the following one.
        /// </summary>
        [Fact]
        public void TheHelpPopUpOpensOnItsFirstPageAndItsNextArrowTurnsThePage()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                root.PopUpStack.Push(typeof(Help), new HelpParams { Group = HelpGroups.PowerUp });
                fixture.RunFrames(1);
                Help help = Assert.IsType<Help>(root.PopUpStack.Top);
                Assert.Equal(0, help.CurrentHelp.Page);
                Assert.Equal(5, help.CurrentHelp.PageCount);

                var next = help.GetChildByName<Sprite>("HUDQmHelpMc").GetChildByName<Sprite>("mc_background").GetChildByName<Sprite>("btn_next");
                next.X = 1300;
                next.Y = 300;
                next.Width = 80;
                next.Height = 80;
                next.MouseEnabled = true;
                Touches.Tap(fixture, next, 35, 62.0);
                Assert.Equal(1, help.CurrentHelp.Page);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
