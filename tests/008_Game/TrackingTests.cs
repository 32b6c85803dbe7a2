using System;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's tracking (issue 34), on the game's definition joined to the program: its tracker
    /// (GameTrackingComponent) and the analytics SDK the game's parts record events with, both
    /// reaching the services stand-in.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class TrackingTests
    {
        readonly EngineFixture fixture;

        public TrackingTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        [Fact]
        public void ACurrencyThePlayerSpendsReachesTheTrackingServiceAsACurrencySpentEventWithItsFields()
        {
            var profile = PlayerProfileComponent.Instance;
            profile.AddCurrency("HERO_SHARD", 7, Tracking.IncomeSource.Shop);
            profile.AddCurrency("HERO_SHARD", -7, Tracking.IncomeSource.Shop);

            Func<JToken> spent = () => fixture.Services.Tracked.ToList().Where(t => (string)t["kind"] == "events").SelectMany(t => t["events"]).SelectMany(p => p["events"])
                .FirstOrDefault(e => (uint)e["id"] == (uint)Tracking.TrackingEvents.CurrencySpent && (int)e["data"]["currency_paid"] == 7);
            Online.Until(fixture, () => spent() != null);
            Assert.Equal((int)Tracking.Currency.HERO_SHARD, (int)spent()["data"]["currency"]);
            Assert.Equal(profile.Level, (int)spent()["data"]["progress_index"]);
        }

        [Fact]
        public void AnEventTheGameRecordsWithTheAnalyticsSdkReachesItsCollectService()
        {
            Environment.SetEnvironmentVariable("DDNA_COLLECT_URL", fixture.Services.BaseUrl + "/ddna/collect");
            try
            {
                var reward = new CurrencyReward { Id = "HERO_SHARD", Amount = 4 };
                reward.Give(PlayerProfileComponent.Instance);
                PlayerProfileComponent.Instance.AddCurrency("HERO_SHARD", -4, Tracking.IncomeSource.Shop);

                Online.Until(fixture, () => fixture.Services.Collected.ToList().Any(e => (string)e["eventName"] == "itemGained" && (int)e["eventParams"]["amount"] == 4));
            }
            finally
            {
                Environment.SetEnvironmentVariable("DDNA_COLLECT_URL", null);
            }
        }
    }
}
