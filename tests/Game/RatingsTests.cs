using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Matchmaking;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The ratings: a match's end reaches its players' profiles and moves their MOBA score.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class RatingsTests
    {
        readonly EngineFixture fixture;

        public RatingsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
        }

        [Fact]
        public void AMatchHostedOnAServerThatIsPlayedOnMovesItsPlayersScoreByItsTeamsGlickoUpdateOnceTheFightIsOver()
        {
            // A match on a server that is played on (not headless), which the program joins as its player: the online
            // tests' match level (four places, two a side, bots filling the others).
            fixture.PointAtThisMachine();
            var host = new World(false, false, true) { PlayMode = PlayMode.Play };
            new GameObject("Network", new ServerComponent(), new SynchronizationComponent()) { Parent = host.LevelComponents };
            var level = (GameObject)typeof(OnlineTests).GetMethod("MatchLevel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { host });
            var match = level.GetComponent<MultiplayerComponent>();
            match.GraceDelayTimeToJoinRoom = 2000;
            var client = new ClientComponent();
            var network = new GameObject("Network", client, new SynchronizationComponent()) { Parent = fixture.World.LevelComponents };
            MOBADataComponent mobaData = GameApplication.Instance.GameDefinition.GetComponent<MOBADataComponent>(true);
            int score = mobaData.EloScore ?? 0;
            try
            {
                fixture.RunFrames(1);
                client.ConnectLink(client.CurrentClientLink);
                fixture.RunFramesUntil(() => match.MyPlayer != null && match.IsGameStarted && match.Players.All(player => player.CharacterObject != null), 1000);
                // The level's fight ends, won by the program's player's side, under the server world's context as in its frame
                // (what the end awaits goes on there): the match is over.
                var context = System.Threading.SynchronizationContext.Current;
                System.Threading.SynchronizationContext.SetSynchronizationContext(host.Context);
                GameJoin.Call(level.GetComponents<Component>().Single(c => c.GetType().Name == "FightManagerComponent"), "EndFight", match.MyPlayer.Faction, null);
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
                fixture.RunFramesUntil(() => match.IsGameFinished, 1000);
                // The player's result goes to its program over its connection, and moves its profile's score there.
                fixture.RunFramesUntil(() => (mobaData.EloScore ?? 0) != score, 100);

                // Every player of the match stands at the same score: its team's mean against its foes', both at the default deviation.
                new Glicko().UpdateStats(0, Glicko.DefaultDeviation, 0, Glicko.DefaultDeviation, MatchResult.Win, Glicko.MinDeviation, out float rated, out float deviation);
                Assert.Same(match.MyPlayer.Faction, match.WinningFaction);
                Assert.Equal(score + (int)System.Math.Round(rated), mobaData.EloScore);
            }
            finally
            {
                mobaData.EloScore = score == 0 ? (int?)null : score;
                level.Destroy();
                client.DisconnectFromServers();
                fixture.RunFrames(2);
                network.Destroy();
                fixture.App.Worlds.Remove(host);
                host.Dispose();
            }
        }

        [Fact]
        public void AHeadlessMatchServersFightEndMovesItsClientsOwnProfileScoreByItsTeamsGlickoUpdateAndItsMobaHudShowsTheResult()
        {
            // The shipped match server's level on a headless server, which holds no player's profile; the program's world
            // (the active one, as in the player's program) takes the shipped client level, which joins it: the game
            // definition's profile is its player's.
            var match = GameJoin.ServerMatch(fixture, "MatchServer.level", out World server, out GameObject level);
            fixture.App.World = fixture.World;
            match.GraceDelayTimeToJoinRoom = 2000;
            MOBADataComponent mobaData = GameApplication.Instance.GameDefinition.GetComponent<MOBADataComponent>(true);
            int? score = mobaData.EloScore;
            GameObject client = null;
            try
            {
                fixture.RunFrames(1);
                client = GameJoin.MatchClient(fixture);
                fixture.RunFramesUntil(() => match.IsGameStarted && match.Players.All(player => player.CharacterObject != null), 1000);
                PlayerComponent player = match.Players.Single(p => !p.IsBot);
                Assert.Null(player.Profile);
                string champion = player.CharacterObject.GetComponent<CharacterComponent>().HeroID;

                // The fight ends, lost by the client's player's side, under the server world's context as in its frame.
                FactionComponent foes = match.Players.First(p => p.Faction != player.Faction).Faction;
                var context = System.Threading.SynchronizationContext.Current;
                System.Threading.SynchronizationContext.SetSynchronizationContext(server.Context);
                GameJoin.Call(level.Find("Fight").Components.Single(c => c.GetType().Name == "FightManagerComponent"), "EndFight", foes, null);
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
                fixture.RunFramesUntil(() => match.IsGameFinished, 1000);

                // Both sides stand at the same score (no player's is known to the server): the loser's Glicko update, which
                // the player's result brings to its program over its connection.
                new Glicko().UpdateStats(0, Glicko.DefaultDeviation, 0, Glicko.DefaultDeviation, MatchResult.Lose, Glicko.MinDeviation, out float rated, out float deviation);
                fixture.RunFramesUntil(() => mobaData.EloScore != score, 30);
                Assert.Equal((score ?? 0) + (int)System.Math.Round(rated), mobaData.EloScore);
                GameJoin.EndServerMatch(fixture, server, level);
                server = null;

                // The client's MOBA HUD shows the result: the result screen comes over it, the player's side beaten.
                var menus = UserInterface.Managers.RootManager.Instance.MenuStack;
                Online.Until(fixture, () => menus.Top is UserInterface.Menus.ActionResult.Victory);
                Assert.Contains(menus.Menus, menu => menu is UserInterface.Menus.HUD.MobaHUD);
                object shown = ((UserInterface.Components.MenuBase)menus.Top).Params;
                Assert.False((bool)shown.GetType().GetProperty("IsWinner").GetValue(shown));
                // Its hero slots list the player's champion of the match.
                var victory = (UserInterface.Menus.ActionResult.Victory)menus.Top;
                Assert.Equal(new[] { champion }, victory.TeamLoadout.Select(c => c.HeroID));
                Assert.Equal(champion, victory.GetChildByName<Ixtarex.Engine.UI.Flash.Display.Sprite>("mc_championHolder").GetChild<UserInterface.Menus.ActionResult.Controls.VictoryRewardChampionItem>(0).ChampionVO.HeroID);
            }
            finally
            {
                mobaData.EloScore = score;
                if (server != null)
                    GameJoin.EndServerMatch(fixture, server, level);
                client?.Destroy();
                fixture.RunFrames(2);
            }
        }
    }
}
