using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Managers;
using UserInterface.Menus.Challenge;
using UserInterface.Menus.Leaderboards;
using UserInterface.Menus.Main;
using UserInterface.Menus.Wallet;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The hub (the main menu) on the launcher's menu level: a tap on one of its buttons pushes the
    /// screen the button names.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class HubTests
    {

        readonly EngineFixture fixture;

        public HubTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The hub's own coop button (the hub subscribes it while focused) opens the MOBA's game-mode
        /// screen; its cheat button, the cheat menu.
        /// </summary>
        [Fact]
        public void ATapOnTheHubsCoopButtonOpensTheMobaGameModeScreen()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Main hub = PushHub();
                var button = Assert.IsType<Sprite>(hub.GetChildByName("btn_coop"));
                button.X = 1300;
                button.Y = 400;
                button.Width = 80;
                button.Height = 80;
                button.MouseEnabled = true;
                Touches.Tap(fixture, button, 32, 50.0);

                var modes = Assert.IsType<UserInterface.Menus.MOBA.MobaModeSelection>(RootManager.Instance.MenuStack.Top);
                Assert.True(modes.IsFocused);
                Assert.False(hub.IsFocused);

                // Back on the hub, its cheat button pushes the cheat menu.
                RootManager.Instance.MenuStack.Pop();
                fixture.RunFrames(1);
                Touches.TapPlaced(fixture, hub.GetChildByName("btn_cheat"), 31, 52.0);
                Assert.IsType<UserInterface.Menus.Debug.Cheat.Cheat>(RootManager.Instance.MenuStack.Top);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The device's back key, heard by the menu level's input manager, pops the screen on top and gives the hub the
        /// focus back; the same screen, opened by the hub's button and closed by the back key twice, opens and closes
        /// the second time as the first.
        /// </summary>
        [Fact]
        public void AScreenTheBackKeyClosedOpensAndClosesAgain()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Main hub = PushHub();
                var button = hub.GetChildByName("btn_challenge");
                for (int round = 0; round < 2; round++)
                {
                    Touches.TapPlaced(fixture, button, 38, 100.0 + round);
                    Assert.IsType<Challenge>(RootManager.Instance.MenuStack.Top);
                    InputManager.KeyboardEvent(true, (int)Keyboard.Key.Back);
                    fixture.RunFrames(2);
                    InputManager.KeyboardEvent(false, (int)Keyboard.Key.Back);
                    fixture.RunFrames(1);
                    Assert.Same(hub, RootManager.Instance.MenuStack.Top);
                    Assert.True(hub.IsFocused);
                }
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A screen's listeners leave with its focus: the guild screen subscribes its join button
        /// when it takes the focus, so pressed again once the back key closed the guild search, it
        /// pushes one search, which the back key closes back to the guild screen.
        /// </summary>
        [Fact]
        public void AScreenFocusedAgainAnswersItsButtonOnce()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                RootManager.Instance.MenuStack.Push(typeof(RootMeta).Assembly.GetType("UserInterface.Menus.Guild.Guild"));
                fixture.RunFrames(1);
                Ixtarex.Engine.UI.Controls.Menu guild = RootManager.Instance.MenuStack.Top;
                for (int round = 0; round < 2; round++)
                {
                    Touches.TapPlaced(fixture, guild.GetChildByName("btn_JoinGuild"), 39, 110.0 + round);
                    Assert.Equal("JoinGuild", RootManager.Instance.MenuStack.Top.GetType().Name);
                    InputManager.KeyboardEvent(true, (int)Keyboard.Key.Back);
                    fixture.RunFrames(2);
                    InputManager.KeyboardEvent(false, (int)Keyboard.Key.Back);
                    fixture.RunFrames(1);
                    Assert.Same(guild, RootManager.Instance.MenuStack.Top);
                }
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A tap on the top bar's wallet opens the wallet, which lists the profile's currencies
        /// with the player's amounts.
        /// </summary>
        [Fact]
        public void ATapOnTheWalletOpensItWithTheProfilesCurrencies()
        {
            PlayerProfileComponent profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                PushHub();
                var bar = Assert.IsType<FreemiumBar>(RootManager.Instance.ControlsByType[typeof(FreemiumBar)]);
                var button = (InteractiveObject)bar.GetChildByName("list_currencies");
                button.X = 1300;
                button.Y = 200;
                button.Width = 80;
                button.Height = 80;
                button.MouseEnabled = true;
                Touches.Tap(fixture, button, 33, 55.0);

                Wallet wallet = Assert.IsType<Wallet>(RootManager.Instance.PopUpStack.Top);
                var items = (DisplayObjectContainer)((DisplayObjectContainer)wallet.GetChildByName("currencies_il")).GetChildAt(0);
                Assert.Equal(2, items.NumChildren);
                var hard = (DisplayObjectContainer)items.GetChildAt(1);
                Assert.Equal(profile.GetCurrencyAmount(Currencies.Hard).ToString(), ((TextBase)hard.GetChildAt(0)).Text);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A champion tapped in the wallet's champions becomes the player's: the Archer joins the
        /// profile's heroes, offered among the MOBA's champions, and leaves the wallet's list.
        /// </summary>
        [Fact]
        public void AChampionTappedInTheWalletJoinsTheProfilesHeroes()
        {
            PlayerProfileComponent profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            // An Archer another test gave the player is out of the profile while the wallet offers it.
            List<HeroDef> held = profile.Heroes.FindAll(hero => hero.HeroID == "Archer");
            profile.Heroes.RemoveAll(held.Contains);
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                PushHub();
                Touches.TapPlaced(fixture, ((FreemiumBar)RootManager.Instance.ControlsByType[typeof(FreemiumBar)]).GetChildByName("list_currencies"), 40, 120.0);
                var champions = ((Wallet)RootManager.Instance.PopUpStack.Top).GetChildByName<ListBase>("champions_il");
                var archer = champions.GetItems().OfType<FdkItemRenderer>().Single(item => ((ChampionsVO)item.Data).HeroData.HeroID == "Archer");
                (archer.X, archer.Y, archer.Width, archer.Height) = (400, 200, 80, 80);
                Touches.Tap(fixture, archer, 41, 121.0);

                Assert.Contains(profile.Heroes, hero => hero.HeroID == "Archer");
                Assert.Contains(UserInterface.Bridges.PlayerProfile.InventoryBridge.Instance.GetMobaChampions(), champion => champion.HeroID == "Archer");
                Assert.DoesNotContain(champions.GetItems().OfType<FdkItemRenderer>(), item => ((ChampionsVO)item.Data).HeroData.HeroID == "Archer");
            }
            finally
            {
                profile.Heroes.RemoveAll(hero => hero.HeroID == "Archer");
                profile.Heroes.AddRange(held);
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The hub's leaderboard tab pushes the leaderboards screen.
        /// </summary>
        [Fact]
        public void ATapOnTheHubsLeaderboardTabPushesTheLeaderboardsScreen()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Main hub = PushHub();
                var tab = ((Sprite)((Sprite)hub.GetChildByName("list_tabs")).GetChildAt(0)).GetChildAt(3);
                tab.X = 1300;
                tab.Y = 300;
                tab.Width = 80;
                tab.Height = 80;
                ((InteractiveObject)tab).MouseEnabled = true;
                Touches.Tap(fixture, tab, 34, 60.0);

                Leaderboards screen = Assert.IsType<Leaderboards>(RootManager.Instance.MenuStack.Top);
                Assert.True(screen.IsFocused);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A score of the profile's leaderboard section is posted to its board, which the
        /// leaderboards screen lists through its bridge: one row a rank, with the score.
        /// </summary>
        [Fact]
        public void AScorePostedIsListedOnTheLeaderboardsScreen()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            LeaderboardProfile section = profile.LeaderboardSection;
            var scores = (section.Leaderboards, section.DirtyFlag);
            (profile.LeaderboardSection.Leaderboards, profile.LeaderboardSection.DirtyFlag) = (new Dictionary<string, int>(), new Dictionary<string, bool>());
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            var leaderboards = level.GetComponent<LeaderboardsComponent>(true);
            leaderboards.DefaultLeaderboardSize = 10;
            var board = new Ixtarex.OnlinePlatform.Leaderboard(Online.Session(fixture), "HeroLevel");
            try
            {
                profile.LeaderboardSection.SetValue("HeroLevel", 7);
                profile.LeaderboardSection.PostDirtyLeaderboard();
                Online.Until(fixture, () => Online.Run(fixture, board.GetEntryListAsync(0, 10)).totalEntries > 0 && leaderboards.Leaderboards.Count > 0);
                PushHub();
                RootManager.Instance.MenuStack.Push(typeof(Leaderboards), new LeaderboardParams());
                fixture.RunFrames(1);

                var rows = (Sprite)((Sprite)RootManager.Instance.MenuStack.Top.GetChildByName("list_ranks")).GetChildAt(0);
                Online.Until(fixture, () => rows.NumChildren > 0);
                Assert.Equal(1, rows.NumChildren);
                Assert.Equal("7", ((TextBase)((Sprite)rows.GetChildAt(0)).GetChildByName("tf_score")).Text);
            }
            finally
            {
                level.Destroy();
                profile.LeaderboardSection = section;
                (section.Leaderboards, section.DirtyFlag) = scores;
                Online.Run(fixture, board.DeleteAsync());
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A pop-up shows over the hub on the root's pop-up stack, the hub staying on its own; a tap
        /// on the pop-up's close button takes it away.
        /// </summary>
        [Fact]
        public void APopUpShowsOverTheHubAndATapOnItsCloseButtonClosesIt()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Main hub = PushHub();
                RootManager.Instance.PopUpStack.Push(typeof(UserInterface.Menus.Redeem.RedeemCode));
                fixture.RunFrames(1);
                var popUp = Assert.IsType<UserInterface.Menus.Redeem.RedeemCode>(RootManager.Instance.PopUpStack.Top);
                Assert.True(popUp.IsFocused);
                Assert.Same(hub, RootManager.Instance.MenuStack.Top);

                var close = (InteractiveObject)((Sprite)popUp.GetChildByName("mc_content")).GetChildByName("btn_close");
                close.X = 400;
                close.Y = 200;
                close.Width = 80;
                close.Height = 80;
                close.MouseEnabled = true;
                Touches.Tap(fixture, close, 37, 75.0);

                Assert.Null(RootManager.Instance.PopUpStack.Top);
                Assert.Null(popUp.Stage);
                Assert.Same(hub, RootManager.Instance.MenuStack.Top);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        Main PushHub()
        {
            fixture.RunFrames(2);
            RootManager.Instance.MenuStack.Push(typeof(Main));
            fixture.RunFrames(1);
            return Assert.IsType<Main>(RootManager.Instance.MenuStack.Top);
        }
    }
}
