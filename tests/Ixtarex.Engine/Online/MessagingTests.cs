/*
 * Checks messaging between the program's player and a second player opened on the same services.
 * The test sends through the inbox transport, then starts the recipient's components with the
 * other session and collects what MessageReceived raises. The chat test joins a room set before
 * the chat component starts and checks the room state and its message of the day.
 */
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
        public void AMessageSentReachesTheOtherPlayerThroughItsAlertAndInbox()
        {
            // Online.OtherPlayer opens an anonymous session with a unique name, so inboxes from
            // earlier runs are empty.
            var other = Online.OtherPlayer(fixture, "friend");
            var mine = new MessagingSessionComponent();
            var sender = Online.Add(fixture, "Messaging", mine);

            // The message is sent before the recipient's components exist, so it must be waiting
            // in the other player's inbox when they start.
            Online.Run(fixture, mine.GetTransport(MessagingTransportType.Inbox).SendAsync(other.Credential, "see you in the arena"));
            var theirs = new MessagingSessionComponent { Session = other };
            var received = new List<Messaging.MessageData>();
            theirs.MessageReceived += (s, messages) => received.AddRange(messages);
            // The alerts component gets the other session too, since the message reaches the
            // recipient through an alert and then its inbox.
            var recipient = Online.Add(fixture, "Their messaging", new AlertsComponent { Session = other }, theirs);
            Online.Until(fixture, () => received.Count > 0);

            var message = Assert.Single(received);
            Assert.Equal("see you in the arena", message.Message);
            Assert.Equal(Online.Session(fixture).Credential.FormattedCredential, message.From);
            // After delivery the inbox is empty, so reading it again gives no messages.
            Assert.Empty(Online.Run(fixture, theirs.GetTransport(MessagingTransportType.Inbox).ReceiveAsync()));
            recipient.Destroy();
            sender.Destroy();
        }

        [Fact]
        public void TwoReadsStartedTogetherRaiseEachMessageOnce()
        {
            var other = Online.OtherPlayer(fixture, "twice");
            var mine = new MessagingSessionComponent();
            var sender = Online.Add(fixture, "Messaging", mine);
            // Each send is awaited before the next, which keeps the order "one", "two".
            Online.Run(fixture, mine.GetTransport(MessagingTransportType.Inbox).SendAsync(other.Credential, "one"));
            Online.Run(fixture, mine.GetTransport(MessagingTransportType.Inbox).SendAsync(other.Credential, "two"));

            // As two message alerts arriving together start two reads.
            var theirs = new MessagingSessionComponent { Session = other };
            var received = new List<string>();
            theirs.MessageReceived += (s, messages) => received.AddRange(messages.Select(message => message.Message));
            var recipient = Online.Add(fixture, "Their messaging", theirs);
            MessagingTransport inbox = theirs.GetTransport(MessagingTransportType.Inbox);
            // Both reads start before either ends. The assertion below expects each message raised
            // exactly once, in sending order, with no duplicates.
            var first = inbox.ReceiveAsync();
            var second = inbox.ReceiveAsync();
            Online.Run(fixture, System.Threading.Tasks.Task.WhenAll(first, second));

            Assert.Equal(new[] { "one", "two" }, received);
            recipient.Destroy();
            sender.Destroy();
        }

        [Fact]
        public void AClientChatJoinsItsChannelAtStart()
        {
            var chat = new ClientChatComponent { DefaultLanguage = "en" };
            // The room is named before the component is added, so the chat joins it when it
            // starts.
            chat.SetChatRoomInfo("all", true);
            ChatOperationResult? joined = null;
            chat.ChatRoomJoined += (sender, room, result) => joined = result;
            var chatObject = Online.Add(fixture, "Chat", chat);
            Online.Until(fixture, () => joined != null);

            Assert.Equal(ChatOperationResult.Success, joined);
            Assert.Equal(ChatRoomState.Listening, chat.RoomState);
            // The message of the day is the one the fake chat service gives for the room "all".
            Assert.Equal("welcome to all", chat.Room.MessageOfTheDay);
            chatObject.Destroy();
        }
    }
}
