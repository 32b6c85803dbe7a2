/*
 * Tests that each platform service class, taken from a session that the shared ServicesFixture
 * opens, sends its requests to the local ServicesServer and returns the parsed reply. Every test
 * opens its own session through OpenSession, which makes a fresh anonymous user. It then asks the
 * session for a service with GetService and checks the objects or JSON that come back. The lobby
 * test runs a whole room lifecycle in a fixed order (create, join, reserve, release, merge, read,
 * leave), because each call acts on the room state the earlier calls left on the server.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.OnlinePlatform
{
    /// <summary>
    /// Each service's requests, sent by its own class, reach the stand-in and come back parsed.
    /// </summary>
    [Collection("services")]
    public class ServiceTests
    {
        /// <summary>
        /// The same instance is shared by every test class in the "services" collection, and xUnit
        /// passes it to each constructor.
        /// </summary>
        private readonly ServicesFixture services;

        public ServiceTests(ServicesFixture services)
        {
            this.services = services;
        }

        [Fact]
        public async Task JoiningAChatChannelGivesTheRoomsUrls()
        {
            var chat = services.OpenSession().GetService<ChatService>();

            var room = await chat.JoinChannelAsync("global", "en");

            // Both room URLs must sit under the server's BaseUrl, followed by the channel and
            // language path the join asked for.
            Assert.Equal(services.Server.BaseUrl + "/chat/rooms/global/en/cmd", room.CommandUri.ToString());
            Assert.Equal(services.Server.BaseUrl + "/chat/rooms/global/en/listen", room.ListenUri.ToString());
            Assert.False(room.IsKicked);
            Assert.Equal(5, room.MaxSendQuotaPerPeriod);
        }

        [Fact]
        public async Task AMatchmakerRoomIsCreatedThenListed()
        {
            var matchmaker = services.OpenSession().GetService<MatchmakerService>();

            var created = await matchmaker.CreateRoom("arena-5v5", "10.0.0.1", 7777);
            var listed = await matchmaker.GetRooms("arena-5v5");

            Assert.True(created.IsValid);
            Assert.Equal("10.0.0.1", created.ControllerHost);
            Assert.Contains(listed, room => room.Id == created.Id);
        }

        [Fact]
        public async Task FindOrCreateJoinsARoomWithFreeSlots()
        {
            var matchmaker = services.OpenSession().GetService<MatchmakerService>();
            var user = new RoomUser();

            // Both calls ask for the same game type with fill 2. The second finds the room the
            // first one made and joins it instead of creating another, which leaves that room
            // full.
            var first = await matchmaker.CreateClientHostedRoom("coop", "auto", user, fill: 2);
            var second = await matchmaker.CreateClientHostedRoom("coop", "auto", user, fill: 2);

            Assert.Equal(first.Id, second.Id);
            Assert.True(second.Full);
        }

        [Fact]
        public async Task TheLobbyCreatesAndJoinsRooms()
        {
            var session = services.OpenSession();
            Application.ConnectionString = null;
            var lobby = session.GetService<HttpLobby>();

            var created = await lobby.CreateRoomAsync("lobby-1", new Dictionary<string, object> { { "map", "canyon" } }, CancellationToken.None);
            var joined = await lobby.JoinRoomAsync("lobby-1", session.FedId, null, CancellationToken.None);
            // Reserves slots for a and b. Releasing a next leaves only b, which the reservations
            // array read back later must show.
            await lobby.ReserveAsync("lobby-1", new[] { "a", "b" }, CancellationToken.None);
            await lobby.ReleaseReservationAsync("lobby-1", "a", CancellationToken.None);
            await lobby.MergeRoomUserInfoAsync("lobby-1", new Dictionary<string, object> { { "team", "red" } }, CancellationToken.None);
            var room = await lobby.GetRoomInfoAsync("lobby-1", CancellationToken.None);

            Assert.Equal("canyon", (string)created["roomInfo"]["map"]);
            // The join reply lists the caller's formatted fed_id credential as its first user.
            Assert.Equal(session.FedId.FormattedCredential, (string)joined["users"][0]["credential"]);
            Assert.Equal(new[] { "b" }, room["reservations"].Values<string>());
            Assert.Equal("red", (string)room["users"][0]["roomUserInfo"]["team"]);

            // Leaving takes the caller out; a room no one keeps alive goes with its last reservation.
            Assert.Empty((await lobby.LeaveRoomAsync("lobby-1", CancellationToken.None))["users"]);
            // The last reservation goes through the overload with the extra false argument. After
            // it the room no longer exists, so reading it fails with RequestException.
            await lobby.ReleaseReservationAsync("lobby-1", "b", false, CancellationToken.None);
            await Assert.ThrowsAsync<RequestException>(() => lobby.GetRoomInfoAsync("lobby-1", CancellationToken.None));
        }
    }
}
