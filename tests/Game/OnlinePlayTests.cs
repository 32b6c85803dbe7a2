/*
 * Runs match-level checks against a match server that GameJoin starts from the shipped
 * MatchServer.level, then advances the shared fixture's frames until a condition holds before
 * asserting on the match's players. Each match test waits for the game to start, acts on the
 * players or their champions, and ends the server match in a finally block so the next test in the
 * collection finds the fixture as it was. The last test instead works on the player profile's gem
 * balance through a clan created by another player's session, and puts that balance back
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The online play: the match server on its shipped level, the match's end and the clan's cost.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class OnlinePlayTests
    {
        /// <summary>
        /// Shared by every test of the EngineCollection, so anything a test changes on it (worlds,
        /// app args, currencies) has to be undone before the test returns.
        /// </summary>
        readonly EngineFixture fixture;

        public OnlinePlayTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance for each test, so this join runs before every test in
            // the class.
            GameJoin.Game(fixture);
        }

        [Fact]
        public void AChampionLevelsUpToTheMobaTablesLastLevelOnlyAndItsDeathThereStillPaysItsKiller()
        {
            // ServerMatch hands back the match component and passes out the server world and level
            // object, which EndServerMatch needs in the finally block.
            var match = GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
            var mobaData = level.Find("Match").GetComponent<MOBADataComponent>();
            try
            {
                // The level table must be loaded as well as every champion made, since both are
                // read below; the wait gives up after 1000 frames.
                fixture.RunFramesUntil(() => match.IsGameStarted && mobaData.Levels != null && match.Players.All(player => player.CharacterObject != null), 1000);
                // The victim is the first player on a different faction from the killer, so the
                // kill below is an enemy kill.
                PlayerComponent killer = match.Players.First(), dead = match.Players.First(player => player.Faction != killer.Faction);
                // More XP than the whole table asks for: the champion stops at its last row's level.
                dead.XP = 1000;
                // Two frames let the XP set above be turned into a level.
                fixture.RunFrames(2);
                // Levels are counted from zero, so a table of 10 rows caps the champion at level
                // 9, i.e. Count - 1.
                Assert.Equal(mobaData.Levels.Count - 1, dead.Level);
                int gold = killer.Gold;
                // A million damage exceeds any health, so the hit is lethal; the Inflictor ties
                // the death to the killer's character.
                dead.Character.Health.ApplyDamage(new Damage { Amount = 1e6f, Inflictor = killer.CharacterObject });
                // Only a rise in gold is checked, not its amount.
                Assert.True(killer.Gold > gold);
            }
            finally
            {
                GameJoin.EndServerMatch(fixture, server, level);
            }
        }

        [Fact]
        public void AMatchServerKeepsTheMovementOfAChampionsSkillWhichItsSkillCastsMoveWith()
        {
            var match = GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
            // Set before the game starts, so the champions are made from this template instead of
            // the level's default.
            match.DefaultCharacterTemplate = "Characters/AIWarden.template";
            try
            {
                // The level table is not awaited here, since only the champions' components are
                // read.
                fixture.RunFramesUntil(() => match.IsGameStarted && match.Players.All(player => player.CharacterObject != null), 1000);
                // The champions' trees fight, casting the skill (Quake) whose sequence launches its targets.
                fixture.RunFrames(300);
                // The component is matched by its type's name, so the test needs no reference to
                // that type.
                Assert.All(match.Players, player => Assert.Contains(player.CharacterObject.AllComponents, c => c.GetType().Name == "SkillMovementComponent"));
            }
            finally
            {
                GameJoin.EndServerMatch(fixture, server, level);
            }
        }

        [Fact]
        public void AProgramThatConnectsOnceBotsTookTheMatchsLastPlacesIsClosedAndTheMatchKeepsItsFourPlayers()
        {
            // The match server's shipped level, whose bots take the four places at its wait's end; then a program connects.
            var late = new World(true, false, false) { PlayMode = PlayMode.Play };
            // The late world holds only the connecting client, apart from the server's world.
            var match = GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
            var client = new ClientComponent();
            // Parenting the Network object under the late world's level components makes the
            // client run in that world.
            new GameObject("Network", client, new GameSynchronizationComponent()) { Parent = late.LevelComponents };
            fixture.App.World = fixture.World;
            bool refused = false;
            // The flag is polled by the wait below; it flips when the server turns the connection
            // down.
            client.ConnectionFailed += (sender, e) => refused = true;
            try
            {
                // The connection is tried only once the match has started, when the bots already
                // hold all four places.
                fixture.RunFramesUntil(() => match.IsGameStarted, 1000);
                client.ConnectLink(client.CurrentClientLink);
                fixture.RunFramesUntil(() => refused, 400);
                // Ten more frames let the server drop the refused connection before its connection
                // list is checked.
                fixture.RunFrames(10);
                Assert.Equal(4, match.Players.Count());
                Assert.Empty(server.Server.Connections);
            }
            finally
            {
                // Disconnects first and runs two frames so the disconnect is processed, then
                // removes the late world from the app before disposing it, and ends the server
                // match last.
                client.DisconnectFromServers();
                fixture.RunFrames(2);
                fixture.App.Worlds.Remove(late);
                late.Dispose();
                GameJoin.EndServerMatch(fixture, server, level);
            }
        }

        [Fact]
        public void AMatchClientThatComesOnceTheMatchHasStartedLogsThatItCouldNotJoinAndRunsOn()
        {
            // The match server's shipped level, started with its bots; then a client run's level (Data/MatchClient.level).
            var match = GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
            GameObject client = null;
            try
            {
                fixture.RunFramesUntil(() => match.IsGameStarted, 1000);
                // Capture runs the action and returns the log lines matching the given text;
                // exactly one is expected.
                var logged = global::Tests.Logs.LogFacadeTests.Capture("could not connect", () =>
                {
                    // MatchClient loads the client level into the fixture's world, whose Client
                    // raises ConnectionFailed below.
                    client = GameJoin.MatchClient(fixture);
                    bool refused = false;
                    fixture.World.Client.ConnectionFailed += (sender, e) => refused = true;
                    fixture.RunFramesUntil(() => refused, 400);
                    // Sixty frames after the refusal show the client keeps running without
                    // throwing.
                    fixture.RunFrames(60);
                });
                Assert.Single(logged);
                // The refused client's match holds no players at all, bots included.
                Assert.Empty(client.Find("Match").GetComponent<MultiplayerComponent>().Players);
            }
            finally
            {
                GameJoin.EndServerMatch(fixture, server, level);
                // client stays null if MatchClient threw, hence the null check.
                client?.Destroy();
                fixture.RunFrames(2);
            }
        }

        [Fact]
        public void AClanCreatedByAPlayerHoldingLessThanItsCostTakesNoneOfIt()
        {
            // A clan component of another player's session, added to the running program by
            // Online.Add below.
            var founder = new GameClanComponent { Session = Online.OtherPlayer(fixture, "poor founder") };
            var clans = Online.Add(fixture, "Poor clans", founder);
            var profile = PlayerProfileComponent.Instance;
            // Kept so the finally block can put the balance back.
            int gems = profile.GetCurrencyAmount("Gems");
            // One gem short of the clan's 100.
            profile.AddCurrency("Gems", 99 - gems, Tracking.IncomeSource.Shop);
            try
            {
                ClanOperationRequestResponse created = null;
                // The random six characters keep the name unique across runs, since a taken name
                // makes creation fail.
                founder.CreateClan(new ClanCreationData("Paupers " + System.Guid.NewGuid().ToString("N").Substring(0, 6), "pvp", "", 0, "avatar", 10, 0, null, 0), done => created = done);
                // Polls until the creation callback has delivered its response.
                Online.Until(fixture, () => created != null);
                // Creation still reports Success; the next assert checks that no gem was taken for
                // it.
                Assert.Equal(ClanOperationResult.Success, created.Result);
                Assert.Equal(99, profile.GetCurrencyAmount("Gems"));
            }
            finally
            {
                // Adds the difference between the saved and current balance, so the balance ends
                // where it began whatever the test did to it.
                profile.AddCurrency("Gems", gems - profile.GetCurrencyAmount("Gems"), Tracking.IncomeSource.Shop);
                clans.Destroy();
            }
        }
    }
}
