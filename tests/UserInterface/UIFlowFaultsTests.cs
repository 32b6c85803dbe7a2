using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Loading;
using UserInterface.Managers;
using UserInterface.Menus.Main;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.SOLO.Adventure.Controls;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The menus tapped through as a new user would: the first screens, the
    /// pop-ups' and screens' ways back, the adventure's mission pop-up.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIFlowFaultsTests
    {
        readonly EngineFixture fixture;

        public UIFlowFaultsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The profile's load ends on its own thread while the world's menu level builds its root, before
        /// the root's first screen: the hub still comes once, over the first loading screen.
        /// </summary>
        [Fact]
        public void TheHubComesOnceOverTheFirstLoadingScreenThoughTheProfileLoadsWhileTheRootIsBuilt()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            System.Action<RootManager, object> loadMeanwhile = (root, stack) => Task.Run(() => profile.LoadPropertiesAsync(CancellationToken.None)).Wait();
            RootManager.MenuStackInit += loadMeanwhile;
            try
            {
                fixture.World.LoadLevel("Menu.level");
                fixture.RunFrames(2);
                RootManager.MenuStackInit -= loadMeanwhile;
                RootManager root = RootManager.Instance;
                for (int i = 0; i < 300 && root.MenuStack.Top is LoadingScreen; i++)
                    fixture.RunFrames(1);
                Assert.Equal(new[] { typeof(FirstLoading), typeof(Main) }, root.MenuStack.Menus.Select(menu => menu.GetType()));
            }
            finally
            {
                RootManager.MenuStackInit -= loadMeanwhile;
                fixture.World.LoadLevel(World.FIRST_LEVEL);
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The top bar's wallet closes by its close button and, opened again, by the back key, which
        /// then reaches the hub again.
        /// </summary>
        [Fact]
        public void TheWalletClosesByItsCloseButtonAndByTheBackKey()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Main hub = PushHub();
                var currencies = ((FreemiumBar)RootManager.Instance.ControlsByType[typeof(FreemiumBar)]).GetChildByName("list_currencies");
                Place(currencies, 1300, 200);
                Touches.Tap(fixture, currencies, 61, 300.0);
                var wallet = Assert.IsType<UserInterface.Menus.Wallet.Wallet>(RootManager.Instance.PopUpStack.Top);
                var close = wallet.GetChildByName("btn_close");
                Place(close, 400, 200);
                Touches.Tap(fixture, close, 62, 301.0);
                Assert.Null(RootManager.Instance.PopUpStack.Top);

                Touches.Tap(fixture, currencies, 63, 302.0);
                Assert.Same(wallet, RootManager.Instance.PopUpStack.Top);
                Back();
                Assert.Null(RootManager.Instance.PopUpStack.Top);
                Back();
                Assert.Same(hub, RootManager.Instance.MenuStack.Top);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The back key goes back from the chat (which its close button closes too), the gacha and the
        /// debug menu, as from the other screens.
        /// </summary>
        [Fact]
        public void TheBackKeyGoesBackFromTheChatTheGachaAndTheDebugMenu()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Main hub = PushHub();
                var minimized = (DisplayObject)RootManager.Instance.MinimizedChat;
                Place(minimized, 200, 600);
                Touches.Tap(fixture, minimized, 64, 310.0);
                var chat = Assert.IsType<UserInterface.Menus.Chat.Chat>(RootManager.Instance.PopUpStack.Top);
                var close = chat.GetChildByName("btn_close");
                Place(close, 400, 200);
                Touches.Tap(fixture, close, 65, 311.0);
                Assert.Null(RootManager.Instance.PopUpStack.Top);
                Touches.Tap(fixture, minimized, 66, 312.0);
                Assert.Same(chat, RootManager.Instance.PopUpStack.Top);
                Back();
                Assert.Null(RootManager.Instance.PopUpStack.Top);

                foreach (string button in new[] { "btn_gacha", "btn_debug" })
                {
                    Touches.TapPlaced(fixture, hub.GetChildByName(button), 67, button == "btn_gacha" ? 313.0 : 314.0);
                    Assert.NotSame(hub, RootManager.Instance.MenuStack.Top);
                    Back();
                    Assert.Same(hub, RootManager.Instance.MenuStack.Top);
                }
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// The adventure opens with its mission pop-up hidden; the current mission's node shows it, its
        /// close button hides it, and the node shows it again, its close button answering again.
        /// </summary>
        [Fact]
        public void TheAdventuresMissionPopUpOpensOnlyFromItsNodeAndOpensAgainOnceClosed()
        {
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Main hub = PushHub();
                Touches.TapPlaced(fixture, hub.GetChildByName("btn_solo"), 68, 320.0);
                var adventure = Assert.IsType<Adventure>(RootManager.Instance.MenuStack.Top);
                var popUp = adventure.GetChildByName<AdventureMissionPopUp>("mc_missionPopUp");
                Assert.False(popUp.Visible);

                var nodes = adventure.GetChildByName<AdventureMap>("mc_currentScenario").GetChildByName<Sprite>("mc_nodesHolder");
                var node = Enumerable.Range(0, nodes.NumChildren).Select(i => (AdventureMapNode)nodes.GetChildAt(i)).First(n => n.IsCurrentMission);
                Place(node, 600, 300);
                var close = popUp.GetChildByName("mc_buttons/btn_close");
                for (int round = 0; round < 2; round++)
                {
                    Touches.Tap(fixture, node, 69, 321.0 + round);
                    Assert.True(popUp.Visible);
                    Assert.Equal(1f, popUp.GetChildByName("mc_content").Alpha);
                    Place(close, 900, 500);
                    Touches.Tap(fixture, close, 70, 323.0 + round);
                    Assert.False(popUp.Visible);
                }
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

        /// <summary>
        /// The button, placed where the screen's art would put it.
        /// </summary>
        static void Place(DisplayObject button, float x, float y)
        {
            (button.X, button.Y, button.Width, button.Height) = (x, y, 80, 80);
            ((InteractiveObject)button).MouseEnabled = true;
        }

        /// <summary>
        /// The device's back key, down and up.
        /// </summary>
        void Back()
        {
            InputManager.KeyboardEvent(true, (int)Keyboard.Key.Back);
            fixture.RunFrames(2);
            InputManager.KeyboardEvent(false, (int)Keyboard.Key.Back);
            fixture.RunFrames(1);
        }
    }
}
