/*
 * Tests the CRM component and its neighbours against the fixture's fake services. Each test that
 * changes the served "standard" CRM section saves the old value and puts it back at its end. Each
 * test that makes its own CRMComponent first saves CRMComponent.Instance and hands it to
 * Online.DestroyCrm, so the game's CRM gets its place back. Components are started with
 * Online.Add, which waits for the program's login session and turns one frame. Answers from the
 * services are waited for with Online.Until, which turns frames until a condition holds or throws
 * after 20 seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    /// <summary>
    /// Tests in one xUnit collection share a single EngineFixture and do not run in parallel with
    /// each other. That matters here because the tests change the fixture's services and
    /// CRMComponent.Instance.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class CrmTests
    {
        readonly EngineFixture fixture;

        /// <summary>
        /// xUnit passes in the collection's shared fixture; the test class keeps no other state.
        /// </summary>
        public CrmTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// The game's CRM manager, as the game has one: what it needs of the session is not asked.
        /// </summary>
        class Manager : CrmManager
        {
            /// <summary>
            /// GetStandardData gives null and NeedsCrmForSession gives true for any session, so the
            /// test's CRM is asked for with no standard data and whatever the session is.
            /// </summary>
            protected override CrmStandardData GetStandardData(Ixtarex.OnlinePlatform.Session session) { return null; }
            protected override bool NeedsCrmForSession(Ixtarex.OnlinePlatform.Session session) { return true; }
        }

        /// <summary>
        /// Builds an event as the fake service lists it: the same string for id and name, the
        /// creation date in round-trip ("o") format, and start and duration in seconds.
        /// </summary>
        static JObject Event(string id, DateTime created, int startSeconds, int durationSeconds)
        {
            return new JObject { { "id", id }, { "name", id }, { "created_date", created.ToString("o") }, { "start", startSeconds }, { "duration", durationSeconds } };
        }

        [Fact]
        public void TheCrmExpiresAtTheInstantItNamesAndGivesNewsEventsInTheirWindowAndTheActionsOfAPointcut()
        {
            var now = DateTime.UtcNow;
            // tle-now was created an hour ago and lasts 7200 seconds, while tle-past was created
            // three days ago and lasts 3600. The test expects only tle-now among the running and
            // the started events.
            fixture.Services.SocialEvents.Add(Event("tle-now", now.AddHours(-1), 0, 7200));
            fixture.Services.SocialEvents.Add(Event("tle-past", now.AddDays(-3), 0, 3600));
            var expiry = now.AddHours(1);
            // The served section is kept so that it can be restored at the end, because the
            // fixture's services outlive this test.
            JToken standard = fixture.Services.CrmSections["standard"];
            // The news feed has an "old" entry that ended in 2000 with priority 9 and a "now"
            // entry that runs until 2999 with priority 1. The test expects "Running", so the entry
            // outside its window is not picked even though its priority number is higher.
            fixture.Services.CrmSections["standard"] = new JObject { { "crm", new JObject
            {
                { "expiry", expiry.ToString("o") },
                { "points_cut_actions", new JArray(new JObject { { "action_id", "level-gift" }, { "text", "Well done" }, { "event", "level_up" } }) },
                { "feature", new JObject { { "time_limited_event", new JObject { { "participation", new JArray("tle-now", "tle-past") }, { "advertisement", new JArray() } } } } },
                { "news_feed", new JObject { { "feed_list", new JArray(
                    new JObject { { "old", new JObject { { "title", "Past" }, { "priority", 9 }, { "start_date", "2000-01-01T00:00:00Z" }, { "end_date", "2000-02-01T00:00:00Z" } } } },
                    new JObject { { "now", new JObject { { "title", "Running" }, { "priority", 1 }, { "start_date", "2000-01-01T00:00:00Z" }, { "end_date", "2999-01-01T00:00:00Z" } } } }) } } },
            } } };
            // Saved before the new CRM is made, since making one replaces CRMComponent.Instance.
            var gameCrm = CRMComponent.Instance;
            var crm = new CRMComponent();
            var events = new TimeLimitedEventsComponent();
            var started = new List<TimeLimitedEvent>();
            events.OnEventsStarted += (sender, list) => started.AddRange(list);
            var triggered = new List<CRMComponent.TriggeredAction>();
            crm.PointcutActionTriggered += (sender, args) => triggered.AddRange(args.Actions);
            // The Manager and the events component sit on the same object as the CRM they work
            // with.
            var crmObject = Online.Add(fixture, "CRM", crm, new Manager(), events);

            // LevelUp is called right after the object starts, before the wait below and so
            // possibly before the CRM data has come. Even so, the test expects the level-gift
            // action to be triggered exactly once.
            crm.LevelUp(2);
            // All three must hold at once: the config has arrived, both participation events are
            // listed, and at least one has started.
            Online.Until(fixture, () => crm.CrmConfig != null && events.Events.Count() == 2 && started.Count > 0);

            // The expiry was sent in round-trip format, so the parsed value keeps every tick and
            // compares equal to the DateTime the test made.
            Assert.Equal(expiry, crm.ExpiryDate);
            Assert.Equal("Running", crm.CrmConfig.NewsFeed.Title);
            Assert.Equal("level-gift", triggered.Single().Action.ID);
            Assert.Equal(new[] { "tle-now" }, events.RunningEvents.Select(e => e.Id));
            Assert.Equal(new[] { "tle-now" }, started.Select(e => e.Id));
            // The served section is restored only after the CRM's object is destroyed.
            Online.DestroyCrm(crmObject, gameCrm);
            fixture.Services.CrmSections["standard"] = standard;
        }

        [Fact]
        public void TheLegalGroupsAreDownloadedOnlyWhenTheTerritoryChecksumChanged()
        {
            // One legal group is added to the fake territory list, for minors aged 16 in two
            // regions.
            fixture.Services.TerritoryRegions.Add(new JObject { { "name", "minors" }, { "type", 0 }, { "age", 16 }, { "regions", new JArray("FR", "DE") } });
            // A fresh checksum on every run never matches a checksum kept from an earlier run, so
            // the download always happens once here.
            var checksum = Guid.NewGuid().ToString("N");
            var settings = new CRMServerSettingsComponent { GameParameters = new JObject
            {
                { "territory_region_checksum", checksum }, { "territory_region_url", fixture.Services.BaseUrl + "/legal/territory_regions" },
            } };
            var legal = new CRMLegalDataComponent();
            // Local storage, the server settings and the legal data sit on one object, and the
            // legal data reads the other two.
            var legalObject = Online.Add(fixture, "Legal", new LocalStorageComponent(), settings, legal);

            Assert.True(legal.IsDataReceived);
            var group = Assert.Single(legal.LegalGroups);
            Assert.Equal("minors", group.Name);
            Assert.Equal(16, group.Age);
            Assert.Equal(new[] { "FR", "DE" }, group.Regions);
            // The checksum is kept in local storage under a key that ends with the application's
            // bundle id.
            Assert.Equal(checksum, (string)fixture.World.LocalStorage.Get("TERRITORY_REGION_CHECKSUM." + fixture.App.Defs.BundleId));
            // Assert.Single with a predicate demands exactly one matching request, so a second
            // download of the list would fail the test.
            Assert.Single(fixture.Services.Requests, r => r == "GET /legal/territory_regions");
            legalObject.Destroy();
        }
        [Fact]
        public void ARefreshAskedForWhenTheLastOneIsToldIsMade()
        {
            // As the store's alert handler asks for one while the CRM's refresh ends.
            var gameCrm = CRMComponent.Instance;
            var crm = new CRMComponent();
            int attempts = 0;
            // On the first attempt, the handler asks for another refresh from inside the attempt
            // event. The discard leaves that task unawaited.
            crm.CrmRefreshAttempted += (sender, data) =>
            {
                if (++attempts == 1)
                    _ = crm.RefreshAsync();
            };
            var crmObject = Online.Add(fixture, "CRM", crm);
            // If the refresh asked for during the event were dropped, attempts would stay at 1 and
            // Online.Until would throw a TimeoutException after 20 seconds.
            Online.Until(fixture, () => attempts == 2);
            Online.DestroyCrm(crmObject, gameCrm);
        }

        /// <summary>
        /// The game's offline store, as the game has one.
        /// </summary>
        class Store : OfflineStoreBase
        {
        }

        [Fact]
        public void AnOfflineStoreStoppedTakesTheOfflineStoreOutOfTheCrmData()
        {
            // The served data holds only an expiry and an empty offline store config, which is
            // enough for CrmConfig.OfflineStore to be set.
            JToken standard = fixture.Services.CrmSections["standard"];
            fixture.Services.CrmSections["standard"] = new JObject { { "crm", new JObject
            {
                { "expiry", DateTime.UtcNow.AddHours(1).ToString("o") },
                { "iap", new JObject { { "offline_store_config", new JObject() } } },
            } } };
            var gameCrm = CRMComponent.Instance;
            var crm = new CRMComponent();
            // The subclass adds no members and is only an OfflineStoreBase that can be made.
            var store = new Store();
            var crmObject = Online.Add(fixture, "CRM", crm, new Manager(), store);
            Online.Until(fixture, () => crm.CrmConfig != null);
            Assert.NotNull(crm.CrmConfig.OfflineStore);

            // No frames are turned between the removal and the assertion, so the offline store
            // must leave the CRM data while RemoveComponent runs.
            crmObject.RemoveComponent(store);

            Assert.Null(crm.CrmConfig.OfflineStore);
            Online.DestroyCrm(crmObject, gameCrm);
            fixture.Services.CrmSections["standard"] = standard;
        }
    }
}
