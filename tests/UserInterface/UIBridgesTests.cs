using Game;
using Game.Tests;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Managers;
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

        /// <summary>
        /// The root's top bar shows the player's level and the wallet: a counter for each
        /// currency the game defines, with the player's amount, read through the profile bridge; a
        /// currency received changes it.
        /// </summary>
        [Fact]
        public void TheFreemiumBarShowsThePlayersLevelAndTheWalletsCurrenciesAndFollowsACurrencyReceived()
        {
            PlayerProfileComponent profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(1);
                var bar = Assert.IsType<FreemiumBar>(RootManager.Instance.ControlsByType[typeof(FreemiumBar)]);
                var wallet = (DisplayObjectContainer)((DisplayObjectContainer)bar.GetChildByName("list_currencies")).GetChildAt(0);
                Assert.Equal(new[] { Currencies.Soft, Currencies.Hard }, PlayerProfileBridge.Instance.CurrencyIDs);
                Assert.Equal((profile.Level + 1).ToString(), ((TextBase)bar.GetChildByName("tf_playerLevel")).Text);
                Assert.Equal(2, wallet.NumChildren);
                int hard = profile.GetCurrencyAmount(Currencies.Hard);
                Assert.Equal(hard.ToString(), ((TextBase)wallet.GetChildAt(1)).Text);

                profile.AddCurrency(Currencies.Hard, 30, IncomeSource.Shop);
                Assert.Equal((hard + 30).ToString(), ((TextBase)wallet.GetChildAt(1)).Text);
                profile.AddCurrency(Currencies.Hard, -30, IncomeSource.Shop);
            }
            finally
            {
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A name change asked through the profile bridge reaches the game server, which takes it
        /// and keeps it as the stored profile's PlayerName; the profile applies it, and a profile
        /// loaded again shows it on the top bar.
        /// </summary>
        [Fact]
        public void ANameChangeThroughTheProfileBridgeBecomesThePlayerNameTheTopBarShows()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var storage = profile.Session.GetService<StorageService>();
            string saved = null, name = profile.PlayerName;
            try { saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, System.Threading.CancellationToken.None)); }
            catch (RequestException) { }
            GameObject level = new UIStartTests(fixture).LoadMenuLevel();
            PlayerProfileComponent.ChangePlayerNameResponse changed = null;
            try
            {
                fixture.RunFrames(1);
                var bar = Assert.IsType<FreemiumBar>(RootManager.Instance.ControlsByType[typeof(FreemiumBar)]);
                Online.Run(fixture, profile.SaveAsync(System.Threading.CancellationToken.None));

                PlayerProfileBridge.Instance.ChangePlayerName("Orin", r => changed = r);
                Online.Until(fixture, () => changed != null);

                Assert.True(changed.success);
                Assert.Equal("Orin", profile.PlayerName);
                profile.PlayerName = name;
                Online.Run(fixture, () => profile.LoadPropertiesAsync(System.Threading.CancellationToken.None));
                Assert.Equal("Orin", ((TextBase)bar.GetChildByName("tf_playerName")).Text);
            }
            finally
            {
                profile.PlayerName = name;
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, System.Threading.CancellationToken.None));
                level.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
