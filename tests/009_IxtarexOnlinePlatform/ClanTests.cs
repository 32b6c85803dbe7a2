using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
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

            var created = await clans.CreateClanAsync("Red Dragons", "pvp", "we fight", 30, ClanMembership.Open, ClanType.Clan,
                ClanVisibility.Open, null, 10, null, null, null, null, null);
            var read = await clans.GetClanAsync(created.Id);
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

            var updated = await clans.UpdateClanDataAsync(created.Id, "score", 3, false);
            var missing = await clans.UpdateClanDataAsync("no-such-clan", "score", 3, false);

            Assert.Equal(8, updated.Score);
            Assert.Null(missing);
        }

        [Fact]
        public async Task TheStandardCrmSectionLoadsFromTheComposedUrl()
        {
            var session = services.OpenSession();

            var standard = await session.Crm.Standard(false, CancellationToken.None);

            Assert.True(standard.IsLoaded);
            Assert.Equal("game-client", (string)standard.JsonConfig["client"]);
            Assert.Equal(session.Credential.FormattedCredential, (string)standard.JsonConfig["credential"]);
        }

        [Fact]
        public async Task TheCrmSectionIsReadIntoStoreNewsFeedActionsAndAdCaps()
        {
            var standard = await services.OpenSession().Crm.Standard(false, CancellationToken.None);
            var crm = standard.Content;

            Assert.Equal(new[] { "payer" }, crm.Tags);
            Assert.True(crm.IapStore.Products["starter"].LimitationOnce);
            Assert.Equal("gems_100", crm.IapStore.Categories["gems"].Products.Single().ProductId);
            Assert.Equal(new[] { "small" }, crm.IapStore.Categories["gems"].SubCategories);
            // The running segment wins over a past one of higher priority.
            Assert.Equal("now", crm.NewsFeed.ID);
            var action = crm.PointCutActions.Single();
            Assert.True(action.BanClient);
            Assert.False(action.BanServer);
            Assert.Equal(3, crm.FatigueGroups["video"].Single().Max);
        }
    }
}
