using Game;
using Game.Tests;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using UserInterface.Bridges.PlayerProfile;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The menu root's bridges to the game's data, on the launcher's menu level.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIBridgesTests
    {
        readonly EngineFixture fixture;

        public UIBridgesTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        /// <summary>
        /// A currency the profile receives reaches the profile bridge's listeners with its old and
        /// new amounts; once the level (and its root) leaves, the bridge tells nothing more.
        /// </summary>
        [Fact]
        public void ACurrencyReceivedRaisesTheProfileBridgesCurrencyChangeUntilTheRootLeaves()
        {
            PlayerProfileComponent profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            int hard = profile.GetCurrencyAmount(Currencies.Hard);
            CurrencyChangedEventArgs told = null;
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(1);
                PlayerProfileBridge bridge = PlayerProfileBridge.Instance;
                bridge.CurrencyChanged += (sender, e) => told = e;

                profile.AddCurrency(Currencies.Hard, 30, IncomeSource.Shop);

                Assert.Equal(Currencies.Hard, told.ChangedCurrency);
                Assert.Equal(hard, told.OldAmount);
                Assert.Equal(hard + 30, told.NewAmount);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
            told = null;
            profile.AddCurrency(Currencies.Hard, -30, IncomeSource.Shop);
            Assert.Null(told);
        }
    }
}
