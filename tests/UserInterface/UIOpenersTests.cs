/*
 * Two xUnit tests load the menu level through UIStartTests.LoadMenuLevel, open a screen, tap its
 * controls with Touches and check display children found by name. Both share the engine
 * collection's fixture, so each undoes its changes in a finally block before the next test runs.
 * The leaderboard test swaps the profile's leaderboard dictionaries out and back, and deletes the
 * online board it posted to. Both tests destroy the level and run a frame.
 */
using System.Collections.Generic;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.Main;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The screens the hub's tabs and the screens' own buttons open, on the launcher's menu level as
    /// it ships.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIOpenersTests
    {
        readonly EngineFixture fixture;

        public UIOpenersTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // Each test gets a new class instance under xUnit, so every test starts by joining the
            // game.
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The leaderboards screen the hub's leaderboard tab opens lists the board's top entries, as
        /// many as the menu level's leaderboards ask: a score posted is one row.
        /// </summary>
        [Fact]
        public void TheLeaderboardTabListsThePostedScore()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            LeaderboardProfile section = profile.LeaderboardSection;
            // The section's dictionaries are kept here and swapped for empty ones, so that only
            // the value set below is posted; the finally block puts them back.
            var scores = (section.Leaderboards, section.DirtyFlag);
            (section.Leaderboards, section.DirtyFlag) = (new Dictionary<string, int>(), new Dictionary<string, bool>());
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            var board = new Ixtarex.OnlinePlatform.Leaderboard(Online.Session(fixture), "HeroLevel");
            try
            {
                section.SetValue("HeroLevel", 4);
                section.PostDirtyLeaderboard();
                // Polls the online board until it reports at least one entry, so the score has
                // reached the service before the screen that lists it opens.
                Online.Until(fixture, () => Online.Run(fixture, board.GetEntryListAsync(0, 10)).totalEntries > 0);
                fixture.RunFrames(2);
                RootManager.Instance.MenuStack.Push(typeof(Main));
                fixture.RunFrames(1);
                // The tabs live in the first child of list_tabs, and child 3 among them is the
                // leaderboard tab tapped below.
                var tabs = (Sprite)((Sprite)RootManager.Instance.MenuStack.Top.GetChildByName("list_tabs")).GetChildAt(0);
                Touches.TapPlaced(fixture, tabs.GetChildAt(3), 71, 130.0);

                var rows = (Sprite)((Sprite)RootManager.Instance.MenuStack.Top.GetChildByName("list_ranks")).GetChildAt(0);
                // The rows fill in asynchronously, so the test waits for the first row before
                // reading its score.
                Online.Until(fixture, () => rows.NumChildren > 0);
                Assert.Equal("4", ((TextBase)((Sprite)rows.GetChildAt(0)).GetChildByName("tf_score")).Text);
            }
            finally
            {
                level.Destroy();
                (section.Leaderboards, section.DirtyFlag) = scores;
                // Deleting the board keeps this score from showing up in later runs.
                Online.Run(fixture, board.DeleteAsync());
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The power-up screen's help button (the screen a quest's redirection opens) opens the help on
        /// its power-up pages, whose tab slots stay hidden.
        /// </summary>
        [Fact]
        public void ThePowerUpsHelpButtonOpensItsHelp()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                var quests = (QuestBridge)RootManager.Instance.BridgesByType[typeof(QuestBridge)];
                quests.MissionRedirection(new QuestVO { Action = QuestActionType.Daily_championLevelUp }, false);
                fixture.RunFrames(2);
                MenuBase powerUp = RootManager.Instance.CurrentMenu;
                // The quest redirection must have landed on the power-up screen before its help
                // button is tapped.
                Assert.Equal("PowerUp", powerUp.GetType().Name);

                Touches.TapPlaced(fixture, powerUp.GetChildByName<Sprite>("mc_controls").GetChildByName("Tutorial_Btn"), 72, 135.0);

                var help = Assert.IsType<UserInterface.Menus.Help.Help>(RootManager.Instance.PopUpStack.Top);
                Assert.IsType<UserInterface.Menus.Help.Controls.HelpPowerUp>(help.CurrentHelp);
                var background = help.GetChildByName<Sprite>("HUDQmHelpMc").GetChildByName<Sprite>("mc_background");
                // On the power-up help, the deal_0 tab slot stays hidden.
                Assert.False(background.GetChildByName("deal_0").Visible);
            }
            finally
            {
                // Every pop-up, the help included, is closed before the level is destroyed.
                RootManager.Instance?.PopUpStack.PopAllAbove(null);
                level.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
