/*
 * Checks the in-app store through the engine stub, which supplies the store catalogue and the
 * result of the next purchase. The CRM must have its data before the store is refreshed and lists
 * its items. A purchase with no result set is reported as canceled, while a set result completes
 * it with its diff. An alert carrying the store's refresh command makes the CRM refresh once more.
 * A coupon code is accepted once and refused on its second claim.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class StoreTests
    {
        /// <summary>
        /// The stub's catalogue is what the store lists. A purchase result set with SetNextPurchase
        /// applies to the next purchase only.
        /// </summary>
        [DllImport("__Internal")] static extern void EngineStub_SetStoreCatalogue(string json);
        [DllImport("__Internal")] static extern void EngineStub_SetNextPurchase(int result, string data);

        readonly EngineFixture fixture;

        public StoreTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// The player's side of the CRM, as the game's profile is: the store asks the CRM for it.
        /// </summary>
        class Provider : Component, ICrmStandardDataProvider
        {
            public string AccessToken { get { return null; } }
            public event EventHandler<CrmStandardData> CrmStandardDataRefreshed { add { } remove { } }
        }

        /// <summary>
        /// Builds a catalogue item priced in EUR whose display price is the price followed by the
        /// euro sign.
        /// </summary>
        static JObject Item(string id, float price)
        {
            return new JObject { { "id", id }, { "name", id }, { "pricing", new JObject { { "currency_code", "EUR" }, { "current", new JObject { { "price", price }, { "display_price", price + " €" } } } } } };
        }

        [Fact]
        public void TheStoreListsItsProductsAndAPurchaseIsUnpaidUnlessTheStoreTookIt()
        {
            EngineStub_SetStoreCatalogue(new JObject { { "global_data", new JObject() }, { "local_items", new JArray() }, { "promo", new JObject() },
                { "items", new JArray(Item("gems_100", 0.99f), Item("starter", 4.99f)) } }.ToString());
            var store = new IapStoreComponent();
            var failures = new List<IapStoreComponent.PurchaseResult>();
            var completed = new List<IapStoreComponent.PurchaseCompletedArgs>();
            store.PurchaseFailed += (sender, e) => failures.Add(e.Result);
            store.PurchaseCompleted += (sender, e) => completed.Add(e);
            var gameCrm = CRMComponent.Instance;
            var crm = new CRMComponent();
            // The CRM, the provider, alerts and the store sit on one object, and the store finds
            // the CRM and the provider there.
            var storeObject = Online.Add(fixture, "Store", crm, new Provider(), new AlertsComponent(), store);
            // The CRM's data refreshes the store when it comes: it is waited for, then the store lists.
            Online.Until(fixture, () => crm.CrmConfig != null);
            store.Refresh();
            Online.Until(fixture, () => store.Data.Items.Count == 2);
            // No purchase result was set yet, so the store reports this buy as failed with
            // Canceled and the task gives false.
            var unpaid = Online.Run(fixture, store.BuyItem("gems_100"));
            // A result of 0 with a diff of 100 gems makes the next buy complete.
            EngineStub_SetNextPurchase(0, "{\"item\":\"gems_100\",\"diff\":{\"gems\":100}}");
            var paid = Online.Run(fixture, store.BuyItem("gems_100"));

            Assert.Equal(new[] { "gems_100", "starter" }, store.Data.Items.Select(i => i.Id));
            Assert.Equal(0.99f, store.Data.Items[0].Pricing.Current.Price);
            Assert.False(unpaid);
            Assert.Equal(IapStoreComponent.PurchaseResult.Canceled, failures.Single());
            Assert.True(paid);
            // The diff that PurchaseCompleted carries is the one given to the stub.
            Assert.Equal(100, completed.Single().Diff["gems"]);
            Online.DestroyCrm(storeObject, gameCrm);
        }

        [Fact]
        public void AnAlertWithTheRefreshCommandMakesTheStoreRefreshTheCrm()
        {
            // Not expiring while the test runs, so that only the alert refreshes it.
            JToken standard = fixture.Services.CrmSections["standard"];
            fixture.Services.CrmSections["standard"] = new JObject { { "crm", new JObject { { "expiry", DateTime.UtcNow.AddHours(1).ToString("o") } } } };
            var gameCrm = CRMComponent.Instance;
            var crm = new CRMComponent();
            int attempts = 0;
            crm.CrmRefreshAttempted += (sender, data) => attempts++;
            var crmObject = Online.Add(fixture, "CRM", crm, new Provider());
            // The first attempt comes from the CRM starting, before any alert exists.
            Online.Until(fixture, () => attempts == 1);
            var other = Online.OtherPlayer(fixture, "shopper");
            // The alert goes to another player, so that only the store's alerts component, running
            // on that player's session, receives it.
            fixture.Services.Alerts.Add(new JObject { { "type", "message" }, { "to", other.Credential.FormattedCredential }, { "url_command", "capprefresh://store" } });

            var storeObject = Online.Add(fixture, "Store", new AlertsComponent { Session = other }, new IapStoreComponent());
            // A second attempt can only come from the alert's refresh command, since the data does
            // not expire for an hour.
            Online.Until(fixture, () => attempts == 2);

            storeObject.Destroy();
            Online.DestroyCrm(crmObject, gameCrm);
            fixture.Services.CrmSections["standard"] = standard;
        }

        [Fact]
        public void ACouponIsRefusedTheSecondTime()
        {
            var assets = new AssetsComponent();
            var assetsObject = Online.Add(fixture, "Assets", assets);
            // A unique code per run, so that no earlier run has claimed it.
            var code = "WELCOME-" + Guid.NewGuid().ToString("N");

            var first = Online.Run(fixture, assets.ClaimCouponAsync(code));

            Assert.Equal(AssetsComponent.CouponError.NoError, first.Error);
            // The second claim of the same code throws CouponAlreadyClaimedException out of the
            // task instead of returning an error value.
            Assert.Throws<CouponAlreadyClaimedException>(() => Online.Run(fixture, assets.ClaimCouponAsync(code)));
            assetsObject.Destroy();
        }
    }
}
