/*
 * Tests a shared-hosted room through the same local lobby setup as LocalLobbyTests. fay logs in to
 * the lobby socket with her room, and gus's request fills it. The three lines then pushed to fay
 * are read: automatch success, a launch message with an address, and RoomDestroyed. The port in
 * the address is matched against running processes' command lines to find the game server, which
 * must exit within ten seconds after cleanup.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    /// <summary>
    /// The shared-hosted room: its players are told the address of the game server the local lobby started.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class SharedRoomTests
    {
        readonly EngineFixture fixture;

        public SharedRoomTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Always asks for a two-user ranked room named "shared", so two calls fill one room.
        /// </summary>
        static string Automatch(string userId)
        {
            return "http://" + LocalAnubisManager.PublicHost + ":" + LocalAnubisManager.FinderPort
                + "/rooms?type=automatch&name=shared&gameName=arena&maxUsers=2&userId=" + userId
                + "&tags=" + System.Uri.EscapeDataString("[\"mode=ranked\"]") + "&automatchTags=" + System.Uri.EscapeDataString("{\"mode\":\"ranked\"}");
        }

        [Fact]
        public async Task ASharedRoomsPlayersAreToldTheAddressOfTheGameServerTheLobbyStartedBeforeTheRoomGoes()
        {
            Online.Session(fixture);
            fixture.App.Args.LocalAnubisHost = "127.0.0.1";
            // New free ports each run, read back by the finder and lobby through these settings.
            fixture.App.Args.LocalAnubisFinderPort = Network.FreePort();
            fixture.App.Args.LocalAnubisHttpLobbyPort = Network.FreePort();
            var network = new ServerAndClient(fixture, connect: false);
            Process server = null;
            try
            {
                using (var http = new HttpClient())
                using (var lobby = new TcpClient(LocalAnubisManager.PublicHost, LocalAnubisManager.LobbyPort))
                {
                    var roomId = (string)JObject.Parse(await http.GetStringAsync(Automatch("fay")))["res"]["id"];
                    var reader = new StreamReader(lobby.GetStream(), Encoding.UTF8);
                    var writer = new StreamWriter(lobby.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
                    await writer.WriteLineAsync(new JObject { { "messageName", "login" }, { "userId", "fay" }, { "roomId", roomId } }.ToString(Newtonsoft.Json.Formatting.None));
                    // The login reply is read and dropped, so the next line is the automatch
                    // notice.
                    await reader.ReadLineAsync();
                    await http.GetStringAsync(Automatch("gus"));
                    // Each read is bounded to 30 seconds by WaitAsync, so a missing message fails
                    // the test instead of hanging it.
                    System.Func<Task<JObject>> next = async () => JObject.Parse(await reader.ReadLineAsync().WaitAsync(System.TimeSpan.FromSeconds(30)));

                    Assert.True((bool)(await next())["body"]["controlData"]["automatch"]["success"]);
                    var launched = await next();
                    var destroyed = await next();
                    // The address is the one the game server the lobby's launcher started listens at.
                    string address = (string)launched["body"]["address"];
                    server = Process.GetProcesses().FirstOrDefault(p => File.Exists("/proc/" + p.Id + "/cmdline")
                        && File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains("-Server\0-Port\0" + address.Split(':')[1] + "\0"));
                    Assert.StartsWith("127.0.0.1:", address);
                    Assert.NotNull(server);
                    Assert.Equal("RoomDestroyed", (string)destroyed["body"]["error"]["code"]);
                }
            }
            finally
            {
                network.Dispose();
                fixture.App.Args.LocalAnubisHost = null;
                fixture.App.Args.LocalAnubisFinderPort = fixture.App.Args.LocalAnubisHttpLobbyPort = null;
            }
            // Reached only when a server was found; it must end once the lobby has gone with the
            // server world.
            Assert.True(server.WaitForExit(10000));
        }
    }
}
