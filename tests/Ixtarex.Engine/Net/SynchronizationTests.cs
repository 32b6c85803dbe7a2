/*
 * Tests that a ScoreBoardComponent made on the server world appears in the client world, with its
 * synced Score and reliably synced Players list. Later changes follow on the client, an object
 * carrying UnsynchronizableComponent is never created there, and destroying the server object
 * removes the client copy.
 */
using System.Linq;
using Xunit;

namespace Ixtarex.Engine.Tests
{
    [Collection(EngineCollection.Name)]
    public class SynchronizationTests
    {
        readonly EngineFixture fixture;

        public SynchronizationTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ObjectsMadeAndChangedOnTheServerAppearAndChangeOnTheClientButUnsynchronizableOnesStayOnTheServer()
        {
            using (var network = new ServerAndClient(fixture))
            {
                var board = new ScoreBoardComponent { Score = 3 };
                // The player is added before the object is parented, so the first state sent
                // already carries it.
                board.Players.Add("alice");
                var boardObject = new GameObject("Board", board) { Parent = network.ServerWorld.LevelComponents };
                new GameObject("Secret", new ScoreBoardComponent { Score = 9 }, new UnsynchronizableComponent()) { Parent = network.ServerWorld.LevelComponents };
                ScoreBoardComponent clientBoard = null;
                // The client copy is looked up again each frame, as it only appears after some
                // frames. The wait covers both the score and the list, which are synced
                // separately.
                fixture.RunFramesUntil(() =>
                {
                    clientBoard = (ScoreBoardComponent)network.ClientWorld.Root.Find("LevelComponents/Board")?.FindComponent(c => c is ScoreBoardComponent);
                    return clientBoard != null && clientBoard.Score == 3 && clientBoard.Players.Count == 1;
                });
                Assert.Equal("alice", clientBoard.Players[0]);

                board.Score = 8;
                board.Players.Add("bob");
                fixture.RunFramesUntil(() => clientBoard.Score == 8 && clientBoard.Players.Count == 2);
                Assert.Equal(new[] { "alice", "bob" }, clientBoard.Players.ToArray());
                // Checked after later changes have arrived, so Secret has had as many frames as
                // Board to appear.
                Assert.Null(network.ClientWorld.Root.Find("LevelComponents/Secret"));

                boardObject.Destroy();
                // Destroying on the server must remove the client copy within the frame limit.
                fixture.RunFramesUntil(() => network.ClientWorld.Root.Find("LevelComponents/Board") == null);
            }
        }
    }
}
