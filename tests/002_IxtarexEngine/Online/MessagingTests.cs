using System.Collections.Generic;
using System.Linq;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class MessagingTests
    {
        readonly EngineFixture fixture;

        public MessagingTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void AMessageSentReachesTheOtherPlayersInbox()
        {
            var other = Online.OtherPlayer(fixture, "friend");
            var mine = new MessagingSessionComponent();
            var theirs = new MessagingSessionComponent { Session = other };
            var messaging = Online.Add(fixture, "Messaging", mine, theirs);
            var received = new List<Messaging.MessageData>();
            theirs.MessageReceived += (sender, messages) => received.AddRange(messages);

            Online.Run(fixture, mine.GetTransport(MessagingTransportType.Inbox).SendAsync(other.Credential, "see you in the arena"));
            var read = Online.Run(fixture, theirs.GetTransport(MessagingTransportType.Inbox).ReceiveAsync());

            var message = Assert.Single(read);
            Assert.Equal("see you in the arena", message.Message);
            Assert.Equal(Online.Session(fixture).Credential.FormattedCredential, message.From);
            Assert.Same(message, received.Single());
            Assert.Empty(Online.Run(fixture, theirs.GetTransport(MessagingTransportType.Inbox).ReceiveAsync()));
            messaging.Destroy();
        }
    }
}
