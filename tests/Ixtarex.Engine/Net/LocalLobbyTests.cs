/*
 * Tests that a server started with a local lobby host runs a local lobby. Its HTTP finder groups
 * automatch requests into rooms by their mode tags, and its line-based TCP lobby pushes JSON
 * messages to users who have logged in with a room id. Each test puts the lobby host and free
 * ports into the program's settings and creates a ServerAndClient without connecting it. In
 * finally it disposes that and clears the settings, so later tests on the shared fixture start no
 * lobby. The first test follows a room from match to launch to destruction over the lobby socket.
 * The second finds the game server started as this process's child and waits for it to end with
 * the lobby.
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
    [Collection(EngineCollection.Name)]
    public class LocalLobbyTests
    {
        readonly EngineFixture fixture;

        public LocalLobbyTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Builds the finder's automatch query for a two-user "arena" room. The tags go as an
        /// escaped JSON array and the automatchTags as an escaped JSON object, both holding the
        /// mode. For example, Automatch("alice", "ranked") sends name=duel and tags
        /// ["mode=ranked"]. The name and userId are put in unescaped, so they must already be
        /// URL-safe.
        /// </summary>
        static string Automatch(string userId, string mode, string name = "duel")
        {
            return "http://" + LocalAnubisManager.PublicHost + ":" + LocalAnubisManager.FinderPort
                + "/rooms?type=automatch&name=" + name + "&gameName=arena&maxUsers=2&userId=" + userId
                + "&tags=" + System.Uri.EscapeDataString("[\"mode=" + mode + "\"]")
                + "&automatchTags=" + System.Uri.EscapeDataString("{\"mode\":\"" + mode + "\"}");
        }

        /// <summary>
        /// The finder's and HTTP lobby's default ports lie in the range the system hands out to
        /// other sockets of the run: the lobby takes ports free now, through the program's settings.
        /// </summary>
        void UseFreePorts()
        {
            // FreePort binds loopback port 0, reads the port the system chose and stops, so each
            // port is only known to be free at that moment, not when the lobby later binds it.
            fixture.App.Args.LocalAnubisFinderPort = Network.FreePort();
            fixture.App.Args.LocalAnubisHttpLobbyPort = Network.FreePort();
        }

        [Fact]
        public async Task TwoClientsAskingTheFinderForAGameAreMatchedAndTheLobbyLaunchesTheirRoom()
        {
            // A server started with a local lobby host runs the local lobby, once the program's
            // login opened its session.
            Online.Session(fixture);
            fixture.App.Args.LocalAnubisHost = "127.0.0.1";
            UseFreePorts();
            // The lobby host and ports are set before this line, since the server world created
            // here is what runs the lobby on them; the client is not connected because only the
            // lobby is exercised.
            var network = new ServerAndClient(fixture, connect: false);
            try
            {
                using (var http = new HttpClient())
                using (var lobby = new TcpClient(LocalAnubisManager.PublicHost, LocalAnubisManager.LobbyPort))
                {
                    // No ranked request is waiting yet, so alice's request yields a room whose id
                    // is read from res.id and used for the lobby login.
                    var alice = JObject.Parse(await http.GetStringAsync(Automatch("alice", "ranked")));
                    var roomId = (string)alice["res"]["id"];

                    var reader = new StreamReader(lobby.GetStream(), Encoding.UTF8);
                    // UTF8Encoding(false) writes no byte-order mark, so the first line the lobby
                    // reads starts with the JSON brace; AutoFlush sends each line as soon as it is
                    // written.
                    var writer = new StreamWriter(lobby.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
                    // Formatting.None keeps the message on one line, as the lobby is read and
                    // written line by line.
                    await writer.WriteLineAsync(new JObject { { "messageName", "login" }, { "userId", "alice" }, { "roomId", roomId } }.ToString(Newtonsoft.Json.Formatting.None));
                    // The login reply is read here, so the next line on the socket is the
                    // automatch notice.
                    Assert.True((bool)JObject.Parse(await reader.ReadLineAsync())["ok"]);

                    // carol asks with mode casual before bob asks, and the check below shows she
                    // gets a room other than alice's ranked one.
                    var casual = JObject.Parse(await http.GetStringAsync(Automatch("carol", "casual")));
                    // bob's ranked request fills alice's room: same id, users listed as alice then
                    // bob.
                    var bob = JObject.Parse(await http.GetStringAsync(Automatch("bob", "ranked")));

                    Assert.Equal("REQ_OK", (string)bob["code"]);
                    Assert.Equal(roomId, (string)bob["res"]["id"]);
                    Assert.Equal(new[] { "alice", "bob" }, bob["res"]["users"].Select(u => (string)u["id"]));
                    Assert.NotEqual(roomId, (string)casual["res"]["id"]);

                    // After the match the lobby pushes three lines to alice, read here in this
                    // order: the automatch result with both users, the LAUNCH_CLIENT_SERVER
                    // procedure carrying the requested game name, then a RoomDestroyed error.
                    var automatch = JObject.Parse(await reader.ReadLineAsync());
                    Assert.True((bool)automatch["body"]["controlData"]["automatch"]["success"]);
                    Assert.Equal(2, automatch["body"]["controlData"]["automatch"]["responseUsers"].Count());
                    var launch = JObject.Parse(await reader.ReadLineAsync());
                    Assert.Equal("LAUNCH_CLIENT_SERVER", (string)launch["body"]["procedure"]);
                    Assert.Equal("arena", (string)launch["body"]["serverSettings"]["game_name"]);
                    var destroyed = JObject.Parse(await reader.ReadLineAsync());
                    Assert.Equal("RoomDestroyed", (string)destroyed["body"]["error"]["code"]);
                }
            }
            finally
            {
                // This runs even when an assertion failed, so the server world is removed and the
                // settings below are reset before the next test on the fixture.
                network.Dispose();
                fixture.App.Args.LocalAnubisHost = null;
                fixture.App.Args.LocalAnubisFinderPort = fixture.App.Args.LocalAnubisHttpLobbyPort = null;
            }
            // Checked after disposal: the lobby has ended together with the server world.
            Assert.False(LocalAnubisManager.Started);
        }

        /// <summary>
        /// A game server (-Server) this test's process started; null while there is none.
        /// </summary>
        static Process LaunchedServer()
        {
            // Walks /proc, so this only finds processes on Linux.
            foreach (var dir in Directory.GetDirectories("/proc"))
            {
                // Entries that are not process directories, or processes that end between listing
                // and reading, throw the errors caught below and are skipped.
                try
                {
                    // In the stat line the command name sits in parentheses and may hold spaces.
                    // Parsing therefore starts two characters after the last ')', where the fields
                    // begin with state and then parent id. For example, "1234 (dotnet) S 99 …"
                    // gives fields "S", "99" and so on, and [1] is "99". Only direct children of
                    // this test process with an argument exactly equal to "-Server" match.
                    var stat = File.ReadAllText(Path.Combine(dir, "stat"));
                    var args = File.ReadAllText(Path.Combine(dir, "cmdline")).Split('\0');
                    if (stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1] == System.Environment.ProcessId.ToString() && args.Contains("-Server"))
                        return Process.GetProcessById(int.Parse(Path.GetFileName(dir)));
                }
                catch (IOException) { }
                catch (System.UnauthorizedAccessException) { }
            }
            // Null when no child game server is running yet; the caller keeps polling.
            return null;
        }

        [Fact]
        public async Task ASharedRoomIsLaunchedAsAGameServerOnThisMachineThatEndsWithTheLobby()
        {
            Online.Session(fixture);
            fixture.App.Args.LocalAnubisHost = "127.0.0.1";
            UseFreePorts();
            var network = new ServerAndClient(fixture, connect: false);
            Process server = null;
            try
            {
                using (var http = new HttpClient())
                {
                    // dave and erin ask with the name "shared" and the same mode, so together they
                    // fill one two-user room.
                    await http.GetStringAsync(Automatch("dave", "ranked", "shared"));
                    await http.GetStringAsync(Automatch("erin", "ranked", "shared"));
                }
                // The room's game config is SharedHosted: the lobby asks the launcher service, which
                // starts the program itself as a game server.
                for (int i = 0; i < 300 && server == null; i++)
                {
                    // Polls up to 300 times, 100 ms apart, so about 30 seconds, for the child
                    // server to appear.
                    await Task.Delay(100);
                    server = LaunchedServer();
                }
                Assert.NotNull(server);
            }
            finally
            {
                network.Dispose();
                fixture.App.Args.LocalAnubisHost = null;
                fixture.App.Args.LocalAnubisFinderPort = fixture.App.Args.LocalAnubisHttpLobbyPort = null;
            }
            // Reached only if a server was found; after finally ends the lobby, that game server
            // must exit within 10 seconds.
            Assert.True(server.WaitForExit(10000));
        }
    }
}
