/*
 * Loads the launcher's menu level and pushes the hub onto the root's menu stack. It then taps
 * through to the challenge screen and its help button, and checks that the root's generic alert
 * shows the daily challenge help and hides on confirm. The constructor joins the game through the
 * shared engine fixture. The finally block destroys the menu level and runs a frame, so later
 * tests in the collection start without it.
 */
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The challenge screen opened from the hub.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIChallengeTests
    {
        readonly EngineFixture fixture;

        public UIChallengeTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The challenge screen's help button shows the daily help on the root's alert, whose OK closes it.
        /// </summary>
        [Fact]
        public void TheChallengeScreensHelpShowsTheDailyHelpAlert()
        {
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager root = RootManager.Instance;
                root.MenuStack.Push(typeof(UserInterface.Menus.Main.Main));
                fixture.RunFrames(1);
                // The hub's challenge button must make the challenge screen the stack's top, which
                // the type check asserts.
                Touches.TapPlaced(fixture, root.MenuStack.Top.GetChildByName("btn_challenge"), 131, 131.0);
                var challenge = Assert.IsType<UserInterface.Menus.Challenge.Challenge>(root.MenuStack.Top);

                Touches.TapPlaced(fixture, challenge.GetChildByName("help_btn"), 132, 132.0);
                GenericAlert alert = GenericAlert.Instance;
                Assert.True(alert.Visible);
                // The alert's ids are compared with localized strings, not with the resource keys
                // themselves.
                Assert.Equal(UserInterface.Managers.LocalizationManager.GetString(UIStringResource.POPUP_DLY_CHALLENGES_MSG), alert.CurrentGenericAlert.MessageStrID);
                Assert.Equal(UserInterface.Managers.LocalizationManager.GetString(UIStringResource.POPUP_DAILY_TITLE), alert.CurrentGenericAlert.TitleStrID);
                Touches.TapPlaced(fixture, alert.GetChildByName("btn_confirm"), 133, 133.0);
                Assert.False(alert.Visible);
            }
            finally
            {
                // This runs even when an assertion fails.
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
