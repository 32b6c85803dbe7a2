/*
 * Exercises the shared player profile against the engine fixture's services. Each test's
 * constructor joins the game definition, waits until the profile's game database lists heroes, and
 * keeps a restore action that Dispose runs afterwards. Tests grant heroes through RewardCore, save
 * and reload, fuse, rewrite the stored game section or add currency, then check the profile. Each
 * one puts back, in a finally block, what it changed. Online.Run and Online.Until drive the
 * asynchronous calls and the polling.
 */
using System;
using System.Linq;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The faults found running the game as a new player would, each from the program's
    /// start: the game's definition joined to it, its profile loaded from the services stand-in.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class ProfileFaultsTests : IDisposable
    {
        readonly EngineFixture fixture;
        readonly PlayerProfileComponent profile;
        /// <summary>
        /// Taken from GameJoin.KeepHeroes once heroes have loaded, and invoked by Dispose after
        /// each test.
        /// </summary>
        readonly Action putHeroesBack;

        public ProfileFaultsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            profile = PlayerProfileComponent.Instance;
            // Blocks until at least one hero is listed, so KeepHeroes is called only after the
            // game database has loaded.
            Online.Until(fixture, () => profile.GameDatabase.Heroes.Any());
            putHeroesBack = GameJoin.KeepHeroes(fixture);
        }

        /// <summary>
        /// The heroes a test gave, saved or read back, leave the profile and its storage.
        /// </summary>
        public void Dispose()
        {
            putHeroesBack();
        }

        [Fact]
        public void AHeroMadeInALaterStartTakesAnIdNoHeroReadBackHas()
        {
            RewardCore rewards = GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true);
            var made = new System.Collections.Generic.List<HeroDef>();
            try
            {
                // These three Knights are the first three entries of made, which Take(3) picks for
                // the comparison below.
                for (int i = 0; i < 3; i++)
                {
                    rewards.SetHeroReward("Knight");
                    made.Add(profile.Heroes.Last());
                }
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                // A later start gives no id before it reads the saved profile back.
                profile.InventoryInstanceGenerator = 0;
                // The assertion passes only if this reload raises the id counter above every saved
                // Knight's id, rather than leaving it at zero.
                Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));

                rewards.SetHeroReward("Knight");
                made.Add(profile.Heroes.Last());

                Assert.True(made.Last().UniqueID > made.Take(3).Max(hero => hero.UniqueID));
            }
            finally
            {
                // Removes by id only the heroes this test made, and runs even when an assertion
                // fails.
                profile.Heroes.RemoveAll(hero => made.Any(m => m.UniqueID == hero.UniqueID));
            }
        }

        [Fact]
        public void AFusionThePlayerCannotPayForTakesNeitherItsMaterialsNorItsCost()
        {
            RewardCore rewards = GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true);
            rewards.SetHeroReward("Archer");
            HeroDef first = profile.Heroes.Last();
            rewards.SetHeroReward("Archer");
            HeroDef second = profile.Heroes.Last();
            int gold = profile.Gold;
            try
            {
                // The shipped Archer_Fusion costs 100 gold.
                profile.Gold = 99;
                FusionUserInterfaceRequestResponse fused = null;
                // StartFusion answers through a callback, so the lambda only starts it and Until
                // then waits for the response.
                Online.Run(fixture, () => { profile.StartFusion("Archer_Fusion", new System.Collections.Generic.List<int> { first.UniqueID, second.UniqueID }, response => fused = response); return System.Threading.Tasks.Task.CompletedTask; });
                Online.Until(fixture, () => fused != null);

                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, fused.Status);
                Assert.Equal(FusionResultStatus.NotEnoughCurrency, fused.SubStatus);
                // Gold still at 99 and both Archers still present show that the refused fusion
                // consumed nothing.
                Assert.Equal(99, profile.Gold);
                Assert.Contains(first, profile.Heroes);
                Assert.Contains(second, profile.Heroes);
            }
            finally
            {
                profile.Gold = gold;
                // Drops the first Archer and every hero with a higher id, which takes in the
                // second Archer.
                profile.Heroes.RemoveAll(hero => hero.UniqueID >= first.UniqueID);
            }
        }

        [Fact]
        public void ANewPlayersCalendarStartsAndTheNextDaysStartGivesItsReward()
        {
            Online.Until(fixture, () => profile.CrmStandardData != null);
            var ct = CancellationToken.None;
            var storage = profile.Session.GetService<Ixtarex.OnlinePlatform.StorageService>();
            Func<Newtonsoft.Json.Linq.JObject> stored = () => Newtonsoft.Json.Linq.JObject.Parse(Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Ixtarex.OnlinePlatform.Profile.GameSectionName, ct)));
            Action<Newtonsoft.Json.Linq.JObject> store = section => Online.Run(fixture, storage.setPlistEntry(Ixtarex.OnlinePlatform.Profile.GameSectionName, section.ToString(), null, profile.Session.Credential, ct));
            string saved = null;
            // A RequestException leaves saved null, and the finally block then stores an empty
            // object.
            try { saved = stored().ToString(); } catch (Ixtarex.OnlinePlatform.RequestException) { }
            int gold = profile.Gold;
            try
            {
                // A new player's first start: nothing is stored yet.
                store(new Newtonsoft.Json.Linq.JObject());
                Online.Run(fixture, () => profile.LoadPropertiesAsync(ct));
                Assert.Equal("login", profile.DailyLogin["login"].id);
                int started = profile.Gold;
                Online.Run(fixture, profile.SaveAsync(ct));

                // The next start, a day later than the first.
                var section = stored();
                // Moving the stored last login back one day makes the next load count as a new
                // day, which the test expects to add 20 gold.
                section["LastLoginForCalendar"] = section.Value<DateTime>("LastLoginForCalendar").AddDays(-1);
                store(section);
                Online.Run(fixture, () => profile.LoadPropertiesAsync(ct));

                Assert.Equal(started + 20, profile.Gold);
            }
            finally
            {
                // Restores the section that was stored before the test and reloads it, so the
                // profile matches its storage again.
                store(Newtonsoft.Json.Linq.JObject.Parse(saved ?? "{}"));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(ct));
                profile.Gold = gold;
            }
        }

        [Fact]
        public void AnEventTheGamesTrackerRecordsReachesTheAnalyticsCollectServiceWithThePlayersId()
        {
            // Points the collect endpoint at the fixture's services, so fixture.Services.Collected
            // receives the tracked events.
            Environment.SetEnvironmentVariable("DDNA_COLLECT_URL", fixture.Services.BaseUrl + "/ddna/collect");
            try
            {
                profile.AddCurrency("HERO_SHARD", 9, Tracking.IncomeSource.Shop);
                // Taking the 9 shards back leaves the balance as it was, and the test expects this
                // call to yield the CurrencySpent event with currency_paid 9.
                profile.AddCurrency("HERO_SHARD", -9, Tracking.IncomeSource.Shop);

                Newtonsoft.Json.Linq.JObject spent = null;
                // Each poll copies Collected with ToList before searching it, and keeps the
                // matching event in spent.
                Online.Until(fixture, () => (spent = fixture.Services.Collected.ToList().FirstOrDefault(e => (string)e["eventName"] == "CurrencySpent" && (int)e["eventParams"]["currency_paid"] == 9)) != null);
                Assert.Equal(profile.FedId.FormattedCredential, (string)spent["userID"]);
            }
            finally
            {
                // Removes the override, so later tests no longer send events to the fixture.
                Environment.SetEnvironmentVariable("DDNA_COLLECT_URL", null);
            }
        }
    }
}
