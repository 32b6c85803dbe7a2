/*
 * Tests the game's online features: the Glicko rating update, match synchronization between a
 * server and a client world, a match hosted on a played world, automatch through the matchmaker's
 * rooms, clans, chat, group play invitations, friends, customer care tickets and captchas. Match
 * tests build the server's level in code with MatchLevel (from an inline map template) and drive
 * frames on a ServerAndClient pair until the client's copies reach the expected state. Online
 * tests poll Online.Until until an asynchronous callback or service state arrives, and Call turns
 * a callback API into a blocking wait. Other players come from Online.OtherPlayer sessions whose
 * components Online.Add joins to the program, and each test destroys what it added and restores
 * any args, server type or profile values it changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Matchmaking;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's online play: ratings, chat, friends, clans and customer care, through the game's own components joined
    /// to the running program, against the online services stand-in.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class OnlineTests
    {
        /// <summary>
        /// Shared by every test of the EngineCollection, so each test undoes what it changes on it.
        /// </summary>
        readonly EngineFixture fixture;

        public OnlineTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance for each test, so this join runs before every test here.
            GameJoin.Game(fixture);
        }

        [Fact]
        public void GlickoMovesTheWinnerUpByTheEnemysGTheLoserDownLeavesADrawAndNarrowsTheDeviations()
        {
            var glicko = new Glicko();

            // Two equal players (rating 1500, deviation 350) play once for each result, so only
            // the result differs between the three calls.
            glicko.UpdateStats(1500, 350, 1500, 350, MatchResult.Win, Glicko.MinDeviation, out float winner, out float winnerRD);
            glicko.UpdateStats(1500, 350, 1500, 350, MatchResult.Lose, Glicko.MinDeviation, out float loser, out float loserRD);
            glicko.UpdateStats(1500, 350, 1500, 350, MatchResult.Draw, Glicko.MinDeviation, out float draw, out float drawRD);

            // g(RD) = 1/sqrt(1 + 3q²RD²/π²) with the default q; both variances 350² give 61250.
            double q = 0.0006326828, g = 1 / System.Math.Sqrt(1 + 3 * q * q * 350 * 350 / (System.Math.PI * System.Math.PI));
            Assert.Equal(1500 + q * 0.5 * g * 61250, winner, 2);
            // A draw scores the 0.5 the equal ratings expect, so the rating does not move at all.
            Assert.Equal(1500f, draw);
            // The loss mirrors the win: the loser falls as far below 1500 as the winner rises
            // above it, to three decimals.
            Assert.Equal(1500 - winner, loser - 1500, 3);
            // The new deviation is the root of that variance: narrower than 350, and the same for both.
            Assert.Equal(System.Math.Sqrt(61250), winnerRD, 2);
            Assert.Equal(winnerRD, loserRD);
        }

        [Fact]
        public void AClientTakenWhileTheMatchWaitsTellsItsFirstSynchronizationFrameOnceAndEachChampionMadeLaterSpawnsOnce()
        {
            // The pair is disposed when the block ends, after the test has destroyed its own level
            // objects.
            using (var network = new ServerAndClient(fixture))
            {
                GameObject server, client;
                // Replaces the client's synchronization with the game's, builds the server's match
                // level and the client's match; see the method below.
                var match = MatchAndAClientsMatch(network, out server, out client);
                int firstFrames = 0;
                // Counts every raise, so a second first-frame notice fails the assert below.
                match.OnMultiplayerFirstFrameProcessed += (sender, e) => firstFrames++;
                // The characters' spawn (an internal routed event of the game) heard on the client's world, with where each stands.
                var heard = new List<Tuple<CharacterComponent, Vector3>>();
                // The event is a private static field, so it is read by reflection; its type's
                // generic arguments close World's AddHandler and RemoveHandler below.
                var spawnedEvent = typeof(CharacterComponent).GetField("CharacterSpawnedEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // Records the spawned character with its position at the moment of the spawn.
                Ixtarex.Util.RoutedEventHandler<Ixtarex.Util.RoutedEventArgs> spawned = (sender, e) => heard.Add(Tuple.Create((CharacterComponent)sender, ((CharacterComponent)sender).GameObject.WorldPosition));
                // Builds the closed generic method by name, so adding and removing use the same
                // event type.
                Func<string, MethodInfo> handlers = name => typeof(World).GetMethod(name).MakeGenericMethod(spawnedEvent.GetType().GetGenericArguments());
                handlers("AddHandler").Invoke(network.ClientWorld, new[] { spawnedEvent, spawned });

                // Waits until all four places, bots included, have a champion on the client's
                // side.
                fixture.RunFramesUntil(() => match.Players.Count(player => player.CharacterObject != null) == 4, 1000);
                // Five extra frames give a duplicate spawn the chance to show up before the
                // handler is removed.
                fixture.RunFrames(5);
                // Removed before asserting, so the list no longer changes while it is read.
                handlers("RemoveHandler").Invoke(network.ClientWorld, new[] { spawnedEvent, spawned });

                // The first frame came while the match waited (a match that has started takes no one): each champion, made
                // by a later frame, spawns once, as it is made.
                Assert.Equal(1, firstFrames);
                // Single per champion: one that spawned twice, or never, fails here.
                Assert.All(match.Players.Where(player => player.CharacterObject != null), player => Assert.Single(heard, h => h.Item1.GameObject == player.CharacterObject));
                // Knight comes from the AIKnight template that MatchLevel sets as the match's
                // default.
                Assert.All(match.Players.Where(player => player.CharacterObject != null), player => Assert.Equal("Knight", player.Character.HeroID));
                server.Destroy();
                client.Destroy();
            }
        }

        [Fact]
        public void AMatchOnTheServerFillsItsEmptyPlacesWithBotsCountsDownStartsWithEachPlayersChampionSeenByTheClientAndEndsThereWhenTheirTreesFightTillASideFalls()
        {
            using (var network = new ServerAndClient(fixture))
            {
                // The server loads the match level, as a server run of the program does; the client its side of it.
                var server = MatchLevel(network.ServerWorld);
                // Two teams of two, the same layout as the server's match level.
                var places = new List<MultiplayerComponent.TeamInfos> { new MultiplayerComponent.TeamInfos { NumberOfPlayers = 2 }, new MultiplayerComponent.TeamInfos { NumberOfPlayers = 2 } };
                var match = new MultiplayerComponent { MultiplayerTeamsInfo = places };
                var client = new GameObject("Match", match) { Parent = network.ClientWorld.LevelComponents };
                var countdown = new List<int>();
                bool started = false, ended = false;
                // Records each countdown value so the last one can be checked.
                match.OnCountdownUpdate += (sender, e) => countdown.Add(e.NewValue);
                match.OnStartMultiplayerGame += (sender, e) => started = true;
                match.OnEndMultiplayerGame += (sender, e) => ended = true;

                // Started alone is not enough: the client's copies of every champion must exist
                // too.
                fixture.RunFramesUntil(() => started && match.Players.All(player => player.CharacterObject != null), 1000);
                // Copied here, so the asserts read the players as they stood when the game began.
                var players = match.Players.ToList();
                // The champions' trees fight on the server until a side has lost its last one: the fight, and with it the match, is over.
                fixture.RunFramesUntil(() => ended, 1000);
                // Each client copy keeps in step with its champion on the server: one moved there is seen moved, the fallen seen hurt to death.
                var serverPlayers = server.GetComponent<MultiplayerComponent>().Players.ToList();
                // Client copies are matched to the server's players by GameObject name.
                Func<PlayerComponent, CharacterComponent> onServer = player => serverPlayers.Single(p => p.GameObject.Name == player.GameObject.Name).Character;
                // Moves the first server champion 2 along X and 1 along Z.
                serverPlayers[0].CharacterObject.WorldPosition += new Vector3(2f, 0f, 1f);
                // Only X and Z are compared, within 0.01, for at most 100 frames; height is left
                // out.
                fixture.RunFramesUntil(() => players.All(player => new Vector2(player.CharacterObject.WorldPosition.X - onServer(player).Position.X, player.CharacterObject.WorldPosition.Z - onServer(player).Position.Z).Length < 0.01f), 100);
                // The sync carries the health ratio as a byte: the copy's is within one 1/255 step of the server's.
                Assert.All(players, player => Assert.Equal(onServer(player).Health.HealthRatio, player.Character.Health.HealthRatio, 1f / byte.MaxValue));

                // Four places, three of them bots, so the connected client holds the remaining
                // one.
                Assert.Equal(4, players.Count);
                Assert.Equal(3, match.BotPlayers.Count());
                // The countdown's last reported value is 1.
                Assert.Equal(1, countdown.Last());
                Assert.All(players, player => Assert.Equal("Knight", player.Character.HeroID));
                // The characters live in the client's world, so they are copies and not the
                // server's objects.
                Assert.All(players, player => Assert.Same(network.ClientWorld, player.CharacterObject.World));
                Assert.True(match.IsGameFinished);
                // Exactly one faction has every champion dead: the side that fell.
                Assert.Single(server.GetComponent<MultiplayerComponent>().Players.GroupBy(player => player.Faction), side => side.All(player => !player.Character.Health.Alive));
                // The client leaving the server drops its copies of the server's objects.
                var copies = players.SelectMany(player => new[] { player.GameObject, player.CharacterObject }).ToList();
                network.Client.DisconnectFromServers();
                // The copies must all be destroyed within 100 frames of the disconnect.
                fixture.RunFramesUntil(() => copies.All(copy => copy.Destroyed), 100);
                server.Destroy();
                client.Destroy();
            }
        }

        [Fact]
        public void TheClientsCopiesOfTheServersPlayersGoWithItsSynchronizationDestroyedWhileStillConnected()
        {
            using (var network = new ServerAndClient(fixture))
            {
                var server = MatchLevel(network.ServerWorld);
                var places = new List<MultiplayerComponent.TeamInfos> { new MultiplayerComponent.TeamInfos { NumberOfPlayers = 2 }, new MultiplayerComponent.TeamInfos { NumberOfPlayers = 2 } };
                var match = new MultiplayerComponent { MultiplayerTeamsInfo = places };
                var client = new GameObject("Match", match) { Parent = network.ClientWorld.LevelComponents };
                // Waits until the client holds copies of all four champions.
                fixture.RunFramesUntil(() => match.Players.Count(player => player.CharacterObject != null) == 4, 1000);
                // Both the player objects and their characters are watched below.
                var copies = match.Players.SelectMany(player => new[] { player.GameObject, player.CharacterObject }).ToList();

                // The client stays connected; only its synchronization goes.
                network.Client.GameObject.GetComponent<SynchronizationComponent>().Destroy();

                // Ten frames are allowed, so the copies must go almost at once.
                fixture.RunFramesUntil(() => copies.All(copy => copy.Destroyed), 10);
                server.Destroy();
                client.Destroy();
            }
        }

        [Fact]
        public void AClientJoiningAMatchHostedOnAServerThatIsPlayedOnIsThatMatchsOwnPlayerWithItsProfileCredentialAndConnection()
        {
            // The match's server is a world that is played on (not headless), as a player hosting it; the program joins it.
            fixture.PointAtThisMachine();
            // The host world stands apart from the fixture's world, which keeps the client.
            var host = new World(false, false, true) { PlayMode = PlayMode.Play };
            // The host world serves and synchronizes like a dedicated server would.
            new GameObject("Network", new ServerComponent(), new SynchronizationComponent()) { Parent = host.LevelComponents };
            var client = new ClientComponent();
            // The client lives in the fixture's own world, so its player is the program's session.
            var network = new GameObject("Network", client, new SynchronizationComponent()) { Parent = fixture.World.LevelComponents };
            // The match level is built in the host world, so the server holds the players.
            var server = MatchLevel(host);
            var match = server.GetComponent<MultiplayerComponent>();
            try
            {
                // One frame lets the host start serving before the client connects.
                fixture.RunFrames(1);
                client.ConnectLink(client.CurrentClientLink);
                // Bots hold no connection, so the first player with one is the client's.
                fixture.RunFramesUntil(() => match.Players.Any(player => player.Connection != null), 200);

                // Single also fails if more than one player holds a connection.
                var mine = match.Players.Single(player => player.Connection != null);
                Assert.Same(mine, match.MyPlayer);
                Assert.True(mine.IsLocalPlayer);
                Assert.Same(PlayerProfileComponent.Instance, mine.Profile);
                Assert.Equal(Online.Session(fixture).FedId, mine.FedId);
                Assert.Same(mine.Connection, mine.Profile.PlayerConnection);
            }
            finally
            {
                // Destroys the level, disconnects, runs two frames so the disconnect is processed,
                // then removes the host world from the app before disposing it.
                server.Destroy();
                client.DisconnectFromServers();
                fixture.RunFrames(2);
                network.Destroy();
                fixture.App.Worlds.Remove(host);
                host.Dispose();
            }
        }

        [Fact]
        public void AClientSentToAutomatchWithNoAddressReachesTheMatchServerThroughTheRoomTheServerRegistered()
        {
            // A server type unique to this test, so rooms other tests registered at the matchmaker
            // are never listed.
            var serverType = "match-" + Guid.NewGuid().ToString("N");
            // The app's shared args; the finally block resets the automatch fields changed here.
            var args = fixture.App.Args;
            Online.Session(fixture);
            using (var network = new ServerAndClient(fixture, false))
            {
                try
                {
                    // The match server of that type registers its room; the program is then started as a client
                    // sent to automatch to that type, with no address ("-AnubisCommand Automatch -ServerType ...").
                    network.ServerWorld.Server.ServerType = serverType;
                    var matchmaker = Online.Session(fixture).GetService<Ixtarex.OnlinePlatform.MatchmakerService>();
                    // Waits until the server's room of this type is listed, so the client is not
                    // sent to automatch before it exists.
                    Online.Until(fixture, () => Online.Run(fixture, matchmaker.GetRooms(serverType)).Count == 1);
                    // With no address the client has to find the server through the matchmaker.
                    args.RemoteIp = null;
                    args.AnubisCommand = ClientComponent.AnubisCommand.Automatch;
                    args.ServerType = serverType;
                    network.Client.AutoConnect = true;

                    // The server sees exactly one connected client.
                    Online.Until(fixture, () => network.ServerWorld.Server.ConnectedClientCount == 1);
                    var room = Online.Run(fixture, matchmaker.GetRooms(serverType)).Single();
                    // The client reached the server through the very room the server registered.
                    Assert.Equal(room.Id, network.Client.CurrentClientLink.Room.Id);
                    // The room counts two members once the client has joined it.
                    Assert.Equal(2, room.MemberCount);
                }
                finally
                {
                    args.AnubisCommand = ClientComponent.AnubisCommand.None;
                    args.ServerType = null;
                }
            }
        }

        [Fact]
        public void TheGamesMatchmakingSaysItIsOutOfADedicatedServerOnlyInAProgramNotStartedAsOne()
        {
            // The matchmaking Game.template ships, started in a program run with -Server, then without.
            var matchmaking = GameJoin.Game(fixture).GetComponent<GameMatchmakingComponent>();
            var args = fixture.App.Args;
            // Saved so the finally block restores the program's server flag.
            bool server = args.Server;
            const string said = "should only be activated in a dedicated server";
            try
            {
                args.Server = true;
                // OnStart is called directly inside Capture; with the flag set, the warning must
                // not be logged.
                Assert.Empty(global::Tests.Logs.LogFacadeTests.Capture(said, matchmaking.OnStart));
                args.Server = false;
                // Without the flag the same call logs the warning exactly once.
                Assert.Single(global::Tests.Logs.LogFacadeTests.Capture(said, matchmaking.OnStart));
            }
            finally
            {
                // Restores the flag whatever the asserts did.
                args.Server = server;
            }
        }

        /// <summary>
        /// The server's match level, which its connected client joins as it waits for its players, and the client's match
        /// (its synchronization the game's, as Data/MatchClient.level's).
        /// </summary>
        MultiplayerComponent MatchAndAClientsMatch(ServerAndClient network, out GameObject server, out GameObject client)
        {
            // The plain synchronization is removed before the game's is added, so the client's
            // object holds only the game's.
            network.Client.GameObject.GetComponent<SynchronizationComponent>().Destroy();
            network.Client.GameObject.AddComponent(new GameSynchronizationComponent());
            // Built after the client's synchronization is swapped.
            server = MatchLevel(network.ServerWorld);
            // Must match the server's two teams of two.
            var places = new List<MultiplayerComponent.TeamInfos> { new MultiplayerComponent.TeamInfos { NumberOfPlayers = 2 }, new MultiplayerComponent.TeamInfos { NumberOfPlayers = 2 } };
            var match = new MultiplayerComponent { MultiplayerTeamsInfo = places };
            client = new GameObject("Match", match) { Parent = network.ClientWorld.LevelComponents };
            return match;
        }

        /// <summary>
        /// The server's match level in that world: four places, two a side, bots filling them, each player an AI knight
        /// of its side's faction, the sides side by side and enemies; its map (as Data/MatchServer.level's) and its
        /// fight (an internal class of the game) between the two factions.
        /// </summary>
        static GameObject MatchLevel(World world)
        {
            // Kept so each team's TeamFaction can be set once its faction exists.
            var places = new List<MultiplayerComponent.TeamInfos> { new MultiplayerComponent.TeamInfos { NumberOfPlayers = 2 }, new MultiplayerComponent.TeamInfos { NumberOfPlayers = 2 } };
            // The fight type is looked up by name in the game's assembly and created by
            // reflection.
            var fight = (Component)Activator.CreateInstance(typeof(MultiplayerComponent).Assembly.GetType("Game.FightManagerComponent"));
            // Delays are short (100 ms to join, 100 ms for hero selection, a 1.5 s countdown) and
            // bots fill the empty places, so a match starts within a few frames' worth of waiting.
            var level = new GameObject("Match", new MultiplayerComponent { MultiplayerTeamsInfo = places, FillGameWithBots = true, GraceDelayTimeToJoinRoom = 100, DelayForHeroSelectionMS = 100, CountdownBeforeStartingMS = 1500, DefaultCharacterTemplate = "Characters/AIKnight.template" }, fight);
            // The inline Map template is parsed from memory and instantiated in the given world,
            // then parented under the level.
            world.Instantiate(World.ReadTemplate(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(Map)), "Map.template"), null).Parent = level;
            var factions = new List<FactionComponent>();
            // factions.Count is 0 on the first pass and 1 on the second, indexing the team places
            // and offsetting X: PlayerFaction stands at (6, 0, 6), EnemyFaction at (7, 0, 6).
            foreach (var side in new[] { "PlayerFaction", "EnemyFaction" })
            {
                var faction = new FactionComponent();
                new GameObject(side, new HealthComponent(), faction) { Parent = level, LocalPosition = new Vector3(6f + factions.Count, 0f, 6f) };
                // The side's name is also the fight's property name, so the two strings must match
                // those properties.
                fight.GetType().GetProperty(side).SetValue(fight, faction);
                places[factions.Count].TeamFaction = faction;
                factions.Add(faction);
            }
            // Each faction lists the other as its only enemy, so the sides fight each other.
            factions[0].enemies = new List<FactionComponent> { factions[1] };
            factions[1].enemies = new List<FactionComponent> { factions[0] };
            // Parented last, once the map, factions and fight are wired.
            level.Parent = world.LevelComponents;
            return level;
        }

        /// <summary>
        /// Ground bounds run from (5, 0, 5) to (17, 0, 17), which contain the faction objects
        /// placed by MatchLevel; the grid's cells are 1 unit.
        /// </summary>
        const string Map = @"{ ""format"": ""JsonTemplateWriter"", ""instance"": { ""Name"": ""Map"", ""Components"": [
  { ""$entries"": [ ""GameplayComponent|TypeName"" ] }, { ""$entries"": [ ""MapBoundariesComponent|TypeName"" ], ""GroundMinBound"": { ""X"": 5, ""Y"": 0, ""Z"": 5 }, ""GroundMaxBound"": { ""X"": 17, ""Y"": 0, ""Z"": 17 } },
  { ""$entries"": [ ""GridComponent|TypeName"" ], ""CellSize"": 1 }, { ""$entries"": [ ""CharactersManager|TypeName"" ] }, { ""$entries"": [ ""AIRootManagerComponent|TypeName"" ] } ] } }";

        [Fact]
        public void AClanIsCreatedFoundJoinedRankedAndLeftAndItsNameCannotBeTakenAgain()
        {
            var founder = new GameClanComponent { Session = Online.OtherPlayer(fixture, "founder") };
            // The menu level holds the program's own clan component, acting for the player.
            var menu = new UserInterface.Tests.UIStartTests(fixture).LoadMenuLevel();
            var player = menu.GetComponent<GameClanComponent>();
            // Online.Add joins the founder's component to the program; the returned object is
            // destroyed at the end.
            var clans = Online.Add(fixture, "Game clans", founder);
            // The random suffix keeps the name unique, so the search below finds exactly this
            // clan.
            var name = "Ravens " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var data = new ClanCreationData(name, "pvp", "raid nightly", 0, "avatar", 10, 0, null, 0);

            // The player holds the clan's 100 gems.
            PlayerProfileComponent.Instance.AddCurrency("Gems", 100, Tracking.IncomeSource.Shop);
            // Read after the top-up so the cost check below compares with this amount.
            var gems = PlayerProfileComponent.Instance.GetCurrencyAmount("Gems");
            // Each Call blocks until its callback has delivered, so the steps run strictly in
            // order.
            var created = Call<ClanOperationRequestResponse>(done => founder.CreateClan(data, done));
            var search = Call<ClanOperationRequestResponse>(done => player.SearchClan(new Dictionary<string, object> { { "keywords", name } }, done));
            // Joins the clan the search found by name.
            var joined = Call<ClanOperationRequestResponse>(done => player.JoinClan(search.Clans.Single().Id, done));
            // Promotes the player, named by the profile's FedId.
            var promoted = Call<ClanOperationRequestResponse>(done => founder.PromoteMember(PlayerProfileComponent.Instance.FedId.ToString(), done));
            var left = Call<ClanOperationRequestResponse>(done => player.LeaveClan(done));
            // A third session tries the same creation data, so the name is already taken.
            var again = new GameClanComponent { Session = Online.OtherPlayer(fixture, "copycat") };
            clans.AddComponent(again);
            var taken = Call<ClanOperationRequestResponse>(done => again.CreateClan(data, done));

            Assert.Equal(ClanOperationResult.Success, created.Result);
            Assert.Equal(ClanOperationResult.Success, search.Result);
            Assert.Equal(ClanOperationResult.Success, joined.Result);
            // The profile's balance ends 100 gems lower than after the top-up.
            Assert.Equal(gems - 100, PlayerProfileComponent.Instance.GetCurrencyAmount("Gems"));
            Assert.Equal(ClanOperationResult.Success, promoted.Result);
            Assert.Equal(ClanHierarchy.Officer, promoted.Rank);
            Assert.Equal(ClanOperationResult.Success, left.Result);
            Assert.False(player.HasClan);
            // The second creation with a taken name fails with this error text.
            Assert.Equal("Create failed", taken.Error);
            clans.Destroy();
            menu.Destroy();
        }

        [Fact]
        public void AClanGiftIsSentToAMemberOnceADayAndAMembersCheckInClaimsItsReward()
        {
            var founder = new GameClanComponent { Session = Online.OtherPlayer(fixture, "giver") };
            var menu = new UserInterface.Tests.UIStartTests(fixture).LoadMenuLevel();
            var player = menu.GetComponent<GameClanComponent>();
            var clans = Online.Add(fixture, "Clan gifts", founder);
            var profile = PlayerProfileComponent.Instance;
            // The founder creates the clan the player then joins.
            Call<ClanOperationRequestResponse>(done => founder.CreateClan(new ClanCreationData("Larks " + Guid.NewGuid().ToString("N").Substring(0, 6), "pvp", "gifts", 0, "avatar", 10, 0, null, 0), done));
            profile.AddCurrency("Gems", 100, Tracking.IncomeSource.Shop);
            // Joins the founder's clan by its id.
            Call<ClanOperationRequestResponse>(done => player.JoinClan(founder.Clan.Id, done));

            // The first gift to the player succeeds.
            var gift = Call<List<ClanGiftOperationRequestResponse>>(done => founder.SendGiftToClan(profile.FedId.ToString(), done));
            // A second gift to the whole clan reaches the same member the same day and fails; the
            // clan's only other member gives a single result.
            var again = Call<List<ClanGiftOperationRequestResponse>>(done => founder.SendGiftToAllClan(done));
            // The profile is saved before the soft currency balance is read.
            Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
            var soft = profile.GetCurrencyAmount("Soft");
            var checkIn = Call<ClanOperationRequestResponse>(done => player.CheckIn(done));
            // Checking in adds 10 soft currency to the profile.
            Online.Until(fixture, () => profile.GetCurrencyAmount("Soft") == soft + 10);

            Assert.Equal(ClanOperationResult.Success, gift.Single().Result);
            Assert.Equal(ClanOperationResult.Failed, again.Single().Result);
            Assert.Equal(ClanOperationResult.Success, checkIn.Result);
            clans.Destroy();
            menu.Destroy();
        }

        [Fact]
        public void AMessageSentOnTheGlobalChannelReachesASecondPlayerWithItsBadWordStarred()
        {
            var profanity = Online.Session(fixture).GetService<Ixtarex.OnlinePlatform.ProfanityService>();
            // Registers the word as profane for English; the same call with false undoes this at
            // the end.
            Online.Run(fixture, profanity.WordCreate("drat", "en", true));
            var theirs = new GameGlobalChatComponent { DefaultLanguage = "en", Session = Online.OtherPlayer(fixture, "listener") };
            // Both sides must be in the global room before any message is sent.
            theirs.SetChatRoomInfo("all", true);
            Ixtarex.OnlinePlatform.ChatMessage received = null;
            // Keeps the last message heard by the second player.
            theirs.ChatMessageReceived += (sender, message, renamed) => received = message;
            var menu = new UserInterface.Tests.UIStartTests(fixture).LoadMenuLevel();
            var mine = menu.GetComponent<GameGlobalChatComponent>();
            var chats = Online.Add(fixture, "Global chat", theirs);
            // Waits until both components have joined their room.
            Online.Until(fixture, () => mine.ChatRoom != null && theirs.ChatRoom != null);

            mine.OnSendMessage("drat this boss");
            Online.Until(fixture, () => received != null);

            // Each letter of the bad word becomes a star.
            Assert.Equal("**** this boss", received.Message);
            // The message is marked as sent by the program's own session.
            Assert.Equal(Online.Session(fixture).Credential, received.Sender.Credential);
            Online.Run(fixture, profanity.WordCreate("drat", "en", false));
            chats.Destroy();
            menu.Destroy();
        }

        [Fact]
        public void AChatMessageReadAfterItsLastListenerLeftRaisesNothing()
        {
            var talker = new GameGlobalChatComponent { DefaultLanguage = "en", Session = Online.OtherPlayer(fixture, "talker") };
            var leaver = new GameGlobalChatComponent { DefaultLanguage = "en", Session = Online.OtherPlayer(fixture, "leaver") };
            talker.SetChatRoomInfo("all", true);
            leaver.SetChatRoomInfo("all", true);
            // A listener that does nothing, so the component has a subscriber to remove later.
            Ixtarex.Engine.ClientChatComponent.ChatMessageReceivedHandler listener = (sender, message, renamed) => { };
            leaver.ChatMessageReceived += listener;
            var chats = Online.Add(fixture, "Chats", talker, leaver);
            Online.Until(fixture, () => talker.ChatRoom != null && leaver.ChatRoom != null);

            // The room reads the message off the main thread; its raise waits for the next frame,
            // by which time the listener has left.
            talker.OnSendMessage("anyone there");
            // The room adds to its messages on its own thread: a read that meets an add tries again.
            Assert.True(SpinWait.SpinUntil(() => { try { return leaver.ChatRoom.ChatMessages.Any(m => m.Message == "anyone there"); } catch (InvalidOperationException) { return false; } }, 10000));
            Thread.Sleep(100);
            // The listener leaves before the frames run the delayed raise.
            leaver.ChatMessageReceived -= listener;
            // The test passes if these frames, which would raise the message, run without
            // throwing.
            fixture.RunFrames(2);

            chats.Destroy();
        }

        [Fact]
        public void AClanChatLeftWithItsClanJoinsTheRoomOfThePlayersNextClan()
        {
            var first = new GameClanComponent { Session = Online.OtherPlayer(fixture, "kite") };
            var next = new GameClanComponent { Session = Online.OtherPlayer(fixture, "tern") };
            // Shares the second founder's session, so it listens in that clan's room.
            var theirs = new GameClanChatComponent { DefaultLanguage = "en", Session = next.Session };
            Ixtarex.OnlinePlatform.ChatMessage received = null;
            theirs.ChatMessageReceived += (sender, message, renamed) => received = message;
            var menu = new UserInterface.Tests.UIStartTests(fixture).LoadMenuLevel();
            var memberClan = menu.GetComponent<GameClanComponent>();
            var mine = menu.GetComponent<GameClanChatComponent>();
            // All three components are joined to the program together.
            var clans = Online.Add(fixture, "Clan chats", first, next, theirs);
            foreach (var founder in new[] { first, next })
                Call<ClanOperationRequestResponse>(done => founder.CreateClan(new ClanCreationData("Kites " + Guid.NewGuid().ToString("N").Substring(0, 6), "pvp", "chat", 0, "avatar", 10, 0, null, 0), done));
            Call<ClanOperationRequestResponse>(done => memberClan.JoinClan(first.Clan.Id, done));
            // Waits until the player's clan chat has joined the first clan's room.
            Online.Until(fixture, () => mine.ChatRoom != null);

            // Leaving and joining the next clan must move the chat to that clan's room.
            Call<ClanOperationRequestResponse>(done => memberClan.LeaveClan(done));
            Call<ClanOperationRequestResponse>(done => memberClan.JoinClan(next.Clan.Id, done));
            Online.Until(fixture, () => mine.ChatRoom != null && theirs.ChatRoom != null);
            mine.OnSendMessage("over here");
            Online.Until(fixture, () => received != null);

            // The clan chat's room is named after the clan's id.
            Assert.Equal(next.Clan.Id, mine.ChatRoomName);
            Assert.Equal("over here", received.Message);
            // The player leaves, so later tests find it without a clan.
            Call<ClanOperationRequestResponse>(done => memberClan.LeaveClan(done));
            // Adds 200 gems, the 100 cost of each of the two clans created here.
            PlayerProfileComponent.Instance.AddCurrency("Gems", 200, Tracking.IncomeSource.Shop);
            clans.Destroy();
            menu.Destroy();
        }

        [Fact]
        public void AGroupRoomIsMadeAFriendInvitedItsAcceptanceHeardAndTheGroupQueuedAsOne()
        {
            var friend = Online.OtherPlayer(fixture, "mate");
            var theirs = new MessagingSessionComponent { Session = friend };
            var invites = new List<Ixtarex.OnlinePlatform.Messaging.MessageData>();
            // Collects every message the friend's inbox reads.
            theirs.MessageReceived += (sender, messages) => invites.AddRange(messages);
            var mate = Online.Add(fixture, "Mate", theirs);
            // The game's client and matchmaking, as Game.template ships them; a room type of the test's own, so the
            // rooms other tests left at the matchmaker are not joined.
            var client = GameJoin.Game(fixture).GetComponent<GameClientComponent>();
            var matchmaking = GameJoin.Game(fixture).GetComponent<GameMatchmakingComponent>();
            // Saved so the shipped server type is restored at the end.
            string shippedType = matchmaking.ServerType;
            // A room type unique to this test.
            var serverType = matchmaking.ServerType = "group-" + Guid.NewGuid().ToString("N");
            bool created = false;
            GroupPlayRoomInviteAnswerEventArgs answer = null;
            bool? ownsMatchRoom = null;
            // Kept in variables so they can be unsubscribed from the shared client later.
            EventHandler onCreated = (sender, e) => created = true;
            EventHandler onAnswer = (sender, e) => answer = (GroupPlayRoomInviteAnswerEventArgs)e;
            EventHandler<bool> onFound = (sender, owns) => ownsMatchRoom = owns;
            client.GroupPlayRoomCreated += onCreated;
            client.GroupPlayRoomInviteAnswerReceived += onAnswer;
            client.GroupPlayTeamAutomatchFound += onFound;

            matchmaking.CreateTeamRoom(DisplayType.ENTER_PARTY_ROOM, 3);
            // Waits until the group room exists before inviting.
            Online.Until(fixture, () => created);
            // Invites the friend by its formatted credential.
            client.SendGroupPlayInvitation(friend.FedId.FormattedCredential, GameClientComponent.GroupInviteType.GroupPlay, true);
            // The invitation is sent on its own: the friend's inbox is read until it is there.
            Online.Until(fixture, () =>
            {
                // Each check reads the friend's inbox once more.
                Online.Run(fixture, theirs.GetTransport(MessagingTransportType.Inbox).ReceiveAsync());
                return invites.Count > 0;
            });
            // The friend accepts as its client answers: to the inviter's inbox, naming the team room.
            var invite = invites.Single().AdditionalData;
            var accept = new Newtonsoft.Json.Linq.JObject { { "team", invite["team"] }, { "fedId", friend.FedId.FormattedCredential }, { "answer", (int)GameClientComponent.GroupInviteFriendStatus.Accepted } };
            // The host's inbox reads it when the services alert the host.
            Online.Run(fixture, theirs.GetTransport(MessagingTransportType.Inbox).SendAsync(new Ixtarex.OnlinePlatform.Credential((string)invite["fedId"]), nameof(InboxComponent.GroupPlayInvitationAnswerReceived), accept));
            Online.Until(fixture, () => answer != null);
            // Queues the team named by the invitation.
            client.StartTeamAutomatch((string)invite["team"]);
            Online.Until(fixture, () => ownsMatchRoom != null);

            // The invitation names the program's own session as inviter.
            Assert.Equal(Online.Session(fixture).FedId.FormattedCredential, (string)invite["fedId"]);
            Assert.Equal(GameClientComponent.GroupInviteFriendStatus.Accepted, answer.AnswerType);
            // The host owns the match room it was queued into.
            Assert.True(ownsMatchRoom);
            client.GroupPlayRoomCreated -= onCreated;
            client.GroupPlayRoomInviteAnswerReceived -= onAnswer;
            client.GroupPlayTeamAutomatchFound -= onFound;
            matchmaking.ServerType = shippedType;
            mate.Destroy();
            // After the friend's object is destroyed, the single room of this type holds two
            // members.
            Assert.Equal(2, Online.Run(fixture, Online.Session(fixture).GetService<Ixtarex.OnlinePlatform.MatchmakerService>().GetRooms(serverType)).Single().MemberCount);
        }

        [Fact]
        public void AFriendsGroupInviteAcceptedJoinsItsTeamRoomAnswersTheHostOnceAndTheGroupIsQueued()
        {
            // A named player (a player with no name declines invites), on the menu, with the game's client, matchmaking
            // and inbox as Game.template ships them; a room type of the test's own, so the rooms other tests left at
            // the matchmaker are not joined.
            var profile = PlayerProfileComponent.Instance;
            // Saved so the finally block restores the player's name.
            string name = profile.PlayerName;
            profile.PlayerName = "Vela";
            var menu = new UserInterface.Tests.UIStartTests(fixture).LoadMenuLevel();
            var friend = Online.OtherPlayer(fixture, "captain");
            var theirs = new MessagingSessionComponent { Session = friend };
            var answers = new List<Ixtarex.OnlinePlatform.Messaging.MessageData>();
            theirs.MessageReceived += (sender, messages) => answers.AddRange(messages);
            var host = Online.Add(fixture, "Host", theirs);
            var client = GameJoin.Game(fixture).GetComponent<GameClientComponent>();
            var matchmaking = GameJoin.Game(fixture).GetComponent<GameMatchmakingComponent>();
            string shippedType = matchmaking.ServerType;
            var serverType = matchmaking.ServerType = "group-" + Guid.NewGuid().ToString("N");
            bool received = false;
            GroupPlayRoomInviteAcceptedEventArgs accepted = null;
            bool? queued = null;
            EventHandler onReceived = (sender, e) => received = true;
            EventHandler<GroupPlayRoomInviteAcceptedEventArgs> onAccepted = (sender, e) => accepted = e;
            EventHandler<bool> onQueued = (sender, owns) => queued = owns;
            client.GroupPlayRoomInviteReceived += onReceived;
            client.GroupPlayRoomInviteAccepted += onAccepted;
            client.GroupPlayTeamAutomatchFound += onQueued;
            // Reads the host's inbox once and tells whether any answer has come.
            Func<bool> answered = () =>
            {
                Online.Run(fixture, theirs.GetTransport(MessagingTransportType.Inbox).ReceiveAsync());
                return answers.Count > 0;
            };
            try
            {
                // The friend's team room, and its invite to the player's inbox as its client sends it.
                var lobby = friend.GetService<Ixtarex.OnlinePlatform.HttpLobby>();
                // The lobby's reply carries the new room's id under "roomId".
                var team = (string)Online.Run(fixture, lobby.CreateRoomAsync(null, new Dictionary<string, object> { { "capacity", 3 } }, CancellationToken.None))["roomId"];
                // The friend joins its own room first, as the host.
                Online.Run(fixture, lobby.JoinRoomAsync(team, friend.FedId, null, CancellationToken.None));
                // Invitation fields the player's client reads: team, sender, friend flag, time,
                // game mode, invite type and name.
                var invite = new Newtonsoft.Json.Linq.JObject { { "team", team }, { "fedId", friend.FedId.FormattedCredential }, { "isFriend", 1 }, { "time", 30 },
                    { "gameMode", (int)GameMode.Scenario }, { "inviteType", (int)GameClientComponent.GroupInviteType.GroupPlay }, { "name", "Mate" } };
                // The player's inbox reads it when the services alert the player.
                Online.Run(fixture, theirs.GetTransport(MessagingTransportType.Inbox).SendAsync(Online.Session(fixture).FedId, nameof(InboxComponent.GroupPlayInvitationReceived), invite));
                Online.Until(fixture, () => received);
                // The invite box shows it.
                Assert.True(HudComponent.Get().IsModalActive());

                // The player accepts as the invite box's accept does (the multiplayer bridge's AcceptInvitation).
                client.AcceptGroupPlayRoomInvite(team, DisplayType.ACCEPTED_INVITATION);
                Online.Until(fixture, () => accepted != null);
                // Polls the host's inbox until the player's answer arrives.
                Online.Until(fixture, answered);
                // The invite's window (the client configuration's 10 s) runs out: the accepted invite stays accepted.
                var windowEnd = DateTime.UtcNow.AddSeconds(11);
                Online.Until(fixture, () => DateTime.UtcNow > windowEnd);
                // Reads once more after the window: a second answer would make answers.Single()
                // below fail.
                answered();
                // The team the player joined goes to the matchmaker, as the team automatch's start does.
                matchmaking.StartGroupPlayTeamAutomatch(null, new string[0], new List<int>());
                Online.Until(fixture, () => queued != null);

                Assert.Equal(team, accepted.RoomId);
                // Exactly one answer reached the host.
                var answer = answers.Single().AdditionalData;
                Assert.Equal((int)GameClientComponent.GroupInviteFriendStatus.Accepted, (int)answer["answer"]);
                Assert.Equal(team, (string)answer["team"]);
                Assert.Equal(Online.Session(fixture).FedId.FormattedCredential, (string)answer["fedId"]);
                // The matchmaking component now holds the accepted team's id.
                Assert.Equal(team, matchmaking.CurrentGroupPlayTeamID);
                // Exactly one room of this test's type was queued.
                Assert.Single(Online.Run(fixture, Online.Session(fixture).GetService<Ixtarex.OnlinePlatform.MatchmakerService>().GetRooms(serverType)));
            }
            finally
            {
                // Restores the name and unsubscribes before destroying, even when an assert fails.
                profile.PlayerName = name;
                client.GroupPlayRoomInviteReceived -= onReceived;
                client.GroupPlayRoomInviteAccepted -= onAccepted;
                client.GroupPlayTeamAutomatchFound -= onQueued;
                matchmaking.ServerType = shippedType;
                host.Destroy();
                menu.Destroy();
            }
        }

        [Fact]
        public void AFriendRequestSentThroughTheSocialComponentIsAcceptedAndListsTheSenderAsFriend()
        {
            var friend = Online.OtherPlayer(fixture, "friend");
            var theirs = new GameSocialComponent { Session = friend };
            var social = Online.Add(fixture, "Friends", theirs);
            var menu = new UserInterface.Tests.UIStartTests(fixture).LoadMenuLevel();
            var mine = menu.GetComponent<GameSocialComponent>();

            // Sends the request from the program to the friend's session.
            var sent = Call<GameSocialComponent.SocialRequestResponse>(done => mine.AddFriend(friend.FedId, callback: done));
            // The friend accepts the very request the response carried.
            var accepted = Call<GameSocialComponent.SocialRequestResponse>(done => theirs.MakeChoiceOnPendingRequest(Ixtarex.OnlinePlatform.SocialApi.RequestOperation.accept, sent.Request.Id, done));
            // The list is read on the friend's side.
            var friends = Call<GameSocialComponent.SocialConnectionListResponse>(done => theirs.GetFriendList(callback: done));

            // A successful acceptance shows no text.
            Assert.Null(accepted.DisplayBodyText);
            // The friend's single friend is the program's session.
            Assert.Equal(Online.Session(fixture).FedId, friends.Connection.Single().Credential);
            social.Destroy();
            menu.Destroy();
        }

        [Fact]
        public void ACustomerCareTicketIsSentAndTheAgentsAnswerIsReadWithTheNextReply()
        {
            var care = GameJoin.Game(fixture).GetComponent<CustomerCareComponent>();
            Online.Session(fixture);

            // The response carries the ticket's id as "tid" and its problem.
            var sent = Call<CustomerCareResponse>(done => care.CreateTicket("account", "lost gems", "they vanished", done));
            // The agent's reply is added on the service side before the player answers.
            fixture.Services.AnswerTicket((string)sent.JResult["tid"], "refunded");
            // The reply's response returns the ticket's whole message thread.
            var replied = Call<CustomerCareResponse>(done => care.ReplyTicket((string)sent.JResult["tid"], "thanks", done));

            Assert.True(sent.IsSuccessful);
            Assert.Equal("lost gems", (string)sent.JResult["problem"]);
            Assert.True(replied.IsSuccessful);
            // The thread keeps the order: the player's message, the agent's answer, the player's
            // reply.
            Assert.Equal(new[] { "they vanished", "refunded", "thanks" }, replied.JResult["messages"].Select(m => (string)m["msg"]));
            Assert.Equal(2, (int)replied.JResult["messages"][1]["category"]);
        }

        [Fact]
        public void TheAgentsAnswerIsReadInThePlayersTicketListOnceItIsFetchedAgain()
        {
            var care = GameJoin.Game(fixture).GetComponent<CustomerCareComponent>();
            Online.Session(fixture);
            // A unique problem finds this ticket among those earlier tests left.
            var problem = "slow " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var sent = Call<CustomerCareResponse>(done => care.CreateTicket("account", problem, "it lags", done));
            // A sent ticket fetches the list again: the new ticket is listed before the agent answers.
            Online.Until(fixture, () => care.Tickets?.Any(t => (string)t.problem == problem) == true);
            fixture.Services.AnswerTicket((string)sent.JResult["tid"], "patched");

            care.GetCustomerCareMessages();
            // Two comments: the player's first message and the agent's answer.
            Online.Until(fixture, () => care.Tickets?.SingleOrDefault(t => (string)t.problem == problem)?.Comments?.Count == 2);

            Assert.Equal(new[] { "it lags", "patched" }, care.Tickets.Single(t => (string)t.problem == problem).Comments.Select(m => (string)m.message));
        }

        [Fact]
        public void EachListedTicketKeepsItsOwnIdFromOneFetchToTheNext()
        {
            var care = GameJoin.Game(fixture).GetComponent<CustomerCareComponent>();
            Online.Session(fixture);
            // Unique problems tell both tickets apart from tickets of other tests.
            var problems = new[] { "first " + Guid.NewGuid().ToString("N"), "second " + Guid.NewGuid().ToString("N") };
            foreach (var problem in problems)
                Call<CustomerCareResponse>(done => care.CreateTicket("account", problem, "help", done));
            // Maps each problem to its listed ticket's id, or 0 while that ticket is not listed.
            Func<int[]> ids = () => problems.Select(problem => care.Tickets?.SingleOrDefault(t => (string)t.problem == problem)?.TicketID ?? 0).ToArray();
            // Waits until both tickets are listed.
            Online.Until(fixture, () => ids().All(id => id != 0));
            var first = ids();

            // Kept by reference to tell when a new list replaces it.
            var listed = care.Tickets;
            care.GetCustomerCareMessages();
            // A list fetched after the first ticket alone may still come back late: the fetch asked for here lists both.
            Online.Until(fixture, () => care.Tickets != listed && ids().All(id => id != 0));

            // The two tickets have different ids.
            Assert.NotEqual(first[0], first[1]);
            // Each ticket's id is the same in both fetches.
            Assert.Equal(first, ids());
        }

        [Fact]
        public void ACaptchaIsMadeFromTheGamesHeroesAndItsRightAnswerPassesWhereAWrongOneDoesNot()
        {
            var captcha = GameJoin.Game(fixture).GetComponent<CaptchaComponent>();
            var profile = PlayerProfileComponent.Instance;

            // Asks for a captcha for the program's profile.
            var made = Online.Run(fixture, captcha.GetCaptcha(profile, false, CancellationToken.None)).Captcha;
            // The right answer, as the player reads the puzzle: the heroes of the asked element at places of the asked parity.
            var right = made.Puzzle.Where(p => GameDatabase.Instance.Heroes.First(h => h.HeroID == p.Key).Element.ToString() == made.Question.Element
                && p.Value % 2 == (made.Question.Parity == "Even" ? 0 : 1)).ToList();
            // A hero id that matches no hero, so the answer cannot be right.
            var wrong = new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>("nobody", 0) };
            // The wrong answer is tried first; the same captcha id still takes the right answer
            // after it.
            var refused = Online.Run(fixture, captcha.ValidateCaptcha(profile, made.Id, wrong, CancellationToken.None));
            var passed = Online.Run(fixture, captcha.ValidateCaptcha(profile, made.Id, right, CancellationToken.None));

            // The puzzle holds at least one right piece, so the passing answer is not empty.
            Assert.NotEmpty(right);
            Assert.False(refused.isValidAnswer);
            Assert.True(passed.isValidAnswer);
        }

        /// <summary>
        /// Runs a callback-taking call with a callback that stores its result, then polls
        /// Online.Until until the result is set; T is a class, so a callback that delivers null
        /// looks like no callback yet.
        /// </summary>
        T Call<T>(Action<Action<T>> call) where T : class
        {
            T result = null;
            call(r => result = r);
            Online.Until(fixture, () => result != null);
            return result;
        }
    }
}
