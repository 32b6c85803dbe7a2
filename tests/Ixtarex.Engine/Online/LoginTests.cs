/*
 * Checks the program's login on the fake services. One test checks the anonymous session opened at
 * start. Another checks that a banned credential makes a new AuthenticationComponent fail with
 * UserBannedException and leaves the program's own session as it was. A third checks that stopping
 * and replaying the world keeps the same session object.
 */
using System;
using Ixtarex.OnlinePlatform;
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
            // Online.Session turns frames until the program's authentication has a session, then
            // gives it.
            var session = Online.Session(fixture);

            Assert.True(session.IsOpen);
            Assert.StartsWith("anonymous:", session.Credential.FormattedCredential);
            Assert.StartsWith("fed_id:", session.FedId.FormattedCredential);
            Assert.Same(fixture.World.OnlinePlatform.Federation, session.Federation);
        }

        [Fact]
        public void ABannedPlayersLoginIsReportedAndNotRetried()
        {
            // Adds the program's own credential to the banned list. Because the fixture is shared,
            // the finally block takes it off again so that later tests can log in.
            var player = Online.Session(fixture).Credential.FormattedCredential;
            fixture.Services.Banned.Add(player);
            try
            {
                var login = new AuthenticationComponent();
                Exception failure = null;
                login.OpenSessionFailed += (sender, e) => failure = e;
                var loginObject = Online.Add(fixture, "Banned login", login);
                Online.Until(fixture, () => failure != null);
                // Two extra frames give a retry the time to happen before the checks: a retried
                // login would either set a session or change the ban state.
                fixture.RunFrames(2);

                Assert.IsType<UserBannedException>(failure);
                Assert.True(login.IsFullyBanned);
                Assert.Null(login.Session);
                // The program's own session, opened before the ban, is the one it still holds.
                Assert.Same(fixture.World.Authentication.Session, Online.Session(fixture));
                loginObject.Destroy();
            }
            finally
            {
                fixture.Services.Banned.Remove(player);
            }
        }

        /// <summary>
        /// A world played again keeps the session its login has open: the components that took it
        /// (the game's messaging) go on reaching the services with it.
        /// </summary>
        [Fact]
        public void AWorldPlayedAgainKeepsTheSessionItsLoginHasOpen()
        {
            var session = Online.Session(fixture);
            // One frame in Stop mode lets the world go through its stop before play resumes.
            fixture.World.PlayMode = PlayMode.Stop;
            fixture.RunFrames(1);
            fixture.World.PlayMode = PlayMode.Play;
            // A second login would have replaced it by then.
            var end = DateTime.UtcNow.AddSeconds(2);
            // The wait ends after two seconds, or sooner if the session is replaced; either way
            // the assertion below decides.
            Online.Until(fixture, () => DateTime.UtcNow > end || fixture.World.Authentication.Session != session);

            Assert.Same(session, fixture.World.Authentication.Session);
        }
    }
}
