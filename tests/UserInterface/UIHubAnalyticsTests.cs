/*
 * Checks the social hub's challenge analytics. With the analytics collect address pointed at the
 * fixture's services, the test taps the challenge button on the hub's Main menu and finds the
 * weekly challenges event among the collected events. Afterwards it puts back the address and the
 * first level.
 */
using System;
using System.Linq;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using UserInterface.Managers;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The social hub's analytics events, sent as the hub's buttons are tapped.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIHubAnalyticsTests
    {
        readonly EngineFixture fixture;

        public UIHubAnalyticsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// In the social hub, a tap on the hub's challenge button sends the weekly challenges'
        /// analytics event before it opens the challenge screen.
        /// </summary>
        [Fact]
        public void TheSocialHubsChallengeButtonSendsItsAnalyticsEventAndOpensTheChallenges()
        {
            // The address is set before the level loads, so the hub's analytics go to the
            // fixture's services, where the test reads them back.
            Environment.SetEnvironmentVariable("DDNA_COLLECT_URL", fixture.Services.BaseUrl + "/ddna/collect");
            try
            {
                fixture.World.LoadLevel("SocialHub.level");
                fixture.RunFrames(2);
                RootSocialHub root = Assert.IsType<RootSocialHub>(RootManager.Instance);
                Online.Until(fixture, () => root.MenuStack.Top is UserInterface.Menus.Main.Main);
                Touches.TapPlaced(fixture, root.MenuStack.Top.GetChildByName("btn_challenge"), 121, 121.0);
                Assert.IsType<UserInterface.Menus.Challenge.Challenge>(root.MenuStack.Top);
                // The event may arrive frames after the tap, so the test waits; ToList copies the
                // collected events before they are searched.
                Online.Until(fixture, () => fixture.Services.Collected.ToList().Any(e => (string)e["eventName"] == AnalyticsConstants.DDNA_EVENT_NAME_WEEKLY_CHALLENGES));
                // The last matching event is read, so an earlier send of the same event is not the
                // one checked.
                var sent = fixture.Services.Collected.ToList().Last(e => (string)e["eventName"] == AnalyticsConstants.DDNA_EVENT_NAME_WEEKLY_CHALLENGES);
                Assert.Equal("challenge_clicked", (string)sent["eventParams"][AnalyticsConstants.DDNA_WEEKLY_CHALLENGES_CLICKED]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("DDNA_COLLECT_URL", null);
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
        }
    }
}
