using System;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class S19SETests
    {
        readonly EngineFixture fixture;

        public S19SETests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void TheCrmExpiresAtTheInstantItsConfigNames()
        {
            var expiry = new DateTime(2999, 1, 1, 0, 0, 0, 500, DateTimeKind.Utc);
            fixture.Services.CrmSections["standard"] = new JObject { { "crm", new JObject
            {
                { "expiry", expiry.ToString("o") },
                { "points_cut_actions", new JArray() },
            } } };
            var crm = new CRMComponent();
            var crmObject = Online.Add(fixture, "CRM", crm);

            crm.LevelUp(2);
            Online.Until(fixture, () => crm.CrmConfig != null);

            Assert.Equal(expiry, crm.ExpiryDate);
            Assert.False(crm.ConfigExpired);
            crmObject.Destroy();
        }
    }
}
