using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class SocialTests
    {
        readonly EngineFixture fixture;

        public SocialTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ThePlayersSocialProfileIsReadAndRenamed()
        {
            var social = new SocialProfileComponent();
            Ixtarex.OnlinePlatform.SocialProfile updated = null;
            social.SocialProfileUpdated += (sender, profile) => updated = profile;
            var socialObject = Online.Add(fixture, "Social", social);
            Online.Until(fixture, () => updated != null);
            var firstRead = updated;

            var renamed = Online.Run(fixture, social.SetNameAsync("Arena Queen"));

            Assert.NotNull(firstRead.id);
            Assert.Equal("Arena Queen", renamed.Name);
            Assert.Equal(firstRead.id, renamed.id);
            socialObject.Destroy();
        }
    }
}
