/*
 * Runs the clan and CRM client services against the shared test server from ServicesFixture. The
 * clan tests create a clan, then read, search and update it through ClanService. The CRM tests
 * place a JSON section in the server's CrmSections, load it through a session's Crm, and check how
 * the nested JSON maps onto the parsed model. The server is shared by the "services" collection,
 * so each CRM test overwrites the "standard" section before loading it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.OnlinePlatform
{
    [Collection("services")]
    public class ClanTests
    {
        private readonly ServicesFixture services;

        public ClanTests(ServicesFixture services)
        {
            this.services = services;
        }

        [Fact]
        public async Task AClanIsCreatedThenFound()
        {
            var clans = services.OpenSession().GetService<ClanService>();

            // The arguments are positional: 30 comes back as MaxSize, and the later 10 is, as the
            // update test shows, the starting score.
            var created = await clans.CreateClanAsync("Red Dragons", "pvp", "we fight", 30, ClanMembership.Open, ClanType.Clan,
                ClanVisibility.Open, null, 10, null, null, null, null, null);
            var read = await clans.GetClanAsync(created.Id);
            // The lower-case partial query "red drag" finds "Red Dragons". Contains is used
            // because other clans on the shared server may match too.
            var found = await clans.SearchClansAsync("red drag", "pvp", ClanApi.BaseLimit, ClanApi.BaseOffset);

            Assert.Equal("Red Dragons", read.Name);
            Assert.Equal(30, read.MaxSize);
            Assert.Contains(found, clan => clan.Id == created.Id);
        }

        [Fact]
        public async Task AnUpdateIncrementsTheFieldAndAFailedOneGivesNull()
        {
            var clans = services.OpenSession().GetService<ClanService>();
            var created = await clans.CreateClanAsync("Updaters", "pve", "", null, ClanMembership.Open, ClanType.Clan,
                ClanVisibility.Open, null, 5, null, null, null, null, null);

            // The update adds rather than replaces: the clan starts at score 5, plus 3 gives 8.
            var updated = await clans.UpdateClanDataAsync(created.Id, "score", 3, false);
            // An unknown clan id yields null instead of throwing.
            var missing = await clans.UpdateClanDataAsync("no-such-clan", "score", 3, false);

            Assert.Equal(8, updated.Score);
            Assert.Null(missing);
        }

        [Fact]
        public async Task TheCrmSectionIsReadIntoStoreNewsFeedActionsAndAdCaps()
        {
            // Expiry lies one hour after the current time. Of the two news feed segments, "old"
            // ended long ago with priority 9, while "now" is still running with priority 1.
            services.Server.CrmSections["standard"] = new JObject { { "crm", new JObject
            {
                { "expiry", DateTime.UtcNow.AddHours(1).ToString("o") },
                { "points_cut_actions", new JArray(new JObject { { "action_id", "welcome" }, { "text", "Welcome back" }, { "ban_info", new JObject { { "client", true }, { "server", false } } } }) },
                { "tags", new JObject { { "payer", true } } },
                { "feature", new JObject { { "time_limited_event", new JObject { { "participation", new JArray("tle-1") }, { "advertisement", new JArray("tle-2") } } } } },
                { "iap", new JObject
                {
                    { "store_platforms", new JObject { { "google_play", new JObject { { "products", new JObject
                    {
                        { "gems_100", new JObject { { "price", "0.99" }, { "active", true }, { "show_ad", false }, { "purchase_limit_once", false }, { "categories", new JArray("gems") } } },
                        { "starter", new JObject { { "price", "4.99" }, { "active", true }, { "show_ad", false }, { "purchase_limit_once", true }, { "categories", new JArray("packs") } } },
                    } } } } } },
                    { "categories", new JObject { { "gems", new JObject { { "items", new JArray("small") } } }, { "packs", new JObject() } } },
                } },
                { "news_feed", new JObject { { "feed_list", new JArray(
                    new JObject { { "old", new JObject { { "title", "Past" }, { "priority", 9 }, { "start_date", "2000-01-01T00:00:00Z" }, { "end_date", "2000-02-01T00:00:00Z" } } } },
                    new JObject { { "now", new JObject { { "title", "Running" }, { "priority", 1 }, { "start_date", "2000-01-01T00:00:00Z" }, { "end_date", "2999-01-01T00:00:00Z" } } } }) } } },
                { "ads", new JObject { { "point_cut_limit_groups", new JObject { { "video", new JArray(new JObject { { "Max", 3 }, { "Interval", "1.00:00:00" } }) } } } } },
            } } };
            var standard = await services.OpenSession().Crm.Standard(false, CancellationToken.None);
            var crm = standard.Content;

            // The keys of the tags object become the Tags list.
            Assert.Equal(new[] { "payer" }, crm.Tags);
            Assert.Equal(new[] { "tle-1" }, crm.TimeLimitedEvents.Participation);
            Assert.Equal(new[] { "tle-2" }, crm.TimeLimitedEvents.Advertisement);
            Assert.True(crm.IapStore.Products["starter"].LimitationOnce);
            // The gems category holds gems_100 because that product lists "gems" in its own
            // categories array, while the category's items array becomes SubCategories.
            Assert.Equal("gems_100", crm.IapStore.Categories["gems"].Products.Single().ProductId);
            Assert.Equal(new[] { "small" }, crm.IapStore.Categories["gems"].SubCategories);
            // The running segment wins over a past one of higher priority.
            Assert.Equal("now", crm.NewsFeed.ID);
            // The action's ban_info client and server flags map to BanClient and BanServer.
            var action = crm.PointCutActions.Single();
            Assert.True(action.BanClient);
            Assert.False(action.BanServer);
            // The video fatigue group takes Max 3 from its Max field.
            Assert.Equal(3, crm.FatigueGroups["video"].Single().Max);
        }

        [Fact]
        public async Task ACrmSectionWhoseFirstLoadIsCancelledIsLoadedByTheNextCall()
        {
            services.Server.CrmSections["standard"] = new JObject { { "crm", new JObject { { "tags", new JObject { { "payer", true } } } } } };
            var crm = services.OpenSession().Crm;

            // A token that is already cancelled makes the first load throw. The next call, without
            // cancellation, still fetches the section, so the cancelled attempt is not kept as the
            // result.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => crm.Standard(false, new CancellationToken(true)));
            var standard = await crm.Standard(false, CancellationToken.None);

            Assert.Equal(new[] { "payer" }, standard.Content.Tags);
        }
    }
}
