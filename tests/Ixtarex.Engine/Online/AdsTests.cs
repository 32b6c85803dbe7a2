/*
 * An AdsComponent with no ad loaded answers ShowInterstitial with NO_AD_AVAILABLE. It raises
 * exactly one AdError carrying the location, the interstitial type and that result's numeric value
 * as error code.
 */
using System.Collections.Generic;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class AdsTests
    {
        readonly EngineFixture fixture;

        public AdsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AnAdAskedForWhenNoneIsThereIsReportedAsAnError()
        {
            var ads = new AdsComponent();
            var errors = new List<AdsComponent.AdErrorEventData>();
            // The handler is attached before the component is added, so any error raised during
            // adding is counted, and Assert.Single needs exactly one.
            ads.AdError += (sender, e) => errors.Add(e);
            var adsObject = Online.Add(fixture, "Ads", ads);

            var result = ads.ShowInterstitial("main_menu");

            Assert.Equal(AdsComponent.AdsResult.NO_AD_AVAILABLE, result);
            var error = Assert.Single(errors);
            Assert.Equal("main_menu", error.Location);
            Assert.Equal(AdsComponent.AdType.Interstitial, error.AdType);
            // The error code is the AdsResult value cast to int.
            Assert.Equal((int)AdsComponent.AdsResult.NO_AD_AVAILABLE, error.ErrorCode);
            adsObject.Destroy();
        }
    }
}
