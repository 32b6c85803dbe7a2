using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;
using UserInterface.Menus.Gacha.Controls;
using UserInterface.Menus.Main;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The meta screens the hub opens (gacha, inbox, redeem, research), on the launcher's menu level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIMetaScreensTests
    {
        readonly EngineFixture fixture;

        public UIMetaScreensTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// The hub's gacha button pushes the gacha screen; a tap on a gacha's payment tile pays the
        /// pull, shows its result and gives its reward to the profile.
        /// </summary>
        [Fact]
        public void TheHubsGachaButtonPushesTheGachaScreenWhosePaymentTilePaysAPullShowsItAndGivesIt()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            GachaComponent gacha = GameApplication.Instance.GameDefinition.GetComponent<GachaComponent>(true);
            Online.Until(fixture, () => gacha.GetGacha("gacha_soft") != null);
            int gold = profile.Gold, hard = profile.GetCurrencyAmount("Hard");
            profile.Gold = 150;
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                Main hub = PushHub();
                Tap(hub.GetChildByName("btn_gacha"), 51, 70.0);
                var screen = Assert.IsType<UserInterface.Menus.Gacha.Gacha>(RootManager.Instance.MenuStack.Top);

                var entry = (Sprite)((Sprite)screen.GetChildByName("mc_gachaHolder")).GetChildByName("gacha_soft");
                Tap(entry.GetChildByName("btn_payment0"), 52, 71.0);

                Assert.Equal(50, profile.Gold);
                Assert.Equal(hard + 5, profile.GetCurrencyAmount("Hard"));
                var result = Assert.IsType<GachaResultAnimation>(((Sprite)screen.GetChildByName("mc_gachaResultHolder")).GetChildAt(0));
                Assert.NotEmpty(result.RewardsData);
            }
            finally
            {
                profile.Gold = gold;
                profile.AddCurrency("Hard", hard - profile.GetCurrencyAmount("Hard"), default(Game.Tracking.IncomeSource));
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
        /// A finger down and up on the button, placed where the screen's art would put it.
        /// </summary>
        void Tap(DisplayObject button, ulong finger, double time)
        {
            button.X = 1300;
            button.Y = 500;
            button.Width = 80;
            button.Height = 80;
            ((InteractiveObject)button).MouseEnabled = true;
            Touches.Tap(fixture, button, finger, time);
        }
    }
}
