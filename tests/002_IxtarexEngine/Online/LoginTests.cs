using System;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class LoginTests
    {
        readonly EngineFixture fixture;

        public LoginTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void TheProgramLogsInWithTheDevicesAnonymousAccountAtStart()
        {
            var session = Online.Session(fixture);

            Assert.True(session.IsOpen);
            Assert.StartsWith("anonymous:", session.Credential.FormattedCredential);
            Assert.StartsWith("fed_id:", session.FedId.FormattedCredential);
            Assert.Same(fixture.World.OnlinePlatform.Federation, session.Federation);
        }
    }
}
