using System;
using System.Linq;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The player's profile on the game's definition, as the program loads it from the services
    /// stand-in: its start, its saving, heroes, gear, outfits and currencies.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class ProfileTests
    {
        readonly EngineFixture fixture;
        readonly PlayerProfileComponent profile;

        public ProfileTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
        }

        [Fact]
        public void ANewPlayerStartsFromTheDefaultProfileTemplate()
        {
            Assert.Same(profile, PlayerProfileComponent.Instance);
            Assert.Equal(PlayerProfileComponent.StateType.New, profile.State);
            Assert.Equal(500, profile.Gold);
        }

        [Fact]
        public void CurrenciesReceivedAndSpentAndEnergyChangedAreTold()
        {
            CurrencyReceivedArgs received = null;
            CurrencySpentArgs spent = null;
            EnergyChangedEventArgs energy = null;
            EventHandler<CurrencyReceivedArgs> onReceived = (sender, e) => received = e;
            EventHandler<CurrencySpentArgs> onSpent = (sender, e) => spent = e;
            EventHandler<EnergyChangedEventArgs> onEnergy = (sender, e) => energy = e;
            profile.OnCurrencyReceived += onReceived;
            profile.OnCurrencySpent += onSpent;
            profile.OnEnergyChanged += onEnergy;
            int hard = profile.GetCurrencyAmount(Currencies.Hard);
            try
            {
                profile.AddCurrency(Currencies.Hard, 30, IncomeSource.Shop);
                profile.AddCurrency(Currencies.Hard, -12, IncomeSource.Shop);
                profile.AddEnergy("Stamina", 5, default(SpendAction), IncomeSource.Shop, LevelType.Story, "m1", "s1");

                Assert.Equal(hard + 18, profile.GetCurrencyAmount(Currencies.Hard));
                Assert.Equal(Currencies.Hard, received.Id);
                Assert.Equal(30, received.Quantity);
                Assert.Equal(12, spent.Quantity);
                Assert.Equal("Stamina", energy.ChangedEnergy);
                Assert.Equal(5, energy.Delta);
            }
            finally
            {
                profile.OnCurrencyReceived -= onReceived;
                profile.OnCurrencySpent -= onSpent;
                profile.OnEnergyChanged -= onEnergy;
                profile.AddCurrency(Currencies.Hard, hard - profile.GetCurrencyAmount(Currencies.Hard), IncomeSource.Shop);
                profile.AddEnergy("Stamina", -5, default(SpendAction), IncomeSource.Shop, LevelType.Story, "m1", "s1");
            }
        }
    }
}
