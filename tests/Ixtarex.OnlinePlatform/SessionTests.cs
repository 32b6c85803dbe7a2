/*
 * Tests how a Session opens against the shared services server: login with an anonymous
 * credential, a refused password, a full ban, a session opened by one credential for another user,
 * and renewal of an expired token. Each test uses its own user name, because the server's accounts
 * and its Banned set are shared by the whole collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.OnlinePlatform
{
    [Collection("services")]
    public class SessionTests
    {
        private readonly ServicesFixture services;

        public SessionTests(ServicesFixture services)
        {
            this.services = services;
        }

        [Fact]
        public void LoginOpensTheSessionWithItsFederationId()
        {
            var session = services.OpenSession("alice");

            Assert.True(session.IsOpen);
            // An anonymous login comes back under a fed_id credential, not the anonymous one it
            // was opened with.
            Assert.Equal(CredentialType.fed_id, session.FedId.CredentialType);
            Assert.True(session.FedId.IsValid);
            Assert.False(session.IsFullyBanned);
        }

        [Fact]
        public async Task AWrongPasswordIsRefused()
        {
            // The first open registers bob with the fixture's password "secret". The second open
            // tries the same user with another password.
            services.OpenSession("bob");
            await Assert.ThrowsAsync<RequestException>(() =>
                Session.OpenAsync(new Credential("anonymous:bob"), "other", services.Federation, "device-1"));
        }

        [Fact]
        public void ABanFromEverythingKeepsTheSessionClosed()
        {
            // The ban is added before the login, as the formatted anonymous credential. Banned
            // lives on the shared server, so carol stays banned for the rest of the run.
            services.Server.Banned.Add("anonymous:carol");

            var session = services.OpenSession("carol");

            Assert.False(session.IsOpen);
            Assert.True(session.IsFullyBanned);
        }

        [Fact]
        public async Task ASessionForAnotherUserTakesThatUsersFederationId()
        {
            var target = services.OpenSession("dave");

            var forDave = await SessionForUser.OpenAsync(new Credential("system:admin"), new Credential("anonymous:dave"), "admin-pw",
                services.Federation, "device-2", null, null, CancellationToken.None);

            Assert.True(forDave.IsOpen);
            Assert.Equal(target.FedId, forDave.User.FedId);
            Assert.Equal("system:admin", forDave.Super.FormattedCredential);
        }

        [Fact]
        public async Task AnExpiredTokenIsRenewedAndTheRequestRetried()
        {
            var session = services.OpenSession();
            var chat = session.GetService<ChatService>();
            await chat.JoinChannelAsync("before", "en");

            // After the tokens expire, the next call must fail once and be retried after renewal.
            // That is why the server records two POSTs for the second channel.
            services.Server.ExpireTokens();
            var room = await chat.JoinChannelAsync("after", "en");

            Assert.NotNull(room);
            Assert.Equal(2, services.Server.Requests.Count(r => r.StartsWith("POST /chat/after")));
        }
    }
}
